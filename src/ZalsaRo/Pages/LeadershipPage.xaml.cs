/*
 * Loads a list of leaders from a web endpoint each time the page appears, binds it to the list
 * view, and then records a Google Analytics page view. RefreshDataAsync sends a GET with the
 * page's single HttpClient and deserializes a successful JSON body into Leader objects. Any other
 * outcome returns an empty list, so the view shows nothing instead of failing.
 */
using Plugin.GoogleAnalytics;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalsaRo.Models;

namespace ZalsaRo.Pages {
    public sealed partial class LeadershipPage : ContentPage {
        HttpClient client;
        public LeadershipPage() {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            client = new HttpClient();
            // Responses are buffered up to 256000 bytes, and a larger body makes the request
            // throw; RefreshDataAsync's catch absorbs that and returns the empty list.
            client.MaxResponseContentBufferSize = 256000;
            this.BackgroundColor = Constants.LORRATIXBlue;
        }

        protected void ItemTapped(object sender, ItemTappedEventArgs e) {
            ((ListView)sender).SelectedItem = null;
        }

        protected sealed override async void OnAppearing() {
            base.OnAppearing();
            var leadership = await RefreshDataAsync();
            LeadershipListView.ItemsSource = leadership;
            GoogleAnalytics.Current.Tracker.SendView("Leadership Page");
        }

        protected async Task<List<Leader>> RefreshDataAsync() {
            List<Leader> items = new List<Leader>();
            Uri uri = new Uri(string.Format(Constants.LeadersURL, string.Empty));
            try {
                HttpResponseMessage response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode) {
                    string content = await response.Content.ReadAsStringAsync();
                    items = JsonConvert.DeserializeObject<List<Leader>>(content);
                }
            }
            catch (Exception ex) {

            }
            return items;
        }
    }
}
