/*
 * Builds one feed list from three sources: agency stories and Flickr photos, each fetched once per
 * LoadAsync, and YouTube videos, which YoutubeViewModel pages in. Each video load merges all three
 * lists into FeedItems again, and that setter raises PropertyChanged. A failure in any source
 * leaves that source empty or unchanged and raises no error. LastViewed is kept in
 * Application.Current.Properties, so it outlives this object, and UnreadCount is measured against
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using ZalsaRo.Helpers;
using ZalsaRo.Models;

namespace ZalsaRo.ViewModels
{
    // the news feed: the agency's stories, its Flickr photos and its YouTube videos, newest first
    public sealed class FeedViewModel : INotifyPropertyChanged
    {
        private const string LastViewedKey = "LastViewed";

        public List<FeedItem> FeedItems
        {
            get { return _feedItems; }
            set
            {
                _feedItems = value;
                OnPropertyChanged("FeedItems");
            }
        }

        // stored, so that Home counts from the time the Feed page was last opened
        public DateTime LastViewed
        {
            // Gives DateTime.MinValue before the first visit, so every item then counts as unread;
            // the cast expects a DateTime to have been stored under the key.
            get { return Application.Current.Properties.ContainsKey(LastViewedKey) ? (DateTime)Application.Current.Properties[LastViewedKey] : DateTime.MinValue; }
            set { Application.Current.Properties[LastViewedKey] = value; }
        }

        /// <summary>
        /// Reads LastViewed again on each call and compares strictly: with LastViewed at 10:00,
        /// items uploaded at 9:00, 10:00 and 11:00 give a count of 1.
        /// </summary>
        public int UnreadCount => FeedItems.Count(item => item.UploadDateTime > LastViewed);

        private HttpClient client = new HttpClient();
        private YoutubeViewModel youtube = new YoutubeViewModel();
        private List<FeedItem> stories = new List<FeedItem>();
        private List<FeedItem> photos = new List<FeedItem>();
        private List<FeedItem> _feedItems = new List<FeedItem>();
        private bool loadingVideos;

        public async Task LoadAsync()
        {
            // A new YoutubeViewModel drops the pages and token already loaded, so a reload starts
            // again from YouTube's first page.
            youtube = new YoutubeViewModel();
            stories = await GetStoriesAsync();
            photos = await GetPhotosAsync();
            await LoadVideosAsync();
        }

        // the last item coming into view loads YouTube's next page, while YouTube gives one
        public async void ItemAppearing(FeedItem item)
        {
            // loadingVideos keeps repeated appearances of the last cell from starting overlapping
            // loads, and a null nextPageToken stops paging.
            if (item == FeedItems.LastOrDefault() && youtube.nextPageToken != null && !loadingVideos)
            {
                loadingVideos = true;
                await LoadVideosAsync();
                loadingVideos = false;
            }
        }

        private async Task LoadVideosAsync()
        {
            try
            {
                // Swallowing the error keeps the stories and photos already fetched on screen when
                // YouTube fails.
                await youtube.LoadMoreAsync();
            }
            catch (Exception) { }

            // The whole list is rebuilt rather than appended to, so bindings see one new list, and
            // the stories and photos from the last LoadAsync are reused.
            FeedItems = stories.Concat(photos).Concat(youtube.FeedItems).OrderByDescending(item => item.UploadDateTime).ToList();
        }

        private async Task<List<FeedItem>> GetStoriesAsync()
        {
            try
            {
                // string.Format puts an empty string wherever Constants.StoriesURL has {0}.
                string content = await client.GetStringAsync(string.Format(Constants.StoriesURL, string.Empty));
                // A body of "null" gives a null list, so the loop throws and the catch returns an
                // empty list.
                List<FeedItem> items = JsonConvert.DeserializeObject<List<FeedItem>>(content);
                foreach (FeedItem item in items)
                {
                    item.FeedItemType = "Story";
                    item.ButtonText = "Read Story";
                }
                return items;
            }
            catch (Exception)
            {
                return new List<FeedItem>();
            }
        }

        private async Task<List<FeedItem>> GetPhotosAsync()
        {
            try
            {
                // nojsoncallback=1 asks Flickr for plain JSON instead of a JSONP wrapper, so
                // JObject.Parse can read it, and the extras request the upload date, description
                // and url_m fields read below.
                string content = await client.GetStringAsync(Constants.FlickrBase +
                    "services/rest/?method=flickr.people.getPublicPhotos&api_key=" + Constants.FlickrApiKey + "&user_id=" + Constants.FlickrUser +
                    "&extras=date_upload,description,url_m&format=json&nojsoncallback=1");

                // A Flickr error answer has no "photos" entry, so indexing throws and the catch
                // returns an empty list.
                return JObject.Parse(content)["photos"]["photo"].Select(photo => new FeedItem()
                {
                    Id = (string)photo["id"],
                    Title = (string)photo["title"],
                    Description = (string)photo["description"]["_content"],
                    UploadDateTime = Utils.FromUnixTime((string)photo["dateupload"]),
                    ImageURL = (string)photo["url_m"],
                    ButtonText = "View Photo",
                    Content = "https://www.flickr.com/photos/" + Constants.FlickrUser + "/" + photo["id"],
                    FeedItemType = "Flickr"
                }).ToList();
            }
            catch (Exception)
            {
                return new List<FeedItem>();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
