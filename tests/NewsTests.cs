/*
 * Checks the merged news feed: stories, YouTube videos and Flickr photos sorted newest first, the
 * open and share actions of each kind, loading further videos at the end of the list, and the
 * story page reached from Home's news list.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using ZalsaRo.Models;
using ZalsaRo.Pages;

namespace ZalsaRo.Tests
{
    public class NewsTests : AppTests
    {
        [Fact]
        public void FeedMergesTheThreeSourcesNewestFirstAndOpensOrSharesEachKind()
        {
            var home = Start();
            Click(home, "Feed");
            var list = Assert.IsType<FeedPage>(Top).FindByName<ListView>("FeedListView");

            // The nine items from the three sources are interleaved by date, newest first, not
            // grouped by source.
            Assert.Equal(new[] { "Parade", "Training centre opens", "Exercise highlights", "Meet the recruiters", "Exercise ends",
                "Field day", "Recruiting day", "Snow patrol", "New year message" }, Titles(list));
            // The first three items cover all three kinds, so each kind's buttons are tested on
            // one of them.
            Assert.Equal(new[] { "Flickr", "Story", "Youtube" },
                list.TemplatedItems.Take(3).Select(cell => ((FeedItem)cell.BindingContext).FeedItemType));

            var photo = list.TemplatedItems[0];
            // The last image in a cell is its share icon. A photo shares its page link, and a
            // story shares its text.
            Tap(photo.Descendants().OfType<Image>().Last());
            Assert.EndsWith("share link Parade: https://www.flickr.com/photos/exampleagency/5301\n", Output);
            Click(photo, "View Photo");
            Assert.EndsWith("open https://www.flickr.com/photos/exampleagency/5301\n", Output);
            // A video's button opens its watch page, built from the video id.
            Click(list.TemplatedItems[2], "Watch Video");
            Assert.EndsWith("open https://www.youtube.com/watch?v=vid001\n", Output);

            var story = list.TemplatedItems[1];
            Tap(story.Descendants().OfType<Image>().Last());
            Assert.EndsWith("share text Training centre opens: It opened Monday.\n", Output);
            Click(story, "Read Story");
            Assert.Equal("Training centre opens", ((FeedItem)Assert.IsType<StoryPage>(Top).BindingContext).Title);

            // Home counts the news newer than the Feed page's last view
            Device.Run(() => Nav.PopAsync());
            // The two pops close the story and then the Feed page, so the Feed page's view is now
            // the latest and the count is hidden.
            Device.Run(() => Nav.PopAsync());
            Assert.False(home.FindByName<StackLayout>("FeedCountContainer").IsVisible);
        }

        [Fact]
        public void TheLastItemLoadsTheNextYoutubePageOnceAndNoneAfterTheLast()
        {
            var videos = (JArray)Server.Data["videos"];
            // Twenty older videos make more than one YouTube page. Finally removes them again
            // because the server is shared.
            var added = Enumerable.Range(10, 20).Select(day => new JObject { ["id"] = "old" + day, ["channelId"] = "UCexampleagency",
                ["title"] = "Old video " + day, ["description"] = "", ["publishedAt"] = "2023-01-" + day + "T00:00:00Z" }).ToList();
            added.ForEach(videos.Add);
            try
            {
                Start();
                Click(Top, "Feed");
                var list = Top.FindByName<ListView>("FeedListView");
                // 26 items means the nine from before plus 17 of the added videos. The next page
                // adds the remaining 3, giving 29.
                Assert.Equal(26, list.TemplatedItems.Count);

                // A cell other than the last one appearing loads nothing.
                Device.Run(() => list.SendCellAppearing(list.TemplatedItems[0]));
                Assert.Equal(26, list.TemplatedItems.Count);
                Device.Run(() => list.SendCellAppearing(list.TemplatedItems[25]));
                Assert.Equal(29, list.TemplatedItems.Count);
                // The last cell after the final page loads nothing, since there is no further
                // page.
                Device.Run(() => list.SendCellAppearing(list.TemplatedItems[28]));
                Assert.Equal(29, list.TemplatedItems.Count);
            }
            finally
            {
                added.ForEach(video => video.Remove());
            }
        }

        [Fact]
        public void StoryPageShowsTheStorySharesItAndOpensItsUrl()
        {
            var home = Start();
            TapLabel(home, "Recent News");
            var news = home.FindByName<ListView>("FeedListView");
            // Row 1 of Home's news list is the story, in the same newest-first order as on the
            // Feed page.
            Device.Run(() => news.NotifyRowTapped(1));
            var story = Assert.IsType<StoryPage>(Top);

            // The page binds to the tapped story and shows its body text.
            Assert.Contains(story.Descendants().OfType<Label>(), label => label.Text == "It opened Monday.");
            Tap(story.Descendants().OfType<Image>().Last());
            Assert.EndsWith("share text Training centre opens: It opened Monday.\n", Output);
            TapLabel(story, "https://example.org/n/s1");
            Assert.EndsWith("open https://example.org/n/s1\n", Output);
        }
    }
}
