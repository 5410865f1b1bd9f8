/*
 * Loads a channel's YouTube videos page by page into a bindable FeedItem list. Each LoadMoreAsync
 * call runs a search request for up to 20 video ids, newest first, and keeps the returned page
 * token for the next call. It then asks the videos endpoint for details of those ids and appends
 * the resulting items. Replacing FeedItems raises PropertyChanged so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Net.Http;
using ZalsaRo.Models;

namespace ZalsaRo.ViewModels
{
    public sealed class YoutubeViewModel : INotifyPropertyChanged
    {
        public List<FeedItem> FeedItems
        {
            get { return _feedItems; }
            set
            {
                _feedItems = value;
                OnPropertyChanged("FeedItems");
            }
        }

        /// <summary>
        /// Empty before the first call, which requests the first page; when a response has no
        /// nextPageToken this becomes null, which concatenates as an empty token.
        /// </summary>
        public string nextPageToken = "";

        private string apiUrlForChannel = Constants.YoutubeBase + "youtube/v3/search?part=id&maxResults=20&channelId=" +
            Constants.YoutubeId + "&key=" + Constants.YoutubeApiKey + "&order=date";

        /// <summary>
        /// {0} is filled with the comma-separated id list built in LoadMoreAsync.
        /// </summary>
        private string apiUrlForVideosDetails = Constants.YoutubeBase + "youtube/v3/videos?part=snippet,statistics&id={0}&key=" + Constants.YoutubeApiKey;

        private List<FeedItem> _feedItems = new List<FeedItem>();

        public YoutubeViewModel() { }

        public async Task LoadMoreAsync()
        {
            // Network or HTTP errors here are outside the try block and reach the caller; only the
            // parsing failures below are swallowed.
            string response = await new HttpClient().GetStringAsync(
                    apiUrlForChannel + "&pageToken=" + nextPageToken);

            try
            {
                JObject responseObject = JsonConvert.DeserializeObject<dynamic>(response);
                nextPageToken = responseObject.Value<string>("nextPageToken");

                JArray youtubeItems = responseObject.Value<JArray>("items");

                string videoIds = "";
                foreach (JToken v in youtubeItems)
                {
                    // Builds a list with a trailing comma, e.g. ids a and b give "a,b,"; a result
                    // without a videoId adds only a comma.
                    videoIds += v.Value<JObject>("id")?.Value<string>("videoId") + ",";
                }

                List<FeedItem> feedItems = await GetVideosDetailsAsync(videoIds);
                // Concat builds a new list that goes through the setter, which raises
                // PropertyChanged; adding to the existing list would not notify bindings.
                FeedItems = FeedItems.Concat(feedItems).ToList();
            }
            catch (Exception) { }
        }

        private async Task<List<FeedItem>> GetVideosDetailsAsync(string videoIds)
        {
            string response = await new HttpClient().GetStringAsync(
                string.Format(apiUrlForVideosDetails, videoIds));

            List<FeedItem> feedItems = new List<FeedItem>();
            // If one item fails to parse, the items already built are still returned.
            try
            {
                JObject responseObject = JsonConvert.DeserializeObject<dynamic>(response);
                JArray youtubeVideos = responseObject.Value<JArray>("items");

                foreach (JToken v in youtubeVideos)
                {
                    JObject snippet = v.Value<JObject>("snippet");
                    JObject statistics = v.Value<JObject>("statistics");

                    FeedItem feedItem = new FeedItem()
                    {
                        Title = snippet.Value<string>("title"),
                        Description = snippet.Value<string>("description"),
                        UploadDateTime = snippet.Value<DateTime>("publishedAt"),
                        Id = v?.Value<string>("id"),
                        ImageURL = snippet?.Value<JObject>("thumbnails")?.Value<JObject>("high")?.Value<string>("url"),
                        ButtonText = "Watch Video",
                        Content = "https://www.youtube.com/watch?v=" + v?.Value<string>("id"),
                        FeedItemType = "Youtube"
                    };
                    feedItems.Add(feedItem);
                }
            }
            catch (Exception) { }

            return feedItems;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name when none is passed; the FeedItems
        /// setter passes its name explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
