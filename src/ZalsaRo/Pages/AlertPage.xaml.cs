/*
 * Lists alerts whose bound Alert items can open their URL in the platform browser, and reports a
 * screen view each time the page appears.
 */
using System;

using Xamarin.Forms;
using ZalsaRo.Models;

namespace ZalsaRo.Pages
{
    public partial class AlertPage : ContentPage
    {
        public AlertPage()
        {
            InitializeComponent();

            BackgroundColor = Constants.LORRATIXBlue;
        }

        protected void URLSelected(object sender, EventArgs e)
        {
            Alert alert = (sender as Label).BindingContext as Alert;

            // A missing or malformed URL throws here and is swallowed, so tapping such an alert
            // does nothing.
            try
            {
                Device.OpenUri(new System.Uri(alert.URL));
            }
            catch (Exception) { }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("Alert Page");
        }
    }
}
