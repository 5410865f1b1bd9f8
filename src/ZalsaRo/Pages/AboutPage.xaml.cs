/*
 * Shows the about screen with a visible navigation bar and two contact actions that pass tel: and
 * mailto: URIs to the platform, and reports a screen view to Google Analytics each time it
 * appears.
 */
using System;

using Xamarin.Forms;

namespace ZalsaRo.Pages
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            BackgroundColor = Constants.LORRATIXBlue;
        }

        protected void PhoneClicked(object sender, EventArgs args)
        {
            Device.OpenUri(new System.Uri("tel:" + "5550100123")); 
        }

        protected void EmailClicked(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("mailto:" + "office@contact.example")); 
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("About Page");
        }
    }
}
