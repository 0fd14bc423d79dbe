// Stand-in for the shop server's live state: the seed data plus sessions, carts, orders and avatars, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ShopServer
{
    public class ShopState
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        /// <summary>Every handler works under this lock, so requests see each other's changes whole.</summary>
        public readonly object Sync = new object();

        public ShopData Data;
        public readonly Dictionary<string, int> Sessions = new Dictionary<string, int>();
        public readonly Dictionary<int, List<string>> Devices = new Dictionary<int, List<string>>();
        public readonly Dictionary<int, Tuple<byte[], string>> Avatars = new Dictionary<int, Tuple<byte[], string>>();
        public readonly List<Order> Orders = new List<Order>();
        public int NextOrderNumber = 1;

        public static ShopState Load(string dataFile)
        {
            var state = new ShopState();
            state.Data = JsonSerializer.Deserialize<ShopData>(File.ReadAllText(dataFile), Json);
            return state;
        }

        public ShopUser FindUser(string userName)
        {
            if (string.IsNullOrEmpty(userName))
                return null;
            return Data.Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }

        public ShopCard CardOf(ShopUser user)
        {
            return Data.Cards.FirstOrDefault(c => c.UserId == user.Id);
        }

        public Store StoreById(int id)
        {
            return Data.Stores.FirstOrDefault(s => s.IdZenbedex == id && s.Disabled == 0);
        }

        /// <summary>The region whose provinces hold this province code, or null.</summary>
        public Region RegionOfProvince(string code)
        {
            return Data.Regions.FirstOrDefault(r => r.Provinces.Any(p => string.Equals(p.Code, code, StringComparison.OrdinalIgnoreCase)));
        }

        public List<Transaction> TransactionsOf(ShopUser user)
        {
            if (string.IsNullOrEmpty(user.FiscalCode))
                return new List<Transaction>();
            return Data.Transactions
                .Where(t => string.Equals(t.TaxCode, user.FiscalCode, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(t => t.Date)
                .ToList();
        }

        /// <summary>Mean of the store's votes (two decimals), null when nobody voted.</summary>
        public float? RateOf(Store store)
        {
            var votes = Data.StoreVotes.Where(v => v.IdZenbedex == store.IdZenbedex).ToList();
            if (votes.Count == 0)
                return null;
            return (float)Math.Round(votes.Average(v => v.Vote), 2);
        }

        /// <summary>The User JSON: the profile (with Password, as the app re-logs with it) and its Card or null.</summary>
        public JsonNode UserJson(ShopUser user)
        {
            var node = JsonSerializer.SerializeToNode(user, typeof(UserProfile), Json);
            var card = CardOf(user);
            node["Card"] = card == null ? null : new JsonObject
            {
                ["CardId"] = card.CardId,
                ["Type"] = card.Type,
                ["Id"] = card.Id,
                ["UserId"] = user.Id
            };
            return node;
        }

        /// <summary>
        /// A store with its counts and rate; Details (with RateDetail for that user) only when asked,
        /// so the app's cache fetches the detail when it needs it.
        /// </summary>
        public JsonNode StoreJson(Store store, bool details, ShopUser user)
        {
            var node = JsonSerializer.SerializeToNode(store, Json);
            node["CountNews"] = Data.News.Count(n => n.IdZenbedex == store.IdZenbedex);
            node["CountProducts"] = Data.Items.Count(i => i.IdZenbedex == store.IdZenbedex);
            node["StoreRate"] = RateOf(store);
            if (!details || store.Details == null)
            {
                node["Details"] = null;
                return node;
            }
            var votes = Data.StoreVotes.Where(v => v.IdZenbedex == store.IdZenbedex).ToList();
            var rates = new JsonObject();
            for (int i = 1; i <= 5; i++)
                rates[i.ToString()] = votes.Count(v => v.Vote == i);
            var own = user == null ? null : votes.FirstOrDefault(v => v.UserId == user.Id);
            node["Details"]["RateDetail"] = new JsonObject
            {
                ["UserRate"] = own == null ? 0 : own.Vote,
                ["Rates"] = rates
            };
            return node;
        }

        /// <summary>An item with its store ("Zenbedex"), its category ("ProductCategory") and images.</summary>
        public JsonNode ItemJson(Item item)
        {
            var node = JsonSerializer.SerializeToNode(item, Json);
            var store = StoreById(item.IdZenbedex);
            node["Zenbedex"] = store == null ? null : StoreJson(store, false, null);
            var category = Data.Categories.FirstOrDefault(c => c.Id == item.IdCategory);
            node["ProductCategory"] = category == null ? null : JsonSerializer.SerializeToNode(category, Json);
            return node;
        }

        /// <summary>A news; a store's own news carries that store as "Zenbedex".</summary>
        public JsonNode NewsJson(News news)
        {
            var node = JsonSerializer.SerializeToNode(news, Json);
            var store = news.National == 1 ? null : StoreById(news.IdZenbedex);
            node["Zenbedex"] = store == null ? null : StoreJson(store, false, null);
            return node;
        }

        /// <summary>
        /// A card as the app's Card reads it: total points, points per store (by store name), and the
        /// movements when detailed.
        /// </summary>
        public JsonNode CardJson(ShopCard card, bool detailed)
        {
            var perStore = new JsonObject();
            foreach (var group in card.Movements.GroupBy(m => m.Store))
            {
                var store = Data.Stores.FirstOrDefault(s => s.Initials == group.Key);
                perStore[store == null ? group.Key : store.Description] = group.Sum(m => m.Punti);
            }
            var movements = new JsonArray();
            if (detailed)
            {
                foreach (var m in card.Movements.OrderByDescending(m => m.Date))
                {
                    var store = Data.Stores.FirstOrDefault(s => s.Initials == m.Store);
                    movements.Add(new JsonObject
                    {
                        ["card"] = card.CardId,
                        ["data"] = m.Date,
                        ["ora"] = m.Ora,
                        ["zenbedex"] = store == null ? m.Store : store.Description,
                        ["punti"] = m.Punti.ToString(),
                        ["tst"] = m.Tst
                    });
                }
            }
            return new JsonObject
            {
                ["card"] = card.CardId,
                ["punti"] = card.Movements.Sum(m => m.Punti),
                ["puntiMercatini"] = perStore,
                ["buoni"] = new JsonArray(),
                ["movimenti"] = movements
            };
        }

        /// <summary>The open order (cart) of that user at that store, made when missing.</summary>
        public Order OpenOrder(ShopUser user, Store store)
        {
            var order = Orders.FirstOrDefault(o => o.UserId == user.Id && o.IdZenbedex == store.IdZenbedex && !o.Booked);
            if (order == null)
            {
                order = new Order
                {
                    CodOrdine = "ORD-" + store.IdZenbedex + "-" + NextOrderNumber++,
                    UserId = user.Id,
                    IdZenbedex = store.IdZenbedex
                };
                Orders.Add(order);
            }
            return order;
        }
    }
}
