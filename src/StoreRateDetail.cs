/*
 * Holds a user's rating and a map of rating counts read from JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zenbedex
{
    public class StoreRateDetail
    {
        [JsonProperty("UserRate")]
        public int UserRate { get; set; }

        [JsonProperty("Rates")]
        public Dictionary<int, int> Rates { get; set; }

        public object Clone()
        {
            return new StoreRateDetail
            {
                UserRate = UserRate,
                Rates = Rates
            };
        }
    }
}
