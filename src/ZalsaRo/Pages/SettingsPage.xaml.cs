/*
 * Keeps a push-notifications switch in step with the persisted application Properties entry under
 * AllowNotificationsKey. When the page appears, the switch takes the stored value if one exists
 * and otherwise keeps its default. Toggling it writes the current state back.
 */
using Plugin.GoogleAnalytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalsaRo.Pages {
	public sealed partial class SettingsPage : ContentPage {
		public SettingsPage() {
			InitializeComponent();
            this.BackgroundColor = Constants.LORRATIXBlue;
        }

        protected sealed override void OnAppearing() {
            base.OnAppearing();
            GoogleAnalytics.Current.Tracker.SendView("Settings Page");
            if(Application.Current.Properties.ContainsKey(Constants.AllowNotificationsKey)) {
                PushNotificationsSwitch.On = (bool)Application.Current.Properties[Constants.AllowNotificationsKey];
            }
        }

        private void SwitchCell_OnChanged(object sender, ToggledEventArgs e) {
            // The value is stored as a bool, which matches the cast in OnAppearing.
            Application.Current.Properties[Constants.AllowNotificationsKey] = PushNotificationsSwitch.On;
        }
    }
}
