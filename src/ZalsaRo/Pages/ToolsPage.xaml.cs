/*
 * Menu page whose handlers either open fixed web addresses in the platform browser or push another
 * page onto the current navigation stack; the account entry picks its target page by whether
 * stored credentials exist.
 */
using System;
using Newtonsoft.Json;
using System.Net.Http;

using Xamarin.Forms;

namespace ZalsaRo.Pages
{
    public partial class ToolsPage : ContentPage
    {
        public ToolsPage()
        {
            InitializeComponent();
            BackgroundColor = Constants.LORRATIXBlue;
        }

        protected void LeadershipSelected(object sender, EventArgs args)
        {
            Device.OpenUri(new System.Uri("https://portal.example/leadership"));
        }

        protected void AboutSelected(object sender, EventArgs args)
        {
            // Each push creates a fresh page instance, so nothing from an earlier visit to that
            // page is kept.
            Navigation.PushAsync(new AboutPage());
        }

        protected void GoGuardSelected(object sender, EventArgs args)
        {
            Device.OpenUri(new System.Uri("https://portal.example/Go-Guard"));
        }

        protected void NotificationsSelected(object sender, EventArgs args)
        {
            Navigation.PushAsync(new NotificationsPage());
        }

        protected void FeedSelected(object sender, EventArgs args)
        {
            Navigation.PushAsync(new FeedPage());
        }

        protected void UploadSelected(object sender, EventArgs args)
        {
            Navigation.PushAsync(new UploadPage());
        }

        protected void AccountSelected(object sender, EventArgs args)
        {
            // The platform credentials service decides the route: with no saved credentials the
            // user gets the sign-in and register tabs, otherwise the account page.
            if (!DependencyService.Get<StoreCredentials.ICredentialsService>().DoCredentialsExist())
            {
                Navigation.PushAsync(new AuthTabPage());
            } else
            {
                Navigation.PushAsync(new AccountPage());
            }
        }

        protected void SettingsSelected(object sender, EventArgs args)
        {
            Navigation.PushAsync(new SettingsPage());
        }
    }
}
