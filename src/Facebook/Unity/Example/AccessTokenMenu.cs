/*
 * Menu page with one button that asks the Facebook SDK to refresh the current access token and
 * passes the response to HandleResult.
 */
namespace Facebook.Unity.Example
{
    /// <summary>
    /// Sample for AccessToken menu
    /// </summary>
    internal class AccessTokenMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Refresh Access Token"))
            {
                FB.Mobile.RefreshCurrentAccessToken(this.HandleResult);
            }
        }
    }
}
