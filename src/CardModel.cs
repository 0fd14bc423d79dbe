/*
 * Maps a card service's JSON into Card and its list of Movimenti entries, and lets callers fetch a
 * card or ask whether a card is valid. Before either request, if a user is logged in,
 * UserModel.Login runs again with the stored credentials. Each call then blocks on
 * ConnectionModel's task through Result. A missing or failed response becomes null for Get and
 * false for IsValid.
 */
using Android.Widget;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Zenbedex
{
    /// <summary>
    /// Shape of one card response; the JSON keys are bound through the JsonProperty names, not the
    /// C# names.
    /// </summary>
    public class Card
    {
        [JsonProperty("card")]
        public string CardNumber { get; set; }

        [JsonProperty("punti")]
        public int Punti { get; set; }

        /// <summary>
        /// Point counts keyed by a string, as sent under "puntiMercatini".
        /// </summary>
        [JsonProperty("puntiMercatini")]
        public Dictionary<string, int> PuntiMercatini { get; set; }

        [JsonProperty("buoni")]
        public IList<object> Buoni { get; set; }

        [JsonProperty("movimenti")]
        public IList<Movimenti> Movimenti { get; set; }
    }

    public class Movimenti
    {
        [JsonProperty("card")]
        public string Card { get; set; }

        [JsonProperty("data")]
        public DateTime Data { get; set; }

        [JsonProperty("ora")]
        public string Ora { get; set; }

        [JsonProperty("zenbedex")]
        public string Zenbedex { get; set; }

        /// <summary>
        /// Unlike Card.Punti, this value arrives and is kept as a string, so it must be parsed
        /// before any arithmetic.
        /// </summary>
        [JsonProperty("punti")]
        public string Punti { get; set; }

        [JsonProperty("tst")]
        public string Tst { get; set; }
    }

    public class CardModel
    {
        // Ritorna una card. Il detailed server per ottenere anche i movimenti
        public static Card Get(Action<string> showError, string card, bool detailed = false)
        {
            // Se utente loggato ricarimento risorse
            if (ZenbedexAppCenter.Instance.UserLogged != null)
                UserModel.Login(new LoginInfo { Password = ZenbedexAppCenter.Instance.UserLogged.Password, Username = ZenbedexAppCenter.Instance.UserLogged.UserName }, showError);

            // The card value fills the template's {0} placeholder.
            string url = detailed ? ConfigurationHelper.CardDetailURL : ConfigurationHelper.CardURL;
            // Result blocks the calling thread until the request finishes.
            ResponseModel<Card> response = ConnectionModel.Instance.Get<Card>(string.Format(url, card), showError).Result;
            if (response != null)
                if (response.Ok)
                    return response.Data;

            // Reached when the response is null or not Ok.
            return null;
        }

        public static bool IsValid(Action<string> showError, string card, string fiscalCode, int type)
        {
            // Se utente loggato ricarimento risorse
            if (ZenbedexAppCenter.Instance.UserLogged != null)
                UserModel.Login(new LoginInfo { Password = ZenbedexAppCenter.Instance.UserLogged.Password, Username = ZenbedexAppCenter.Instance.UserLogged.UserName }, showError);

            // Fills the URL template with the fiscal code, the card and the type.
            string url = string.Format(ConfigurationHelper.IsValidCardUrl, fiscalCode, card, type);

            var response = ConnectionModel.Instance.Get<bool>(url, showError).Result;
            // True only when a response arrived, reports Ok and carries true.
            return response != null && response.Ok && response.Data == true;
        }
    }
}
