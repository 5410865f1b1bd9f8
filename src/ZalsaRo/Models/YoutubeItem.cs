/*
 * Holds one video's identifier, title, tagline, thumbnail link and upload time.
 */
using System;

namespace ZalsaRo.Models
{
    public sealed class YoutubeItem
    {
        public string VideoId { get; set; }
        public string Title { get; set; }
        public string TagLine { get; set; }
        public string ImageURL { get; set; }
        public DateTime UploadDateTime { get; set; }
    }
}
