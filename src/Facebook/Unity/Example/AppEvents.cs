/*
 * Menu page that logs a fixed achievement-unlocked app event with a single description parameter
 * when its button is pressed.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;

    /// <summary>
    /// Sample for AppEvents menu
    /// </summary>
    internal class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";
                string logEvent = "fb_mobile_achievement_unlocked";
                // A null value means no amount is summed for this event.
                float? valueToSum = null;
                var parameters = new Dictionary<string, object>() 
                { 
                    { "fb_description", "Clicked 'Log AppEvent' button" } 
                };
                FB.LogAppEvent(
                    logEvent,
                    valueToSum,
                    parameters);
                // Points the user to the app's analytics page, built from FB.AppId.
                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + Facebook.Unity.FB.AppId);
            }
        }
    }
}
