// Stand-in for the shop server's database and live state: the seed data of data.json plus sessions, push devices, carts, orders and avatars, in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace ShopServer
{
    // A user's order at one store: the cart until booked.
    public class Order
    {
        public int User, Store;
        public bool Booked;
        public JsonObject Json;
    }

    public class ShopState
    {
        public const string Cookie = "ZenbedexSession";
        public readonly object Sync = new object();
        public readonly JsonNode Data;
        public readonly Dictionary<string, int> Sessions = new Dictionary<string, int>();
        public readonly Dictionary<int, (byte[], string)> Avatars = new Dictionary<int, (byte[], string)>();
        public readonly List<Order> Orders = new List<Order>();
        public readonly Dictionary<int, HashSet<string>> Devices = new Dictionary<int, HashSet<string>>();
        public int NextOrder = 1;

        public ShopState(string dataFile)
        {
            Data = JsonNode.Parse(File.ReadAllText(dataFile), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        }

        public JsonArray this[string list] => Data[list].AsArray();

        public static string S(JsonNode n, string key) => (string)n?[key];
        public static int I(JsonNode n, string key) => (int?)n?[key] ?? 0;
        public static bool B(JsonNode n, string key) => (bool?)n?[key] ?? false;
        public static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        public JsonNode User(string name) => this["Users"].FirstOrDefault(u => Eq(S(u, "UserName"), name));
        public JsonNode Store(int id) => this["Stores"].FirstOrDefault(s => I(s, "IdZenbedex") == id && I(s, "Disabled") == 0);
        public JsonNode Card(string number) => this["Cards"].FirstOrDefault(c => S(c, "CardId") == number);

        public JsonNode SessionUser(HttpContext ctx)
        {
            string token = ctx.Request.Cookies[Cookie];
            int id;
            return token != null && Sessions.TryGetValue(token, out id) ? this["Users"].FirstOrDefault(u => I(u, "Id") == id) : null;
        }

        string StoreName(string initials) => S(this["Stores"].FirstOrDefault(s => S(s, "Initials") == initials), "Description") ?? initials;

        public List<JsonNode> TransactionsOf(JsonNode user)
        {
            string code = S(user, "FiscalCode");
            return this["Transactions"].Where(t => !string.IsNullOrEmpty(code) && Eq(S(t, "TaxCode"), code))
                .OrderByDescending(t => (DateTime)t["Date"]).ToList();
        }

        public JsonNode UserJson(JsonNode user)
        {
            var node = user.DeepClone().AsObject();
            node.Remove("FacebookToken");
            int id = I(user, "Id");
            var card = this["Cards"].FirstOrDefault(c => (int?)c["UserId"] == id);
            node["Card"] = card == null ? null : new JsonObject { ["CardId"] = S(card, "CardId"), ["Type"] = I(card, "Type"), ["Id"] = I(card, "Id"), ["UserId"] = id };
            return node;
        }

        public JsonNode StoreJson(JsonNode store, bool details, JsonNode user)
        {
            var node = store.DeepClone();
            int id = I(store, "IdZenbedex");
            var votes = this["StoreVotes"].Where(v => I(v, "IdZenbedex") == id).ToList();
            node["CountNews"] = this["News"].Count(n => I(n, "IdZenbedex") == id);
            node["CountProducts"] = this["Items"].Count(i => I(i, "IdZenbedex") == id);
            node["StoreRate"] = votes.Count == 0 ? null : (float?)Math.Round(votes.Average(v => I(v, "Vote")), 2);
            if (!details)
            {
                node["Details"] = null;
                return node;
            }
            var rates = new JsonObject();
            for (int i = 1; i <= 5; i++)
                rates[i.ToString()] = votes.Count(v => I(v, "Vote") == i);
            var own = user == null ? null : votes.FirstOrDefault(v => I(v, "UserId") == I(user, "Id"));
            node["Details"]["RateDetail"] = new JsonObject { ["UserRate"] = I(own, "Vote"), ["Rates"] = rates };
            return node;
        }

        public JsonNode ItemJson(JsonNode item)
        {
            var node = item.DeepClone();
            var store = Store(I(item, "IdZenbedex"));
            node["Zenbedex"] = store == null ? null : StoreJson(store, false, null);
            node["ProductCategory"] = this["Categories"].FirstOrDefault(c => I(c, "Id") == I(item, "IdCategory"))?.DeepClone();
            return node;
        }

        public JsonNode NewsJson(JsonNode news)
        {
            var node = news.DeepClone();
            var store = I(news, "National") == 1 ? null : Store(I(news, "IdZenbedex"));
            node["Zenbedex"] = store == null ? null : StoreJson(store, false, null);
            return node;
        }

        public JsonNode CardJson(JsonNode card, bool detailed)
        {
            var moves = card["Movements"].AsArray();
            var perStore = new JsonObject();
            foreach (var g in moves.GroupBy(m => S(m, "Store")))
                perStore[StoreName(g.Key)] = g.Sum(m => I(m, "Punti"));
            var list = new JsonArray();
            if (detailed)
                foreach (var m in moves.OrderByDescending(m => (DateTime)m["Date"]))
                    list.Add(new JsonObject
                    {
                        ["card"] = S(card, "CardId"), ["data"] = m["Date"].DeepClone(), ["ora"] = S(m, "Ora"),
                        ["zenbedex"] = StoreName(S(m, "Store")), ["punti"] = I(m, "Punti").ToString(CultureInfo.InvariantCulture), ["tst"] = S(m, "Tst")
                    });
            return new JsonObject
            {
                ["card"] = S(card, "CardId"), ["punti"] = moves.Sum(m => I(m, "Punti")),
                ["puntiMercatini"] = perStore, ["buoni"] = new JsonArray(), ["movimenti"] = list
            };
        }

        public Order OpenOrder(int user, int store)
        {
            var order = Orders.FirstOrDefault(o => o.User == user && o.Store == store && !o.Booked);
            if (order == null)
            {
                order = new Order { User = user, Store = store, Json = new JsonObject { ["CodOrdine"] = "ORD-" + store + "-" + NextOrder++, ["Items"] = new JsonArray() } };
                Orders.Add(order);
            }
            return order;
        }
    }
}
