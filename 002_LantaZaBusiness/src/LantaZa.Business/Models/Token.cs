/*
 * Maps a JSON token response to properties through Newtonsoft.Json attributes: access token, token
 * type, user name, the expires_in value, and optional issued and expiry times.
 */
using Newtonsoft.Json;
using System;

namespace LantaZa.Business.Models
{
    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        /// <summary>
        /// Named Expiration but bound to expires_in as an integer, while Expires holds the expiry
        /// as a DateTime.
        /// </summary>
        [JsonProperty("expires_in")]
        public int Expiration { get; set; }

        [JsonProperty("issued")]
        public DateTime? Issued { get; set; }

        [JsonProperty("expires")]
        public DateTime? Expires { get; set; }
    }
}
