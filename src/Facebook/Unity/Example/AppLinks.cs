/*
 * Menu page that requests the app link through the SDK and, on mobile only, shows a second button
 * that fetches deferred app link data; both responses go to HandleResult.
 */
namespace Facebook.Unity.Example
{
    /// <summary>
    /// Sample for AppLinks menu
    /// </summary>
    internal class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Get App Link"))
            {
                FB.GetAppLink(this.HandleResult);
            }

            if (Constants.IsMobile)
            {
                if (this.Button("Fetch Deferred App Link"))
                {
                    FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
                }
            }
        }
    }
}
