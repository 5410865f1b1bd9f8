// The host example, standing in for the app's Android or iOS head: registers the phone's side of the
// badge, starts App as LoadApplication(new App()) would, shows its MainPage, waits for Home's loading,
// writes the alerts and news that Home's lists show, and exits.
using System;
using System.Linq;
using Xamarin.Forms;
using ZalsaRo;

namespace Phone
{
    public static class Program
    {
        public static App Start()
        {
            App app = null;
            DependencyService.Register<Badge>();
            Device.Run(() =>
            {
                app = new App();
                app.SendStart();
                app.MainPage.SendAppearing();
            });
            return app;
        }

        public static void Main()
        {
            var home = ((NavigationPage)Start().MainPage).CurrentPage;
            foreach (var list in new[] { "AlertsListView", "FeedListView" })
            {
                foreach (var cell in home.FindByName<ListView>(list).TemplatedItems)
                {
                    Console.WriteLine(list + ": " + cell.Descendants().OfType<Label>().First().Text);
                }
            }
        }
    }
}
