/*
 * One received push message: its identity, type, title and text, the area it concerns as a centre
 * and radius, and when it arrived.
 */
using System;

namespace ZalsaRo.Models
{
    public sealed class Notification
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int Radius { get; set; }
        public DateTime DateReceived { get; set; }
    }
}
