/*
 * Shows a list of feed items bound to one FeedViewModel, records a page view and reloads that
 * model each time the page appears. It routes taps on an item's button or share image by the
 * item's FeedItemType string. "Story" items open in a StoryPage or are shared as text, while
 * "Flickr" and "Youtube" items treat Content as a URI to open or share as a link. Items whose type
 * matches none of the three strings are ignored by both handlers.
 */
using System;

using Xamarin.Forms;
using ZalsaRo.Models;
using ZalsaRo.ViewModels;
using Plugin.Share;
using Plugin.GoogleAnalytics;

namespace ZalsaRo.Pages
{ 
	public partial class FeedPage : ContentPage
	{
        /// <summary>
        /// Created once with the page, so the same model and its bindings stay in place across
        /// every reload in OnAppearing.
        /// </summary>
        private FeedViewModel feed = new FeedViewModel();

        public FeedPage ()
		{
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            BackgroundColor = Constants.LORRATIXBlue;

            FeedListView.BindingContext = feed;
        }

        protected void FeedListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var listView = (ListView)sender;
            // Clearing the selection right away keeps the tapped row from staying highlighted and
            // lets the same row be tapped again.
            listView.SelectedItem = null;
        }

        protected void URLSelected(object sender, EventArgs e)
        {
            // The label's text must be a well-formed absolute URI, otherwise the Uri constructor
            // throws.
            Device.OpenUri(new Uri(((Label)sender).Text));
        }

        private void FeedListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var feedItem = (FeedItem)e.Item;
            // Each row is handed to the view model as it scrolls into view.
            feed.ItemAppearing(feedItem);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // analytics
            GoogleAnalytics.Current.Tracker.SendView("Feed Page");

            // LastViewed is set to today's date before LoadAsync runs.
            feed.LastViewed = DateTime.Today;
            await feed.LoadAsync();
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // The button's BindingContext is cast to FeedItem, so the button must sit in a row
            // bound to a FeedItem or the cast throws.
            FeedItem fi = (FeedItem)((Button)sender).BindingContext;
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

        async private void ShareSelected(object sender, EventArgs e)
        {
            Image image = (Image)sender;
            FeedItem fi = (FeedItem)image.BindingContext;
            if (fi.FeedItemType == "Story")
            {
                // Story content is shared as plain text with the title, whereas Flickr and Youtube
                // items below share Content as a link with Description as the message.
                await CrossShare.Current.Share(fi.Content, fi.Title);
            }
            if (fi.FeedItemType == "Flickr")
            {
                await CrossShare.Current.ShareLink(fi.Content, fi.Description, fi.Title);
            }
            if (fi.FeedItemType == "Youtube")
            {
                await CrossShare.Current.ShareLink(fi.Content, fi.Description, fi.Title);
            }
        }
    }
}
