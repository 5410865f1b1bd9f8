/*
 * Carries account-registration fields for JSON serialization. The class is internal, so only this
 * assembly uses it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace ZalsaRo.Models
{
    sealed class RegisterModel
    {
        [JsonProperty]
        public string Email { get; internal set; }

        [JsonProperty]
        public string Password { get; internal set; }

        [JsonProperty]
        public string ConfirmPassword { get; set; }

        [JsonProperty]
        public string FirstName { get; internal set; }

        [JsonProperty]
        public string LastName { get; internal set; }

        /// <summary>
        /// JavaScriptDateTimeConverter writes this date as a JavaScript new Date(milliseconds)
        /// constructor rather than a string.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(JavaScriptDateTimeConverter))]
        public DateTime DateOfBirth { get; internal set; }
    }
}
