/*
 * Checks push messages end to end: the device token reaching the server at start, messages shown
 * only inside their radius around the device's position, the saved list and its Clear All, and the
 * settings switch that stops showing messages while they are still saved.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using PushNotification.Plugin;
using Xamarin.Forms;
using Xunit;
using ZalsaRo.Pages;

namespace ZalsaRo.Tests
{
    public class PushTests : AppTests
    {
        /// <summary>
        /// Builds an alert centred on one fixed point, with its title also used as its Id.
        /// </summary>
        static void Deliver(string title, int radius) => CrossPushNotification.Current.Deliver(new JObject
        {
            ["Id"] = title, ["Type"] = "Alert", ["Title"] = title, ["Message"] = "Stay away from " + title,
            ["Latitude"] = 44.43, ["Longitude"] = 26.10, ["Radius"] = radius
        });

        /// <summary>
        /// The push switch is the first cell of the settings table's first section.
        /// </summary>
        SwitchCell PushNotificationsSwitch() => (SwitchCell)Top.Descendants().OfType<TableView>().Single().Root[0][0];

        [Fact]
        public void StartRegistersTheDeviceTokenWithTheServer()
        {
            Start();
            Assert.Contains(Server.Data["tokens"], t => (string)t["DeviceToken"] == CrossPushNotification.Current.Token && (string)t["Platform"] == "Android");
        }

        [Fact]
        public void MessagesAreSavedAndShownInsideTheirRadiusOnlyAndListedUntilCleared()
        {
            Start();
            // The device sits 0.01 degrees of latitude from the centre, about 1113 m by
            // GeoCoordinate. That is inside Bridge's 2000 and outside Tunnel's 1000, and a radius
            // of 0 shows everywhere.
            CrossGeolocator.Current.Position = new Position { Latitude = 44.44, Longitude = 26.10 };
            Deliver("Bridge", 2000);
            Deliver("Tunnel", 1000);
            Deliver("Everywhere", 0);
            Assert.Contains("notify Bridge", Output);
            Assert.DoesNotContain("notify Tunnel", Output);
            Assert.Contains("notify Everywhere", Output);

            Click(Top, "Notifications");
            var list = Assert.IsType<NotificationsPage>(Top).FindByName<ListView>("NotificationsListView");
            // Only messages inside their radius are saved, so Tunnel is missing from the list.
            Assert.Equal(new[] { "Bridge", "Everywhere" }, Titles(list));
            Click(Top, "Clear All");
            Assert.Empty(list.TemplatedItems);
            Device.Run(() => Nav.PopAsync());
            // Reopening shows that Clear All removed the saved messages and not only the displayed
            // rows.
            Click(Top, "Notifications");
            Assert.Empty(Top.FindByName<ListView>("NotificationsListView").TemplatedItems);
        }

        [Fact]
        public void TheSettingsSwitchIsStoredShownAgainAndStopsShowingMessages()
        {
            Start();
            Click(Top, "Settings");
            var cell = PushNotificationsSwitch();
            Assert.True(cell.On);
            // The switch value is stored, so reopening Settings shows it off.
            cell.On = false;
            Device.Run(() => Nav.PopAsync());
            Click(Top, "Settings");
            Assert.False(PushNotificationsSwitch().On);
            Device.Run(() => Nav.PopAsync());

            Deliver("Everywhere", 0);
            Assert.DoesNotContain("notify", Output);
            Click(Top, "Notifications");
            // With showing off, the message is still saved and listed.
            Assert.Single(Top.FindByName<ListView>("NotificationsListView").TemplatedItems);
        }
    }
}
