/*
 * Holds data types for product filters, promotional events, item images and environmental impact
 * figures, plus two static fetchers. PromoEvent maps JSON keys onto its members, builds full image
 * URLs from the configured base web URL and can copy itself. PromoEventModels and PollutionModel
 * call the shared connection's generic Get with a ConfigurationHelper URL, wait on its task, and
 * report problems through the showError callback they receive.
 */
using System;
using System.Net.Http;
using Realms;
using Newtonsoft.Json;
using Android.Content;
using Android.Provider;
using Android.Content.Res;
using Android.Widget;
using Android.OS;

namespace Zenbedex
{
    /// <summary>
    /// Groups query criteria as plain settable values with no checks.
    /// </summary>
    public class Filter
    {
        public int Category { get; set; }
        public string Region { get; set; }
        public string Province { get; set; }
        public string Text { get; set; }
        public SortType Order { get; set; }
        public int Distance { get; set; }
        public bool isPromo { get; set; }
    }
    public class PromoEvent :ICloneable
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long IdPromoEvent { get; set; }

        [Newtonsoft.Json.JsonProperty("ImageBanner")]
        public string ImageBanner { get; set; }

        [Newtonsoft.Json.JsonProperty("ImageShowcase")]
        public string ImageShowcase { get; set; }


        [Newtonsoft.Json.JsonProperty("StartDate")]
        public DateTime StartDate { get; set; }
        [Newtonsoft.Json.JsonProperty("EndDate")]
        public DateTime EndDate { get; set; }

        [Newtonsoft.Json.JsonProperty("Name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("Color")]
        public string Color { get; set; }

        [Newtonsoft.Json.JsonProperty("TextColor")]
        public string TextColor { get; set; }

        /// <summary>
        /// A public field rather than a property; its JsonProperty attribute still lets the
        /// serializer fill it, and Clone copies it too.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("PercPromo")]
        public int PercPromo;

        /// <summary>
        /// A null or empty ImageBanner gives null rather than a bare base URL; otherwise the joined
        /// string goes through Uri.EscapeUriString, so a space in the file name becomes %20.
        /// </summary>
        public string GetImageUrl()
        {
            if (!string.IsNullOrEmpty(ImageBanner))
            {

                return Uri.EscapeUriString(ConfigurationHelper.BaseWebURL + ImageBanner);
            }
            return null;
        }
        public string GetShowcaseImageUrl()
        {
            if (!string.IsNullOrEmpty(ImageShowcase))
            {

                return Uri.EscapeUriString(ConfigurationHelper.BaseWebURL + ImageShowcase);
            }
            return null;
        }

        /// <summary>
        /// Copies each member into a new PromoEvent; since every member is a string, number or
        /// DateTime, the two objects share nothing mutable.
        /// </summary>
        public object Clone()
        {
            return new PromoEvent() { IdPromoEvent = IdPromoEvent, ImageBanner = ImageBanner, ImageShowcase = ImageShowcase, StartDate = StartDate, EndDate = EndDate, Name = Name, Color = Color, TextColor = TextColor, PercPromo = PercPromo };
        }
    }
    public static class PromoEventModels
    {
        public static PromoEvent Get(Action<string> showError)
        {
            var url = ConfigurationHelper.GetPromoEventUrl;

            var response = ConnectionModel.Instance.Get<PromoEvent>(url, showError).Result;

            // A null response gives null instead of an exception.
            return response?.Data;
        }
    }


    public class ItemImage
    {
        public int Id { get; set; }
        public int IdProdotto { get; set; }
        public string FileName { get; set; }
        public int ItemType { get; set; }
        public int TypeCut { get; set; }
        public int IdColor { get; set; }
    }
    public class Pollution
    {
        public decimal ClimateChange { get; set; }

        public decimal Resources { get; set; }

        public decimal HumanHealth { get; set; }

        public decimal EcosystemDamageReduction { get; set; }

        public decimal Acidification { get; set; }

        public decimal MarineEutrophication { get; set; }

        public decimal MineralFossilResourceDepletion { get; set; }

        public decimal ParticulateMatter { get; set; }

    }
    public class PollutionModel
    {
        public static Pollution Get(Action<string> showError)
        {
            // When a user is logged, logs in again with the stored credentials before the request
            // is sent.
            if (ZenbedexAppCenter.Instance.UserLogged != null)
            {
                UserModel.Login(new LoginInfo { Password = ZenbedexAppCenter.Instance.UserLogged.Password, Username = ZenbedexAppCenter.Instance.UserLogged.UserName }, showError);
            }
            var response = ConnectionModel.Instance.Get<Pollution>(string.Format(ConfigurationHelper.PollutionURL), showError).Result;
            if (response != null && response.Ok)
            {
                return response.Data;
            }
            // A null or failed response is reported, and the caller still gets a Pollution whose
            // decimals are all zero rather than null.
            showError("Errore comunicazione");
            return new Pollution();
        }
    }
}
