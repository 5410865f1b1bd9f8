/*
 * Holds a leader's profile (name, description, picture link) for JSON deserialization.
 */
using Newtonsoft.Json;

namespace ZalsaRo.Models
{
    public sealed class Leader
    {
        [JsonProperty]
        public int Id { get; set; }
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string Description { get; set; }
        [JsonProperty]
        public string ImageURL { get; set; }
    }
}
