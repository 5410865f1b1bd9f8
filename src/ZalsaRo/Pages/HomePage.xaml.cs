/*
 * Drives the landing page, where an alerts list and a recent-news list share one area and
 * alertsSelected records which one is visible. Each time the page appears it fetches alerts over
 * HTTP and restores read state from JSON kept in Application.Current.Properties. It then updates
 * the unread badge and loads a fresh FeedViewModel for the news list and its unread counter. Other
 * handlers open fixed web pages, the phone dialer or pushed pages. Network and parsing errors
 * during these loads are swallowed, and the lists keep whatever they showed before.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Newtonsoft.Json;
using ZalsaRo.Models;
using ZalsaRo.ViewModels;
using StoreCredentials;
using Plugin.Share;
using Plugin.GoogleAnalytics;

namespace ZalsaRo.Pages
{ 
    public partial class HomePage : ContentPage
	{
        private HttpClient client;
        /// <summary>
        /// Last list fetched from the server, and null until a refresh succeeds; AlertTapped
        /// changes these same objects before saving them.
        /// </summary>
        private List<Alert> alerts;
        /// <summary>
        /// Starts true so the RecentNewsSelected call in the constructor passes its guard and
        /// paints the news tab; starting false would leave both tabs unstyled.
        /// </summary>
        private bool alertsSelected = true;

        public HomePage ()
		{
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            client = new HttpClient();
            // Caps buffered responses at 256000 bytes; a larger alerts payload makes GetAsync
            // throw, and RefreshAlertsDataAsync swallows that.
            client.MaxResponseContentBufferSize = 256000;

            BackgroundColor = Constants.LORRATIXBlue;

            // Startup up with news selected
            RecentNewsSelected(null, null);
        }

        // View Alerts
        protected void AlertsSelected(object sender, EventArgs args)
        {
            // Guarded so that tapping the tab that is already active does nothing.
            if (!alertsSelected)
            {
                RecentNewsHighlight.BackgroundColor = Color.White;
                AlertsHighlight.BackgroundColor = Constants.LORRATIXYellow;
                AlertsLabel.FontAttributes = FontAttributes.Bold;
                RecentNewsLabel.FontAttributes = FontAttributes.None;

                FeedListView.IsVisible = false;
                AlertsListView.IsVisible = true;

                alertsSelected = true;
            }
        }

        // View Recent News
        protected void RecentNewsSelected(object sender, EventArgs args)
        {
            // Sender and args are unused, which is why the constructor can call this with nulls.
            if (alertsSelected)
            {
                RecentNewsHighlight.BackgroundColor = Constants.LORRATIXYellow;
                AlertsHighlight.BackgroundColor = Color.White;
                RecentNewsLabel.FontAttributes = FontAttributes.Bold;
                AlertsLabel.FontAttributes = FontAttributes.None;

                FeedListView.IsVisible = true;
                AlertsListView.IsVisible = false;

                alertsSelected = false;
            }
        }

        // Leadership
        protected void LeadershipSelected(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://www.agency.example/leadership"));
        }

        // About
        protected void AboutSelected(object sender, EventArgs args)
        {
            Navigation.PushAsync(new AboutPage());
        }

        // ToolBar- Go Guard
        protected void GoGuardSelected(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://www.agency.example/Go-Guard"));
        }
        // ToolBar - Notifications
        protected void NotificationsSelected(object sender, EventArgs args)
        {
            Navigation.PushAsync(new NotificationsPage());
        }
        //ToolBar - Settings
        protected void SettingsSelected(object sender, EventArgs args)
        {
            Navigation.PushAsync(new SettingsPage());
        }
        // ToolBar- Account
        protected void AccountSelected(object sender, EventArgs args)
        {
            // With no stored credentials the user goes to AuthTabPage, otherwise straight to
            // AccountPage.
            if (!DependencyService.Get<ICredentialsService>().DoCredentialsExist())
            {
                Navigation.PushAsync(new AuthTabPage());
            }
            else
            {
                Navigation.PushAsync(new AccountPage());
            }
        }
        // ToolBar- Feed
        protected void FeedSelected(object sender, EventArgs args)
        {
            // Hides the unread-story counter on the way to the feed; OnAppearing shows it again
            // only if the reloaded feed still reports unread items.
            FeedCountContainer.IsVisible = false;
            Navigation.PushAsync(new FeedPage());
        }
        // ToolBar- Upload
        protected void UploadSelected(object sender, EventArgs args)
        {
            Navigation.PushAsync(new UploadPage());
        }
        // ToolBar- Expand
        protected void ExpandSelected(object sender, EventArgs args)
        {
            Navigation.PushAsync(new ToolsPage());
        }
        // Click HelpLine
        protected void HelpLineClicked(object sender, EventArgs args)
        {
            // Builds a tel: URI so the platform offers to dial the number.
            Device.OpenUri(new Uri(String.Format("tel:{0}", "5550100199")));
        }
        // Click Logo (LORRATIX)
        protected void LORRATIXLogoClicked(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://www.agency.example/"));
        }
        // Click Logo (Flickr)
        protected void FlickrLogoClicked(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://www.flickr.com/photos/exampleagency"));
        }
        // Click Logo (Youtube)
        protected void YoutubeLogoClicked(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://www.youtube.com/user/ExampleAgency"));
        }
        // Click Logo (Twitter)
        protected void TwitterLogoClicked(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://twitter.com/ExampleAgency"));
        }
        // Click Logo (Facebook)
        protected void FacebookLogoClicked(object sender, EventArgs args)
        {
			Device.OpenUri(new Uri("https://www.facebook.com/ExampleAgency"));
        }
        protected void StoryTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are acted on only while the news list is active, but the selection is cleared
            // in every case.
            if (!alertsSelected)
            {
                FeedItem fi = (FeedItem)e.Item;
                // Same routing as the feed page: Story opens a StoryPage, Flickr and Youtube open
                // Content as a URI, and other types do nothing.
                if (fi.FeedItemType == "Story")
                {
                    Navigation.PushAsync(new StoryPage() { BindingContext = fi });
                }
                if (fi.FeedItemType == "Flickr")
                {
                    Device.OpenUri(new Uri(fi.Content));
                }
                if (fi.FeedItemType == "Youtube")
                {
                    Device.OpenUri(new Uri(fi.Content));
                }
            }
            var listView = (ListView)sender;
            listView.SelectedItem = null;
        }

        protected void AlertTapped(object sender, ItemTappedEventArgs e)
        {
            if (alertsSelected)
            {
                Alert alert = (Alert)e.Item;
                // The tapped alert is the same object held in alerts, so marking it read here is
                // then saved as JSON under AlertsKey and reflected in the recounted badge.
                alert.Unread = false;

                AlertsListView.ItemsSource = alerts;
                Application.Current.Properties[Constants.AlertsKey] = JsonConvert.SerializeObject(alerts);
                UnreadBadge.BadgeManager.AlertsCount = CountUnreadAlerts();

                Navigation.PushAsync(new AlertPage() { BindingContext = e.Item });
            }
            var listView = (ListView)sender;
            listView.SelectedItem = null;
        }

        private int CountUnreadAlerts()
        {
            // Example: three alerts flagged Unread true, false, true give a count of 2.
            int count = 0;
            foreach (Alert alert in alerts)
            {
                if (alert.Unread)
                {
                    count++;
                }
            }
            return count;
        }

        protected async Task RefreshAlertsDataAsync()
        {
            //load alerts
            Uri alertsUri = new Uri(string.Format(Constants.AlertsURL, string.Empty));
            try
            {
                var response = await client.GetAsync(alertsUri);
                // A non-success status leaves alerts, the saved JSON and the list unchanged.
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    alerts = JsonConvert.DeserializeObject<List<Alert>>(content);
                    
                    // Server data carries its own Unread flags, so read state comes from the saved
                    // copy: an alert becomes read if a saved alert with the same Id was read.
                    // Example: saved Id 7 read and server Id 7 unread gives read, while a new Id 9
                    // keeps the server's flag. The nested loops compare every pair.
                    if (Application.Current.Properties.ContainsKey(Constants.AlertsKey))
                    {
                        var localAlerts = JsonConvert.DeserializeObject<List<Alert>>((string)Application.Current.Properties[Constants.AlertsKey]);
                        foreach (Alert alert in alerts)
                        {
                            foreach (Alert localAlert in localAlerts)
                            {
                                if (alert.Id == localAlert.Id && !localAlert.Unread)
                                {
                                    alert.Unread = false;
                                }
                            }
                        }
                    }

                    // The merged list replaces the saved copy, so alerts the server no longer
                    // returns are dropped locally.
                    Application.Current.Properties[Constants.AlertsKey] = JsonConvert.SerializeObject(alerts);
                    AlertsListView.ItemsSource = alerts;
                    UnreadBadge.BadgeManager.AlertsCount = CountUnreadAlerts();
                }
            }
            catch (Exception)
            {
                // Ignore errors
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Errors anywhere below are swallowed; if the feed fails to load, the news list keeps
            // its previous BindingContext and the counter keeps its last state.
            try
            {
                // analytics
                GoogleAnalytics.Current.Tracker.SendView("Home Page");

                // load alerts
                await RefreshAlertsDataAsync();

                // load feed data
                FeedViewModel feed = new FeedViewModel();
                // A new FeedViewModel is built and loaded on every appearance, and it is bound
                // only after loading finishes.
                await feed.LoadAsync();
                FeedListView.BindingContext = feed;

                // Start on alerts if there are any alerts
                if (alerts != null && alerts.Count > 0)
                {
                    // Switches to alerts whenever the fetch returned at least one, on every
                    // appearance, even if news was showing before the page was left.
                    AlertsSelected(null, null);
                }

                // Show number of new stories
                if (feed.UnreadCount > 0)
                {
                    // Example: an UnreadCount of 4 shows "4" in the counter.
                    FeedCount.Text = "" + feed.UnreadCount;
                    FeedCountContainer.IsVisible = true;
                } else
                {
                    FeedCountContainer.IsVisible = false;
                }
            }
            catch (Exception)
            {
                // Ignore errors
            }
        }
    }
}
