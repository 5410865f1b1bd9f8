/*
 * Account screen for a signed-in user; the page owns one AccountViewModel, which serves both as
 * its binding source and for sign-out, and reports a screen view whenever it appears.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

using Xamarin.Forms;
using ZalsaRo.ViewModels;

namespace ZalsaRo.Pages
{
    public partial class AccountPage : ContentPage
    {
        AccountViewModel accountViewModel;
        public AccountPage()
        {
            InitializeComponent();
            accountViewModel = new AccountViewModel();
            BindingContext = accountViewModel;

            BackgroundColor = Constants.LORRATIXBlue;
        }

        /// <summary>
        /// Signs out through the view model first, then shows the alert without awaiting it, so
        /// popping back to the previous page starts right away.
        /// </summary>
        void SignOutClicked(object sender, EventArgs e)
        {
            accountViewModel.SignOut();
            DisplayAlert("Signed Out", "You have been signed out.", "Ok");
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("Account Page");
        }
    }
}
