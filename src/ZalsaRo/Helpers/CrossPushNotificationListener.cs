/*
 * Receives push notifications, decides whether each one applies to the device's current location,
 * and keeps the ones that do. OnMessage builds a Notification from the payload. When the radius is
 * positive, it compares the device position with the alert position before saving; otherwise it
 * saves the notification directly. Saved notifications build up as one JSON list in
 * Application.Current.Properties. OnMessage also sets the shared alertWithinArea flag, which
 * ShouldShowNotification reads, so the display decision reflects the most recent OnMessage call.
 * OnRegistered posts the device token and platform name to a server endpoint.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using PushNotification.Plugin;
using PushNotification.Plugin.Abstractions;
using System;
using System.Device.Location;
using System.Text;
using System.Net.Http;
using ZalsaRo.Models;
using Xamarin.Forms;
using System.Collections.Generic;

namespace ZalsaRo.Helpers
{
    public sealed class CrossPushNotificationListener : IPushNotificationListener
    {

        public void OnMessage(JObject parameters, DeviceType deviceType)
        {
            // Any exception, such as a malformed payload or a failed location lookup, is swallowed
            // here. The notification is then not saved, and alertWithinArea keeps its previous
            // value.
            try
            {
                Notification n = new Notification
                {
                    Latitude = parameters.Value<double>("Latitude"),
                    Longitude = parameters.Value<double>("Longitude"),
                    Radius = parameters.Value<int>("Radius"),
                    Type = parameters.Value<string>("Type"),
                    Title = parameters.Value<string>("Title"),
                    Message = parameters.Value<string>("Message"),
                    Id = parameters.Value<string>("Id"),
                    DateReceived = DateTime.Now
                };

                // A zero or negative radius takes the else branch, so the notification is kept
                // wherever the device is.
                if (n.Radius > 0) // if radius is 0, it means user can be anywhere to get this notification
                {
                    var locator = CrossGeolocator.Current;
                    locator.DesiredAccuracy = 50;
                    // Result blocks this thread until a position arrives or the 10-second timeout
                    // passes. Any failure ends up in the empty catch.
                    var userLocation = locator.GetPositionAsync(timeoutMilliseconds: 10000).Result;

                    GeoCoordinate myPosition = new GeoCoordinate(userLocation.Latitude, userLocation.Longitude);
                    GeoCoordinate alertPosition = new GeoCoordinate(n.Latitude, n.Longitude);

                    // GetDistanceTo returns metres, so Radius is treated as metres. With Radius
                    // 500, a distance of 320 saves the notification, while a distance of exactly
                    // 500 does not, because the comparison is strict.
                    var distance = myPosition.GetDistanceTo(alertPosition);

                    if (distance < n.Radius) //only get notified if you're inside the alert's radius
                    {
                        SaveNotification(n); 
                        alertWithinArea = true;
                    }
                    else
                    {
                        alertWithinArea = false;
                    }
                }
                else
                {
                    alertWithinArea = true;
                    SaveNotification(n);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts true, so before any message arrives only the user preference decides whether
        /// notifications are shown.
        /// </summary>
        private bool alertWithinArea = true;

        public async void OnRegistered(string DeviceToken, DeviceType deviceType)
        {
            try
            {
                var client = new HttpClient();
                client.MaxResponseContentBufferSize = 256000;
                // Formatting with an empty string fills any {0} placeholder in TokenURL with
                // nothing.
                var uri = new Uri(string.Format(Constants.TokenURL, string.Empty));
                // The body is a JSON object with DeviceToken and Platform, for example
                // {"DeviceToken":"…","Platform":"Android"}.
                string stringPayload = JsonConvert.SerializeObject(new { DeviceToken = DeviceToken, Platform = deviceType.ToString() });
                var content = new StringContent(stringPayload, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync(uri, content);
            }
            catch (Exception ex)
            {
            }
        }

        public void OnUnregistered(DeviceType deviceType)
        {
        }

        public void OnError(string message, DeviceType deviceType)
        {
        }

        public bool ShouldShowNotification() //whether or not to actually display the notification alert message. 
        {                                    //note that the notification is received regardless of this response

            bool showNotification = true;
            // If no preference has been stored, notifications are allowed. A stored value that is
            // not a bool makes the cast throw.
            if (Application.Current.Properties.ContainsKey(Constants.AllowNotificationsKey))
            {
                showNotification = (bool)Application.Current.Properties[Constants.AllowNotificationsKey];
            }
            showNotification = alertWithinArea && showNotification;
            return showNotification;
        }

        /// <summary>
        /// Rewrites the whole list on each call: it deserializes the stored JSON, appends, and
        /// stores it again. No duplicate check is made, so the same Id can appear more than once.
        /// </summary>
        public void SaveNotification(Notification notification)
        {
            List<Notification> notificationsList;
            if (Application.Current.Properties.ContainsKey(Constants.NotificationsListKey))
            {
                var serializedList = (string)Application.Current.Properties[Constants.NotificationsListKey];
                notificationsList = JsonConvert.DeserializeObject<List<Notification>>(serializedList);
            }
            else
            {
                notificationsList = new List<Notification>();
            }
            notificationsList.Add(notification);

            var newlyserializedList = JsonConvert.SerializeObject(notificationsList);

            Application.Current.Properties[Constants.NotificationsListKey] = newlyserializedList;
        }
    }
}
