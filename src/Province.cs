/*
 * A province persisted in Realm and read from JSON. Clone builds a new Province object from its
 * four fields, which lets callers hold a copy apart from the Realm-managed instance, for example
 * inside Region.Clone.
 */
using System;
using Newtonsoft.Json;
using Realms;
using Android.Content;
using Android.Graphics;

namespace Zenbedex
{
    [Preserve(AllMembers = true)]
    public class Province : RealmObject, ICloneable
    {
        #region Properties

        [JsonProperty("IDProvincia")]
        public int IDProvincia { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("IdRegion")]
        public string IdRegion { get; set; }

        [JsonProperty("Code")]
        public string Code { get; set; }

        #endregion

        public object Clone()
        {
            return new Province
            {
                Description = Description,
                Code = Code,
                IDProvincia = IDProvincia,
                IdRegion = IdRegion
            };
        }
    }
}
