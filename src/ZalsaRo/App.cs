/*
 * Starts the app: registers the credential store, shows Home inside a navigation stack, and on
 * each start drops credentials that were kept without Remember Me before it sets up push
 * notifications.
 */
using PushNotification.Plugin;
using StoreCredentials;
using Xamarin.Forms;
using ZalsaRo.Helpers;
using ZalsaRo.Pages;

namespace ZalsaRo
{
    public class App : Application
    {
        public App()
        {
            DependencyService.Register<CredentialsService>();

            MainPage = new NavigationPage(new HomePage());
        }

        protected override void OnStart()
        {
            // credentials stay only when the user asked Sign In to remember them
            if (Properties.ContainsKey("RememberMe") && !(bool)Properties["RememberMe"])
            {
                // If the key is absent, as before any sign-in, nothing is deleted.
                DependencyService.Get<ICredentialsService>().DeleteCredentials();
            }

            // Initialize must come first, because Register passes the new token to the listener
            // that Initialize sets.
            CrossPushNotification.Initialize<CrossPushNotificationListener>();
            CrossPushNotification.Current.Register();
        }
    }
}
