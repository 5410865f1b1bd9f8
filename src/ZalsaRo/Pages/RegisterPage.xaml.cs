/*
 * Collects the sign-up form fields, serializes them as JSON and posts them to the registration
 * endpoint, then reports the outcome in an alert. A non-success status shows a validation message.
 * An exception thrown while building or sending the request lands in the catch, which shows a
 * server-contact message instead. Each appearance of the page sends an analytics view.
 */
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Xamarin.Forms;
using ZalsaRo.Models;
using Plugin.GoogleAnalytics;
using Xamarin.Forms.Xaml;

namespace ZalsaRo.Pages {
    public sealed partial class RegisterPage : ContentPage {
        HttpClient client;
        public RegisterPage() {
            InitializeComponent();
            client = new HttpClient();
            client.MaxResponseContentBufferSize = 256000;
            this.BackgroundColor = Constants.LORRATIXBlue;
            // Limits the date picker so the earliest selectable birth date is 1 January 1900.
            DobEntry.MinimumDate = new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// This is an async void event handler, so no caller can observe its exceptions; that is
        /// why the whole request sits inside the try block.
        /// </summary>
        private async void RegisterClicked(object sender, EventArgs e) {
            try {
                Uri uri = new Uri(string.Format(Constants.RegisterURL, string.Empty));
                RegisterModel model = new RegisterModel {
                    Email = EmailEntry.Text,
                    Password = PasswordEntry.Text,
                    ConfirmPassword = PasswordEntry.Text,
                    FirstName = FirstNameEntry.Text,
                    LastName = LastNameEntry.Text,
                    DateOfBirth = DobEntry.Date
                };
                // The body is the model serialized to JSON, encoded as UTF-8 and labelled
                // application/json.
                StringContent content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode) {
                    await this.DisplayAlert("Registration Successful", "Your account has been created. Please sign in.", "Ok");
                }
                else {
                    await this.DisplayAlert("Registration Unsuccessful", "Please validate all fields. Passwords must be at least 8 characters and include numbers and symbols.", "Ok");
                }
            }
            catch (Exception ex) {
                await this.DisplayAlert("Registration Unsuccessful", "Unable to contact server...", "Ok");
            }
        }

        protected sealed override void OnAppearing() {
            base.OnAppearing();
            GoogleAnalytics.Current.Tracker.SendView("Register Page");
        }
    }
}
