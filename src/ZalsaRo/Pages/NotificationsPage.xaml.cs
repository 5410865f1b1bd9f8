/*
 * Shows notifications stored as a JSON string in the application's persisted Properties dictionary
 * under NotificationsListKey, and lets the user clear them. OnAppearing deserializes that string
 * into Notification objects and binds them to the list. The button removes the key and unbinds the
 * list, so on the next appearance the key check fails and the list stays empty.
 */
using System.Collections.Generic;
using Plugin.GoogleAnalytics;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalsaRo.Models;

namespace ZalsaRo.Pages {
	public sealed partial class NotificationsPage : ContentPage {
		public NotificationsPage() {
			InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            this.BackgroundColor = Constants.LORRATIXBlue;
        }

        protected sealed override void OnAppearing() {
            base.OnAppearing();
            GoogleAnalytics.Current.Tracker.SendView("Notifications Page");
            if(Application.Current.Properties.ContainsKey(Constants.NotificationsListKey)) {
                // The cast assumes whatever wrote this key stored a string; a value of any other
                // type throws InvalidCastException here.
                var notificationsJSON = (string)Application.Current.Properties[Constants.NotificationsListKey];
                List<Notification> notifications = JsonConvert.DeserializeObject<List<Notification>>(notificationsJSON);
                NotificationsListView.ItemsSource = notifications;
            }
        }

        private void NotificationsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            ((ListView)sender).SelectedItem = null;
        }

        private void Button_Clicked(object sender, System.EventArgs e) {
            if (Application.Current.Properties.ContainsKey(Constants.NotificationsListKey)) {
                Application.Current.Properties.Remove(Constants.NotificationsListKey);
            }
            NotificationsListView.ItemsSource = null;
        }
    }
}
