/*
 * Signs a user in by posting the email and password entries, with a password grant type, as a form
 * to the sign-in endpoint. On a success status it confirms, stores the email and returned access
 * token through the platform credentials service, records the remember-me switch and leaves the
 * page. A failure status or any thrown exception only shows an alert. Each appearance sends a page
 * view to analytics.
 */
using Newtonsoft.Json;
using Plugin.GoogleAnalytics;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using ZalsaRo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalsaRo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
#pragma warning disable CS0108 // 'SignInPage.OnAppearing()' hides inherited member 'Page.OnAppearing()'. Use the new keyword if hiding was intended.
    public partial class SignInPage : ContentPage
#pragma warning restore CS0108 // 'SignInPage.OnAppearing()' hides inherited member 'Page.OnAppearing()'. Use the new keyword if hiding was intended.
    {
        HttpClient client;

        public SignInPage()
        {
            InitializeComponent();
            client = new HttpClient();
            // Response bodies over 256000 bytes make the read fail, which ends in the catch block.
            client.MaxResponseContentBufferSize = 256000;
            this.BackgroundColor = Constants.LORRATIXBlue;
        }

        async void SignInClicked(object sender, EventArgs e)
        {
            try
            {
                var content = new FormUrlEncodedContent(new[]
                    {
                    new KeyValuePair<string, string>("username", EmailEntry.Text),
                    new KeyValuePair<string, string>("password", PasswordEntry.Text),
                    new KeyValuePair<string, string>("grant_type", "password")
                });

                // Clearing first leaves this Content-Type as the only content header sent.
                content.Headers.Clear();
                content.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                // Any {0} placeholder in the sign-in pattern is filled with nothing, giving the
                // bare endpoint.
                Uri requestUri = new Uri(string.Format(Constants.SignInURL, string.Empty));

                var response = await client.PostAsync(requestUri, content);

                string jsonString = await response.Content.ReadAsStringAsync();

                // This is parsed before the status check, so a body that is not a flat JSON object
                // throws and is reported as a contact failure.
                var tokenDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);

                if (response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Sign In Successful", "You are now signed in.", "Ok");

                    var credentialsService = DependencyService.Get<StoreCredentials.ICredentialsService>();
                    // The reply needs an access_token key; without it the lookup throws after the
                    // success alert has already shown.
                    credentialsService.SaveCredentials(EmailEntry.Text, tokenDictionary["access_token"]);

                    Application.Current.Properties["RememberMe"] = RememberMeSwitch.IsToggled;
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Sign In Unsuccessful", "Username/Password were incorrect.", "Ok");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Sign In Unsuccessful", "Unable to contact server...", "Ok");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GoogleAnalytics.Current.Tracker.SendView("Sign In Page");
        }
    }
}
