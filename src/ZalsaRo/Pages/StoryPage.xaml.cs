/*
 * Shows a story page and sends a page view to analytics each time it appears. Both tap handlers
 * read the FeedItem bound to the tapped control: one hands its content and title to the share
 * plugin, the other opens its URL outside the app.
 */
using Plugin.GoogleAnalytics;
using Plugin.Share;
using System;
using ZalsaRo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalsaRo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
#pragma warning disable CS0108 // 'StoryPage.OnAppearing()' hides inherited member 'Page.OnAppearing()'. Use the new keyword if hiding was intended.
    public partial class StoryPage : ContentPage
#pragma warning restore CS0108 // 'StoryPage.OnAppearing()' hides inherited member 'Page.OnAppearing()'. Use the new keyword if hiding was intended.
    {
        public StoryPage()
        {
            InitializeComponent();
            this.BackgroundColor = Constants.LORRATIXBlue;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GoogleAnalytics.Current.Tracker.SendView("Story Page");
        }

        async void ShareSelected(object sender, EventArgs e)
        {
            // The handler must be attached to an Image whose BindingContext is a FeedItem, or this
            // cast throws.
            var feedItem = (FeedItem)((Image)sender).BindingContext;

            await CrossShare.Current.Share(feedItem.Content, feedItem.Title);
        }

        protected void URLSelected(object sender, EventArgs e)
        {
            var feedItem = (FeedItem)((Label)sender).BindingContext;
            try
            {
                // A null or malformed URL throws while the Uri is built, and the empty catch makes
                // the tap do nothing.
                Device.OpenUri(new System.Uri(feedItem.URL));
            }
            catch (Exception) { }
        }
    }
}
