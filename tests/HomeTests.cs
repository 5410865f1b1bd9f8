/*
 * Checks Home's two lists, alerts and recent news, against the shared server's data. It covers
 * which list opens, switching lists by tapping their headings, how unread alerts drive the badge,
 * and Home still opening with empty lists when the server can't be reached.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using ZalsaRo.Models;
using ZalsaRo.Pages;

namespace ZalsaRo.Tests
{
    public class HomeTests : AppTests
    {
        [Fact]
        public void HomeShowsActiveAlertsFirstAndTheNewsWithItsUnreadCount()
        {
            var home = Start();
            var alerts = home.FindByName<ListView>("AlertsListView");
            var news = home.FindByName<ListView>("FeedListView");

            // Both alerts start unread, which is why the start sets the badge to 2.
            Assert.Equal(new[] { "Flood warning", "Road closure" }, Titles(alerts));
            Assert.Equal(9, news.TemplatedItems.Count);
            Assert.True(alerts.IsVisible && !news.IsVisible);
            // The count covers all nine news items, since the Feed page has not been viewed in
            // this fresh app.
            Assert.Equal("9", home.FindByName<Label>("FeedCount").Text);
            Assert.True(home.FindByName<StackLayout>("FeedCountContainer").IsVisible);

            TapLabel(home, "Recent News");
            Assert.True(news.IsVisible && !alerts.IsVisible);
            TapLabel(home, "Alerts");
            Assert.True(alerts.IsVisible && !news.IsVisible);
        }

        [Fact]
        public void HomeOpensOnRecentNewsWithoutAlertsAndStaysUpWithoutServer()
        {
            var saved = Server.Data["alerts"];
            // With no alerts, Home opens on the news list. Finally restores the alerts for the
            // other tests that share the server.
            Server.Data["alerts"] = new JArray();
            try
            {
                Assert.True(Start().FindByName<ListView>("FeedListView").IsVisible);
            }
            finally
            {
                Server.Data["alerts"] = saved;
            }

            // With no server, both lists are empty and Home falls back to the news list.
            Offline();
            var home = Start();
            Assert.Empty(home.FindByName<ListView>("AlertsListView").TemplatedItems);
            Assert.Empty(home.FindByName<ListView>("FeedListView").TemplatedItems);
            Assert.True(home.FindByName<ListView>("FeedListView").IsVisible);
        }

        [Fact]
        public void TappedAlertIsReadAcrossReloadsSetsTheBadgeAndOpensItsPage()
        {
            var alerts = Start().FindByName<ListView>("AlertsListView");
            Assert.Contains("badge 2", Output);

            Device.Run(() => alerts.NotifyRowTapped(0));
            var page = Assert.IsType<AlertPage>(Top);
            // One tap marks the alert read, lowers the badge, pushes AlertPage and sends its view,
            // in that order.
            Assert.EndsWith("badge 1\npush AlertPage\nview Alert Page\n", Output);
            TapLabel(page, "https://example.org/a/1");
            Assert.EndsWith("open https://example.org/a/1\n", Output);

            Device.Run(() => Nav.PopAsync());
            // After returning, Home reloads but the first alert stays read, so the badge is set to
            // 1 again.
            Assert.False(((Alert)alerts.TemplatedItems[0].BindingContext).Unread);
            Assert.True(((Alert)alerts.TemplatedItems[1].BindingContext).Unread);
            Assert.EndsWith("badge 1\n", Output);

            // Reading the second alert brings the count to 0, which clears the badge.
            Device.Run(() => alerts.NotifyRowTapped(1));
            Assert.Contains("badge cleared", Output);

            // A link that is not a URL must not be opened.
            page.BindingContext = new Alert { URL = "not a URL" };
            TapLabel(page, "not a URL");
            Assert.DoesNotContain("open not", Output);
        }
    }
}
