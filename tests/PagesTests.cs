/*
 * Checks the app's simpler pages: the leaders list from the server, the tools page opening each
 * page or link, the view each page sends, and the links on Home and About.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;
using ZalsaRo.Pages;

namespace ZalsaRo.Tests
{
    public class PagesTests : AppTests
    {
        [Fact]
        public void LeadershipPageListsTheServersLeaders()
        {
            Start();
            // LeadershipPage is pushed directly, because the Leadership buttons open a link
            // instead of this page.
            Device.Run(() => Nav.PushAsync(new LeadershipPage()));
            Assert.Equal(new[] { "Gen. Ana Pop", "Col. Ion Ene", "CSM Dan Ilie" }, Titles(Top.FindByName<ListView>("LeadershipListView")));
        }

        [Fact]
        public void ToolsOpenEachPageOrLinkAndEveryPageSendsItsView()
        {
            Start();
            Click(Top, "More");
            var tools = Assert.IsType<ToolsPage>(Top);
            foreach (var (button, page) in new[] { ("About", "AboutPage"), ("Notifications", "NotificationsPage"), ("Feed", "FeedPage"),
                ("Upload", "UploadPage"), ("Account", "AuthTabPage"), ("Settings", "SettingsPage") })
            {
                Click(tools, button);
                Assert.Equal(page, Top.GetType().Name);
                // Each page is popped so that the next button is clicked on the tools page.
                Device.Run(() => Nav.PopAsync());
            }
            // These two tools open links rather than pages, so only their open lines are checked.
            Click(tools, "Leadership");
            Click(tools, "Go-Guard");
            Assert.EndsWith("open https://portal.example/leadership\nopen https://portal.example/Go-Guard\n", Output);
            // Every page opened here or at start must have sent its view, including the sign-in
            // tab inside Auth.
            foreach (var view in new[] { "Home", "About", "Notifications", "Feed", "Upload", "Auth", "Sign In", "Settings" })
                Assert.Contains("view " + view + " Page", Output);
        }

        [Fact]
        public void HomeAndAboutLinksOpenTheirUris()
        {
            var home = Start();
            foreach (var button in new[] { "Help Line", "LORRATIX", "Flickr", "YouTube", "Twitter", "Facebook", "Leadership", "Go-Guard" })
                Click(home, button);
            Click(home, "About");
            Click(Top, "555-010-0123");
            Click(Top, "office@contact.example");
            // Home's Help Line dials a fixed number, About's phone button dials its shown number
            // with the dashes removed, and the mail button opens a mailto link. The About push
            // falls between the Home links and About's own links.
            Assert.EndsWith(string.Join("\n", "open tel:5550100199", "open https://www.agency.example/", "open https://www.flickr.com/photos/exampleagency",
                "open https://www.youtube.com/user/ExampleAgency", "open https://twitter.com/ExampleAgency", "open https://www.facebook.com/ExampleAgency",
                "open https://www.agency.example/leadership", "open https://www.agency.example/Go-Guard", "push AboutPage", "view About Page",
                "open tel:5550100123", "open mailto:office@contact.example") + "\n", Output);
        }
    }
}
