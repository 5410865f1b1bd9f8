/*
 * Holds one news-feed entry as read from JSON. The attribute lets Json.NET populate the properties
 * that have internal setters, while other assemblies cannot change them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace ZalsaRo.Models
{
    public sealed class FeedItem
    {
        [JsonProperty]
        public string Id { get; set; }
        [JsonProperty]
        public string Title { get; internal set; }
        [JsonProperty]
        public string Content { get; internal set; }
        [JsonProperty]
        public string Description { get; set; }
        [JsonProperty]
        public string Author { get; internal set; }
        [JsonProperty]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime UploadDateTime { get; internal set; }
        [JsonProperty]
        public string ImageURL { get; set; }
        public string FeedItemType { get; set; }
        public string ButtonText { get; set; }
        [JsonProperty]
        public string URL { get; set; }
    }
}
