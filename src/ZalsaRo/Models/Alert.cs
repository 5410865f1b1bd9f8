/*
 * Holds a location-bound alert as serialized by Json.NET, with start and end times, a centre
 * point, a radius and a link. IsoDateTimeConverter reads and writes the two dates as ISO 8601
 * strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using Xamarin.Forms;

namespace ZalsaRo.Models
{
    public sealed class Alert
    {
        [JsonProperty]
        public int Id { get; set; }
        [JsonProperty]
        public string Title { get; set; }
        [JsonProperty]
        public string Content { get; set; }
        [JsonProperty]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime StartDateTime { get; set; }
        [JsonProperty]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime EndDateTime { get; set; }
        [JsonProperty]
        public double Latitude { get; set; }
        [JsonProperty]
        public double Longitude { get; set; }
        [JsonProperty]
        public int Radius { get; set; }
        [JsonProperty]
        public string URL { get; set; }
        /// <summary>
        /// Defaults to true both for new instances and when the JSON omits the field, because
        /// Json.NET leaves a missing property at its initial value.
        /// </summary>
        public bool Unread { get; set; } = true;

        public string ImageName
        {
            get
            {
                if (Unread == true)
                {
                    return "unread_alert.png";
                }
                else
                {
                    return "unread_alert.png";
                }
            }
        }

    }
}
