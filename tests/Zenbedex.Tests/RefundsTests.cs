/*
 * Checks the refunds, held items, environmental impact and store screens against the server's seed
 * file, data.json, which is parsed again on each use. Expected rows are the seed transactions
 * whose TaxCode is MarioCode. Those with a Refunded value are refunds, and those with null are
 * items still held. Rows are matched by their text through Rows, so the tests don't depend on list
 * order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AndroidStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Zenbedex.Tests
{
    /// <summary>
    /// Refunds, items held by the shops and environmental impact, checked against the server's
    /// seed data for mario's fiscal code.
    /// </summary>
    [Collection("app")]
    public class RefundsTests
    {
        /// <summary>
        /// Fiscal code that picks the signed-in account's transactions out of the seed.
        /// </summary>
        const string MarioCode = "RSSMRA80A01H501U";

        /// <summary>
        /// Uses a comma decimal and a dot group separator, so N2 turns 1234.5 into "1.234,50", as
        /// the screens show.
        /// </summary>
        static readonly NumberFormatInfo italian = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

        internal static JObject Data()
        {
            // data.json sits next to the server assembly, so its folder comes from that assembly's
            // location.
            var dir = Path.GetDirectoryName(typeof(ShopServer.ShopServerApp).Assembly.Location);
            return JObject.Parse(File.ReadAllText(Path.Combine(dir, "data.json")));
        }

        static List<JToken> MarioTransactions(JObject data)
        {
            // Transactions are matched on TaxCode, not on the username.
            return data["Transactions"].Where(t => (string)t["TaxCode"] == MarioCode).ToList();
        }

        static JToken StoreOf(JObject data, JToken transaction)
        {
            // A transaction's SiglaZenbedex names its store's Initials; First throws if the seed
            // has no such store.
            return data["Stores"].First(s => (string)s["Initials"] == (string)transaction["SiglaZenbedex"]);
        }

        static string Text(string id)
        {
            // Finds a view by a path such as recyclerRefunds:0:txtRefundDate and reads its text;
            // the cast throws if the view is not a TextView.
            return ((Android.Widget.TextView)Device.Find(id)).Text;
        }

        /// <summary>
        /// The rows of a list by the text of one of their views, keyed by that text.
        /// </summary>
        static Dictionary<string, int> Rows(string listId, string keyId, int expected)
        {
            var rows = new Dictionary<string, int>();
            // Reads the key view of rows 0 to expected - 1; when a key repeats, the later row
            // wins.
            for (int i = 0; i < expected; i++)
                rows[Text(listId + ":" + i + ":" + keyId)] = i;
            return rows;
        }

        [Fact]
        public void RefundsListMariosRefundedTransactionsWithStoreAndPaidState()
        {
            App.Login("mario", "mario123");
            var screen = App.Run("row listMenu 3");
            var data = Data();
            // Refunds are the transactions whose Refunded is set, to true or false; a null value
            // marks an item still held.
            var expected = MarioTransactions(data).Where(t => t["Refunded"].Type != JTokenType.Null).ToList();

            Assert.Contains("recyclerRefunds RecyclerView " + expected.Count + " rows", screen);
            var rows = Rows("recyclerRefunds", "txtRefundDescription", expected.Count);
            foreach (var t in expected)
            {
                var row = "recyclerRefunds:" + rows[(string)t["Description"]] + ":";
                var store = StoreOf(data, t);
                // Formatted with the invariant culture so the separators stay slashes.
                Assert.Equal(((DateTime)t["Date"]).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), Text(row + "txtRefundDate"));
                Assert.Equal("€ " + ((decimal)t["Refund"]).ToString("N2", italian), Text(row + "txtRefundAmount"));
                // Refunded true shows as paid, and false as still to pay.
                Assert.Equal((bool)t["Refunded"] ? "Pagato" : "Da pagare", Text(row + "txtRefundState"));
                Assert.Equal((string)store["Description"] + " - " + (string)store["City"], Text(row + "txtRefundStore"));
            }
        }

        [Fact]
        public void PendingItemsListMariosHeldItems()
        {
            App.Login("mario", "mario123");
            var screen = App.Run("row listMenu 4");
            var data = Data();
            var expected = MarioTransactions(data).Where(t => t["Refunded"].Type == JTokenType.Null).ToList();

            Assert.Contains("recyclerPendingItems RecyclerView " + expected.Count + " rows", screen);
            var rows = Rows("recyclerPendingItems", "txtProductName", expected.Count);
            foreach (var t in expected)
            {
                var row = "recyclerPendingItems:" + rows[(string)t["Description"]] + ":";
                var store = StoreOf(data, t);
                Assert.Equal((string)store["Description"], Text(row + "txtProductStore"));
                Assert.Equal("Quantità: " + (int)t["Quantity"], Text(row + "txtProductQuantity"));
                Assert.Equal((string)store["Address"] + ", " + (string)store["City"], Text(row + "txtAddress"));
            }
        }

        [Fact]
        public void PollutionFiguresAreTheSumsOfMariosTransactionsWithTinyOnesKept()
        {
            App.Login("mario", "mario123");
            App.Run("row listMenu 6");
            var transactions = MarioTransactions(Data());
            // Each figure is summed as decimals, read through double, and formatted like the
            // screen, e.g. 0.5 and 1.25 give "1,75".
            Func<string, string> sum = key => transactions.Sum(t => (decimal)(double)t[key]).ToString("N2", italian);

            Assert.Equal(ConfigurationHelper.TitleEco, Text("txtTitleEco"));
            Assert.Equal("Cambiamento climatico: " + sum("climate_change"), Text("txtClimateChange"));
            Assert.Equal("Risorse: " + sum("resources"), Text("txtResources"));
            // Sums that two decimals would show as zero keep their significant digits.
            Assert.Equal("Salute umana: 0,00024", Text("txtHumanHealth"));
            Assert.Equal("Riduzione danneggiamento ecosistemi: 0,0000005", Text("txtEcosystemDamageReduction"));
            Assert.Equal("Acidificazione: " + sum("Acidification"), Text("txtAcidification"));
            Assert.Equal("Eutrofizzazione marina: " + sum("MarineEutrophication"), Text("txtMarineEutrophication"));
            Assert.Equal("Esaurimento risorse minerali e fossili: " + sum("MineralFossilResourceDepletion"), Text("txtMineralFossilResourceDepletion"));
            Assert.Equal("Particolato: " + sum("ParticulateMatter"), Text("txtParticulateMatter"));
            Assert.Equal(ConfigurationHelper.EndEco, Text("txtEndEco"));
        }

        [Fact]
        public void LuciaIsAskedForHerFiscalCodeThenSeesHerHeldItem()
        {
            App.Login("lucia", "lucia123");
            App.Run("row listMenu 3");
            // An account without a fiscal code is asked for one by a dialog on opening refunds.
            Assert.Single(Device.Dialogs);

            App.Run("tap btnSendCode");
            // An empty code is refused by toast, and the dialog stays open.
            Assert.Equal("Inserire il codice fiscale", Device.Toasts.Last());
            Assert.Single(Device.Dialogs);

            App.Run("type txtFiscalCode abc123");
            App.Run("tap btnSendCode");
            Assert.Equal("Codice fiscale non valido", Device.Toasts.Last());
            Assert.Single(Device.Dialogs);

            App.Run("type txtFiscalCode BNCLCU85M41F205Z");
            App.Run("tap btnSendCode");
            // A valid code closes the dialog and is stored with the user.
            Assert.Empty(Device.Dialogs);
            Assert.Equal("BNCLCU85M41F205Z", RealmUserModel.GetUser().FiscalCode);
            var screen = App.Run("row listMenu 4");
            Assert.Contains("txtProductName TextView \"Specchio antico\" / txtProductStore TextView \"Napoli Vomero\"", screen);
        }

        [Fact]
        public void StoresAreNotListedTwiceAfterTheRefundsLookedThemUp()
        {
            App.Login("mario", "mario123");
            App.Run("row listMenu 1");
            App.Run("row listMenu 3");
            var screen = App.Run("row listMenu 1");
            // Opening refunds looks the stores up, so the store list opened again must still show
            // one row per seed store.
            Assert.Contains("listStores ListView " + Data()["Stores"].Count() + " rows", screen);
        }

        [Fact]
        public void RefundNotificationOpensTheRefundsScreen()
        {
            App.Login("mario", "mario123");
            // A refund push while signed in opens the refunds list.
            var screen = App.Run("push {\"Type\":\"Refund\"}");
            Assert.Contains("recyclerRefunds RecyclerView", screen);
        }
    }
}
