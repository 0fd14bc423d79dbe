/*
 * JSON shape of one transaction, with refund data and four environmental impact figures. It is not
 * a RealmObject, so it is never stored in the Realm file. The last four properties carry no
 * JsonProperty attribute.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Realms;

namespace Zenbedex
{
    public class Transaction
    {
        [JsonProperty("TaxCode")]
        public string TaxCode { get; set; }

        [JsonProperty("Refund")]
        public decimal Refund { get; set; }

        /// <summary>
        /// Nullable, so a missing or null value stays distinct from false.
        /// </summary>
        [JsonProperty("Refunded")]
        public bool? Refunded { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("Date")]
        public DateTime Date { get; set; }

        /// <summary>
        /// The snake_case and Italian JSON keys map to these C# names only through the attributes.
        /// </summary>
        [JsonProperty("climate_change")]
        public double ClimateChange { get; set; }

        [JsonProperty("resources")]
        public double Resources { get; set; }

        [JsonProperty("human_health")]
        public double HumanHealth { get; set; }

        [JsonProperty("riduzione_danneggiamento_ecosistemi")]
        public double RiduzioneDanneggiamentoEcosistemi { get; set; }

        [JsonProperty("Notified")]
        public bool Notified { get; set; }

        [JsonProperty("SiglaZenbedex")]
        public string SiglaZenbedex { get; set; }

        /// <summary>
        /// Without attributes, Json.NET binds these by property name, ignoring case.
        /// </summary>
        public Store Store { get; set; }
        /// <summary>
        /// Nullable, so an absent Quantity reads as null rather than 0.
        /// </summary>
        public int? Quantity { get; set; }
        public string Status { get; set; }
        public DateTime? StatusChange { get; set; }
    }
}
