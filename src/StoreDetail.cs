/*
 * A store's detail record, read from JSON and persisted in Realm. It carries texts, image
 * references, coordinates and contact data. RateDetail is read from JSON but marked Ignored, so it
 * is not written to the Realm file. Clone builds an object outside Realm, copying every field, and
 * uses StoreRateDetail.Clone for RateDetail. A null RateDetail stays null in the copy.
 */
using Android.Util;
using Android.Widget;
using Newtonsoft.Json;
using Realms;

namespace Zenbedex
{
    [Preserve(AllMembers = true)]
    public class StoreDetail : RealmObject
    {
        [JsonProperty("IDDettaglio")]
        public int IDDettaglio { get; set; }

        [JsonProperty("IdStore")]
        public int IdStore { get; set; }

        [JsonProperty("HomeDescription")]
        public string HomeDescription { get; set; }

        [JsonProperty("ImageHome")]
        public string ImageHome { get; set; }

        /// <summary>
        /// Latitude and Longitude are kept as plain doubles, copied as given.
        /// </summary>
        [JsonProperty("Latitude")]
        public double Latitude { get; set; }

        [JsonProperty("Longitude")]
        public double Longitude { get; set; }

        [JsonProperty("MapDescription")]
        public string MapDescription { get; set; }

        [JsonProperty("ImageMap")]
        public string ImageMap { get; set; }

        [JsonProperty("Skype")]
        public string Skype { get; set; }

        [JsonProperty("ImageContacts")]
        public string ImageContacts { get; set; }

        [JsonProperty("InvoiceDescription")]
        public string InvoiceDescription { get; set; }

        [JsonProperty("InvoiceImage")]
        public string InvoiceImage { get; set; }

        /// <summary>
        /// Deserialized with the rest of the record but kept only on the object in memory.
        /// </summary>
        [JsonProperty("RateDetail")]
        [Ignored]
        public StoreRateDetail RateDetail { get; set; }

        /// <summary>
        /// Declared directly on the class; StoreDetail does not implement ICloneable.
        /// </summary>
        public object Clone()
        {
            return new StoreDetail
            {
                IDDettaglio = IDDettaglio,
                IdStore = IdStore,
                HomeDescription = HomeDescription,
                ImageHome = ImageHome,
                Latitude = Latitude,
                Longitude = Longitude,
                MapDescription = MapDescription,
                ImageMap = ImageMap,
                Skype = Skype,
                ImageContacts = ImageContacts,
                InvoiceDescription = InvoiceDescription,
                InvoiceImage = InvoiceImage,
                RateDetail = RateDetail?.Clone() as StoreRateDetail
            };
        }
    }
}
