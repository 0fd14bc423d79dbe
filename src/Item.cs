/*
 * Item maps one product record from JSON and builds its links. GetImages turns each image file
 * name into an escaped URL under the store's Site. GetUrl makes a lower-case page path from the
 * Site, a category description read from the local database and the product Name.
 * ItemModels.GetList turns paging, filter, sort and position arguments into a query string on
 * ConfigurationHelper.ProductsURL, fetches the list through ConnectionModel and keeps only items
 * that carry a Zenbedex store, giving each a CloneZenbedex. Failures reach the caller through the
 * showError callback.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Zenbedex
{
    public class Item
    {
        [JsonProperty("Images")]
        public List<ItemImage> Images;

        /// <summary>
        /// Throws if Images is null; without a Zenbedex no URLs are built.
        /// </summary>
        public List<string> GetImages()
        {
            var urls = new List<string>();
            foreach (var img in Images)
            {
                // Null entries in Images are skipped. Each URL is Site + "/images/prodotti/" +
                // FileName passed through Uri.EscapeUriString, which turns a space into %20 and
                // keeps slashes: FileName "a b.jpg" gives Site + "/images/prodotti/a%20b.jpg".
                if (Zenbedex != null && img != null)
                    urls.Add(Uri.EscapeUriString(Zenbedex.Site + "/images/prodotti/" + img.FileName));
            }

            return urls;
        }

        [JsonProperty("IdProdotto")]
        public int IdProdotto { get; set; }
        [JsonProperty("IdZenbedex")]
        public int IdZenbedex { get; set; }
        [JsonProperty("Zenbedex")]
        public Store Zenbedex { get; set; }
        /// <summary>
        /// Detached copy of Zenbedex set by GetList, kept for use outside the source object.
        /// </summary>
        public Store CloneZenbedex { get; set; }
        [JsonProperty("IdCategory")]
        public int IdCategory { get; set; }
        [JsonProperty("ProductCategory")]
        public Category ProductCategory { get; set; }
        [JsonProperty("ZenbedexBazar")]
        public int ZenbedexBazar { get; set; }

        [JsonProperty("Code")]
        public string Code { get; set; }
        [JsonProperty("Title")]
        public string Title { get; set; }
        [JsonProperty("Description")]
        public string Description { get; set; }
        [JsonProperty("Price")]
        public double Price { get; set; }
        [JsonProperty("InsertDate")]
        public DateTime InsertDate { get; set; }
        [JsonProperty("Height")]
        public string Height { get; set; }
        [JsonProperty("Depth")]
        public string Depth { get; set; }
        [JsonProperty("Width")]
        public string Width { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("ExtendedDescription")]
        public string ExtendedDescription { get; set; }
        [JsonProperty("Taglia")]
        public string Taglia { get; set; }
        [JsonProperty("Promo")]
        public int Promo { get; set; }
        [JsonProperty("ShowCase")]
        public bool ShowCase { get; set; }
        [JsonProperty("PromoPrice")]
        public double PromoPrice { get; set; }
        [JsonProperty("PromoEvent")]
        public bool PromoEvent { get; set; }
        [JsonProperty("Enabled")]
        public int Enabled { get; set; }
        [JsonProperty("Weight")]
        public double Weight { get; set; }
        [JsonProperty("idScatola")]
        public int idScatola { get; set; }
        [JsonProperty("SignedUsed")]
        public int SignedUsed { get; set; }
        [JsonProperty("SpeseExtra")]
        public decimal SpeseExtra { get; set; }
        [JsonProperty("RitirabilePressoZenbedex")]
        public bool RitirabilePressoZenbedex { get; set; }
        [JsonProperty("SpedizioneInItalia")]
        public bool SpedizioneInItalia { get; set; }

        public string GetUrl()
        {
            if (Zenbedex == null || string.IsNullOrEmpty(Zenbedex.Site))
                return string.Empty;

            // Every call loads all cached categories into a list to find the one for IdCategory.
            var categories = DBContext.GetDBFromCore().All<Category>().ToList();

            if (categories == null || categories.Count == 0) return string.Empty;

            // First throws InvalidOperationException when no cached category has an Id equal to
            // IdCategory.
            var categoryitem = categories.First(c => c.Id == IdCategory).Description;

            // Removes every character that is neither a word character nor whitespace. Name must
            // not be null, because Regex.Replace rejects null input.
            var title = Regex.Replace(Name, @"[^\w\s]", "");
            return (Zenbedex.Site + "/" + categoryitem.Replace(" ", "-") + "/" + title.Replace(" ", "-") + "/" + IdProdotto).ToLower();
        }
    }

    public static class ItemModels
    {
        /// <summary>
        /// Any latitude below 300 counts as a supplied position, and the default of 300 means none;
        /// longitude is sent only together with it. Returns the filtered list, null when the server
        /// answers not Ok, and an empty list when no response arrives.
        /// </summary>
        public static List<Item> GetList(Action<string> showError, int page, int size, int? idZenbedex = null, int? idCategoria = null, string filterDescription = "", bool? isShowcase = false, string province = "", string region = "", SortType sort = SortType.DATEDESC, int maxDistance = 0, float latitude = 300f, float longitude = 300f, bool promo = false)
        {
            string url = ConfigurationHelper.ProductsURL;

            // maxDistance is multiplied by 1000 before it is sent, so 5 goes out as
            // maxdistance=5000. It is sent only with a position, and only when it is positive.
            maxDistance *= 1000;

            // page opens the query with '?', and each later parameter is added with '&'.
            url += "?page=" + page;

            url += "&offset=" + size;

            if (idZenbedex != null)
                url += "&IDZenbedex=" + idZenbedex.Value;

            if (idCategoria != null)
                url += "&IDCategory=" + idCategoria.Value;

            // Description, province and region are URL encoded, so '&', '#' or '+' stay in the value.
            if (!String.IsNullOrEmpty(filterDescription))
                url += "&description=" + Uri.EscapeDataString(filterDescription);

            // A null isShowcase and a false one both leave the parameter out.
            if (isShowcase.HasValue && isShowcase.Value)
                url += "&showcase=true";

            if (promo) url += "&promo=true";

            if (!String.IsNullOrEmpty(province))
                url += "&province=" + Uri.EscapeDataString(province);

            // Region is trimmed before it is encoded; province is encoded as given.
            if (!String.IsNullOrEmpty(region))
                url += "&region=" + Uri.EscapeDataString(region.Trim());

            // DISTANCE is sent only with a position and is otherwise dropped. NOSORT sends nothing
            // here, but a position later adds a distance sort. With latitude 45.5, NOSORT ends as
            // sort=DISTANCE after the coordinates, while DATEDESC is sent as its own value.
            if (sort == SortType.DISTANCE)
            {
                if (latitude < 300f)
                    url += "&sort=" + (int)SortType.DISTANCE;
            }
            else if (sort != SortType.NOSORT)
                url += "&sort=" + (int)sort;

            if (latitude < 300f)
            {
                // The en-US culture fixes '.' as the decimal separator, so 45.5 is written "45.5"
                // even when the current culture uses a comma.
                url += "&latitude=" + latitude.ToString(new System.Globalization.CultureInfo("en-US"));
                url += "&longitude=" + longitude.ToString(new System.Globalization.CultureInfo("en-US"));
                if (maxDistance > 0)
                    url += "&maxdistance=" + (maxDistance == 0 ? "10000000" : maxDistance.ToString());
            }

            if (sort == SortType.NOSORT && latitude < 300f)
                url += "&sort=" + (int)SortType.DISTANCE;

            // Result blocks the calling thread until the request completes.
            var res = ConnectionModel.Instance.Get<List<Item>>(url, showError).Result;
            if (res != null)
            {
                if (res.Ok)
                {
                    var list = res.Data;
                    var copy = new List<Item>();
                    foreach (var i in list)
                    {
                        // Items without a store are dropped from the returned list. The rest keep
                        // their order, and each gets a Clone of its store in CloneZenbedex.
                        if (i.Zenbedex != null)
                        {
                            i.CloneZenbedex = (Store)i.Zenbedex.Clone();
                            copy.Add(i);
                        }
                    }
                    return copy;
                }
                else
                {
                    // After the server's message is shown, control falls through to the null
                    // return.
                    showError(res.ErrorMessage);
                }
            }
            else
            {
                // No answer: a generic message and an empty list.
                showError("Errore di connessione");
                return new List<Item>();
            }
            return null;
        }
    }
}
