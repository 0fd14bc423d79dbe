/*
 * News maps one news record from JSON and builds its image URL and its page URL. For national
 * news, GetUrl makes a slug path on a fixed site. For the rest it builds an address from the
 * embedded store's City, or, when no store is embedded, from the store cached in the local
 * database under IdZenbedex.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;

namespace Zenbedex
{
    public class News
    {
        [JsonProperty("IdNews")]
        public int IdNews { get; set; }
        [JsonProperty("IdZenbedex")]
        public int IdZenbedex { get; set; }
        [JsonProperty("Zenbedex")]
        public Object Zenbedex { get; set; }
        [JsonProperty("Title")]
        public string Title { get; set; }
        [JsonProperty("Text")]
        public string Text { get; set; }
        [JsonProperty("National")]
        public int National { get; set; }
        [JsonProperty("InsertDate")]
        public DateTime InsertDate { get; set; }
        [JsonProperty("Image")]
        public string Image { get; set; }
        [JsonProperty("Attachment")]
        public string Attachment { get; set; }

        public string GetImageUrl()
        {
            return Uri.EscapeUriString(ConfigurationHelper.imagePath + Image);
        }

        public string GetUrl()
        {
            // Only National == 1 takes the slug branch; every other value builds a per-store
            // address.
            if (National == 1)
            {
                var str = Title;
                str = str.ToLower();
                // accents and without are matched by index, so both arrays must keep the same
                // length and order.
                char[] accents = new[] { 'à', 'á', 'â', 'ã', 'ä', 'å', 'ç', 'é', 'è', 'ê', 'ë', 'ì', 'í', 'î', 'ï', 'ñ', 'ò', 'ó', 'ô', 'ö', 'õ', 'ù', 'ú', 'û', 'ü', 'ý', 'ÿ' };
                char[] without = new[] { 'a', 'a', 'a', 'a', 'a', 'a', 'c', 'e', 'e', 'e', 'e', 'i', 'i', 'i', 'i', 'n', 'o', 'o', 'o', 'o', 'o', 'u', 'u', 'u', 'u', 'y', 'y' };
                for (int i = 0; i < accents.Length; i++)
                {
                    str = str.Replace(accents[i], without[i]);
                }
                str = System.Text.RegularExpressions.Regex.Replace(str, @"[^\w\s]", "");
                str = str.Replace(" ", "-");
                str = str.Replace("----", "-");
                str = str.Replace("---", "-");
                // Runs of hyphens are collapsed, longest first. "A - b" is lower-cased to "a - b",
                // and the regex removes its '-', leaving two spaces. These become "--" and then
                // "-", giving "a-b".
                str = str.Replace("--", "-");

                return "https://www.shopsite.example/news-nazionali/" + str + "/" + IdNews;
            }
            else
            {
                var url = string.Empty;
                if(Zenbedex != null)
                {
                    // Read from JSON, Zenbedex is a JObject rather than a Store, so it is converted.
                    url = "https://" + (Zenbedex as Store ?? ((Newtonsoft.Json.Linq.JObject)Zenbedex).ToObject<Store>()).City + ".shopsite.example";
                }
                else
                {
                    var db = DBContext.GetDBFromCore();
                    // First throws when no cached store has this IdZenbedex.
                    url = ZenbedexAppCenter.GetSecureUrl(db.All<Store>().First(s => s.IdZenbedex == IdZenbedex).Site);
                }

                url = url.Replace("www.", "");
                return url + "/news_locale.aspx?idnews=" + IdNews;
            }
        }
    }
}
