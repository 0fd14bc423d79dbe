// Stand-in for the shop server's controllers and avatar handlers: the routes the app requests, answering ResponseModel<T> JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static ShopServer.ShopState;

namespace ShopServer
{
    public static class Endpoints
    {
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Map(WebApplication app, ShopState s)
        {
            // A route whose handler gets the request, its JSON body and the session's user (refused when signedIn and none),
            // and answers under the lock, so requests see each other's changes whole.
            Action<string, string, bool, Func<HttpContext, JsonNode, JsonNode, IResult>> on = (verb, route, signedIn, f) =>
                app.MapMethods(route, new[] { verb }, async (HttpContext c) =>
                {
                    var body = c.Request.HasJsonContentType() ? await JsonNode.ParseAsync(c.Request.Body) : null;
                    if (c.Request.HasFormContentType)
                        await c.Request.ReadFormAsync();
                    lock (s.Sync)
                    {
                        var user = s.SessionUser(c);
                        return signedIn && user == null ? Refuse("Sessione scaduta, effettuare il login", 401) : f(c, body, user);
                    }
                });

            // ---- account ----
            on("POST", "api/Account/Login", false, (c, b, u) =>
            {
                var user = s.User(S(b, "Username"));
                return user == null || S(user, "Password") != S(b, "Password") ? Refuse("Nome utente o password errati") : OpenSession(c, s, user);
            });
            on("POST", "api/AccountHelper/FacebookLogin", false, (c, b, u) =>
            {
                var user = s["Users"].FirstOrDefault(x => !string.IsNullOrEmpty(S(b, "Token")) && S(x, "FacebookToken") == S(b, "Token"));
                return user == null ? Refuse("Nessun utente associato a questo account Facebook") : OpenSession(c, s, user);
            });
            on("GET", "api/AccountHelper/Logout", false, (c, b, u) =>
            {
                string token = c.Request.Cookies[Cookie];
                if (token != null)
                    s.Sessions.Remove(token);
                c.Response.Cookies.Delete(Cookie, new CookieOptions { Path = "/" });
                return Reply(0);
            });
            on("POST", "api/AccountHelper/SignUp", false, (c, b, u) =>
            {
                string name = S(b, "UserName").Trim();
                string email = !string.IsNullOrWhiteSpace(S(b, "Email")) ? S(b, "Email").Trim() : name.Contains("@") ? name : null;
                if (s.User(name) != null)
                    return Refuse("Nome utente già registrato, scegline un altro");
                if (email != null && s["Users"].Any(x => Eq(S(x, "Email"), email)))
                    return Refuse("Indirizzo e-mail già registrato");
                var user = b.DeepClone().AsObject();
                user.Remove("Card");
                user["Id"] = s["Users"].Max(x => I(x, "Id")) + 1;
                user["UserName"] = name;
                user["Email"] = email;
                user["Photo"] = null;
                user["FacebookId"] = null;
                var now = DateTime.Now;
                user["RegistrationDate"] = now;
                user["LastAccess"] = now;
                s["Users"].Add(user);
                return Reply(s.UserJson(user));
            });
            on("POST", "api/accountHelper/ForgotPassword", false, (c, b, u) =>
            {
                var user = s["Users"].FirstOrDefault(x => Eq(S(x, "Email"), (S(b, "Email") ?? "").Trim()));
                return user == null ? Refuse("Nessun utente registrato con questo indirizzo e-mail")
                    : Reply("Ti abbiamo inviato una e-mail all'indirizzo " + S(user, "Email") + " con le istruzioni per reimpostare la password");
            });
            on("PUT", "api/Account", true, (c, b, u) =>
            {
                // The profile fields a user may change.
                foreach (var key in "RagioneSocial Name LastName BirthDate Gender VatNumber Address Town Zip Nazione City Phone Mobile Fax RagioneSocialeS NomeS CognomeS IndirizzoS ComuneS CittaS CapS NazioneS".Split(' '))
                    u[key] = b[key]?.DeepClone();
                if (!string.IsNullOrWhiteSpace(S(b, "FiscalCode")))
                    u["FiscalCode"] = S(b, "FiscalCode").Trim().ToUpperInvariant();
                return Reply(s.UserJson(u));
            });
            on("PUT", "api/AccountHelper/EditPassword", true, (c, b, u) =>
            {
                if (S(u, "Password") != S(b, "OldPsw"))
                    return Refuse("La vecchia password non è corretta");
                u["Password"] = S(b, "NewPsw");
                return Reply(s.UserJson(u));
            });
            on("PUT", "api/AccountHelper/SetTaxCode", true, (c, b, u) =>
            {
                string code = (S(b, "TaxCode") ?? "").Trim().ToUpperInvariant();
                if (!Regex.IsMatch(code, "^[A-Z0-9]{16}$"))
                    return Refuse("Codice fiscale non valido", data: false);
                u["FiscalCode"] = code;
                return Reply(true);
            });
            // Push devices: the session user's OneSignal player ids.
            foreach (bool add in new[] { true, false })
                on("POST", add ? "api/AccountHelper/AddDevice" : "api/AccountHelper/RemoveDevice", true, (c, b, u) =>
                {
                    if (!s.Devices.TryGetValue(I(u, "Id"), out HashSet<string> ids))
                        s.Devices[I(u, "Id")] = ids = new HashSet<string>();
                    if (add)
                        ids.Add(S(b, "PlayerId"));
                    else
                        ids.Remove(S(b, "PlayerId"));
                    return Reply(s.UserJson(u));
                });
            on("POST", "Handler/UploadAvatar.ashx", true, (c, b, u) =>
            {
                var file = c.Request.Form.Files[0];
                var bytes = new MemoryStream();
                file.OpenReadStream().CopyTo(bytes);
                byte[] data = bytes.ToArray();
                string type = file.ContentType;
                if (string.IsNullOrEmpty(type))
                    type = data[0] == 'B' ? "image/bmp" : data[0] == 0x89 ? "image/png" : data[0] == 0xFF ? "image/jpeg" : "application/octet-stream";
                s.Avatars[I(u, "Id")] = (data, type);
                var req = c.Request;
                u["Photo"] = req.Scheme + "://" + req.Host + req.PathBase + "/Handler/GetAvatar.ashx?username=" + Uri.EscapeDataString(S(u, "UserName"));
                return Reply(S(u, "Photo"));
            });
            on("GET", "Handler/GetAvatar.ashx", false, (c, b, u) =>
            {
                var user = s.User(c.Request.Query["username"]);
                (byte[], string) avatar;
                return user != null && s.Avatars.TryGetValue(I(user, "Id"), out avatar) ? Results.Bytes(avatar.Item1, avatar.Item2) : Results.NotFound();
            });

            // ---- catalog ----
            on("GET", "api/category", false, (c, b, u) => Reply(s["Categories"].OrderBy(x => I(x, "Id"))));
            on("GET", "api/configuration", false, (c, b, u) => Reply(s["Regions"]));
            on("GET", "api/item", false, (c, b, u) =>
            {
                int page = Math.Max(0, QInt(c, "page") ?? 0), size = QInt(c, "offset") ?? 10, sort = QInt(c, "sort") ?? 0;
                int store = QInt(c, "IDZenbedex") ?? 0, category = QInt(c, "IDCategory") ?? 0;
                string text = Q(c, "description").Trim(), province = Q(c, "province").Trim(), region = Q(c, "region").Trim();
                double? lat = QDouble(c, "latitude"), lon = QDouble(c, "longitude"), max = QDouble(c, "maxdistance");
                bool here = lat.HasValue && lon.HasValue && Math.Abs(lat.Value) <= 90 && Math.Abs(lon.Value) <= 180;
                if (size <= 0)
                    size = 10;
                var rows = new List<(JsonNode, double)>();
                foreach (var item in s["Items"])
                {
                    var st = s.Store(I(item, "IdZenbedex"));
                    if (I(item, "Enabled") == 0 || st == null || store > 0 && I(item, "IdZenbedex") != store || category > 0 && I(item, "IdCategory") != category
                        || text.Length > 0 && !Has(S(item, "Title"), text) && !Has(S(item, "Description"), text)
                        || QBool(c, "showcase") && !B(item, "ShowCase") || QBool(c, "promo") && !B(item, "PromoEvent")
                        || province.Length > 0 && !Eq(S(st, "Country"), province))
                        continue;
                    if (region.Length > 0)
                    {
                        var r = s["Regions"].FirstOrDefault(x => x["Provinces"].AsArray().Any(p => Eq(S(p, "Code"), S(st, "Country"))));
                        if (r == null || !Eq(S(r, "IdRegion"), region) && !Eq((S(r, "Description") ?? "").Trim(), region))
                            continue;
                    }
                    double distance = here ? Distance(st, lat.Value, lon.Value) : 0;
                    if (!here || !(max > 0) || distance <= max)
                        rows.Add((item, distance));
                }
                Func<JsonNode, double> price = i => (double)i["Price"], date = i => ((DateTime)i["InsertDate"]).Ticks;
                return Reply(rows.OrderBy(r => sort == 1 ? date(r.Item1) : sort == 2 ? -date(r.Item1) : sort == 3 ? price(r.Item1) : sort == 4 ? -price(r.Item1) : sort == 5 && here ? r.Item2 : 0)
                    .ThenBy(r => I(r.Item1, "IdProdotto")).Skip(page * size).Take(size).Select(r => s.ItemJson(r.Item1)));
            });
            on("GET", "api/store", false, (c, b, u) => Reply(s["Stores"].Where(x => I(x, "Disabled") == 0).OrderBy(x => I(x, "IdZenbedex")).Select(x => s.StoreJson(x, false, null))));
            on("GET", "api/store/detail/{id:int}", false, (c, b, u) => StoreDetail(s, s.Store(RouteInt(c, "id")), u));
            on("GET", "api/store/detailInitial/{initials}", false, (c, b, u) =>
                StoreDetail(s, s["Stores"].FirstOrDefault(x => I(x, "Disabled") == 0 && Eq(S(x, "Initials"), Route(c, "initials"))), u));
            on("POST", "api/store/{id:int}/vote", true, (c, b, u) =>
            {
                int id = RouteInt(c, "id"), vote = QInt(c, "vote") ?? 0;
                var store = s.Store(id);
                var own = s["StoreVotes"].FirstOrDefault(v => I(v, "IdZenbedex") == id && I(v, "UserId") == I(u, "Id"));
                if (own != null)
                    own["Vote"] = vote;
                else if (store != null)
                    s["StoreVotes"].Add(new JsonObject { ["IdZenbedex"] = id, ["UserId"] = I(u, "Id"), ["Vote"] = vote });
                return StoreDetail(s, store, u);
            });
            on("GET", "api/news", false, (c, b, u) =>
            {
                int page = Math.Max(0, QInt(c, "page") ?? 0), size = QInt(c, "offset") ?? 10, store = QInt(c, "idStore") ?? -1;
                bool national = QBool(c, "national");
                if (size <= 0)
                    size = 10;
                return Reply(s["News"].Where(n => (!national || I(n, "National") == 1) && (store <= 0 || I(n, "IdZenbedex") == store))
                    .OrderByDescending(n => (DateTime)n["InsertDate"]).ThenByDescending(n => I(n, "IdNews"))
                    .Skip(page * size).Take(size).Select(s.NewsJson));
            });
            on("GET", "api/news/{id:int}", false, (c, b, u) =>
            {
                var news = s["News"].FirstOrDefault(n => I(n, "IdNews") == RouteInt(c, "id"));
                return news == null ? Refuse("Notizia non trovata") : Reply(s.NewsJson(news));
            });
            on("GET", "api/PromoEvent", false, (c, b, u) => Reply(s["PromoEvents"].Where(p => (DateTime)p["StartDate"] <= DateTime.Now && DateTime.Now <= (DateTime)p["EndDate"])
                .OrderByDescending(p => (DateTime)p["StartDate"]).FirstOrDefault()));

            // ---- the signed-in customer ----
            foreach (bool detailed in new[] { false, true })
                on("GET", detailed ? "api/point/{card}/detailed" : "api/point/{card}", true, (c, b, u) =>
                {
                    var card = s.Card(Route(c, "card"));
                    return card == null || (int?)card["UserId"] != I(u, "Id") ? Refuse("Carta non trovata") : Reply(s.CardJson(card, detailed));
                });
            on("GET", "api/Point/IsValidCard/{fiscalCode}/{card}", true, (c, b, u) =>
            {
                int id = I(u, "Id");
                var card = s.Card(Route(c, "card"));
                int? owner = (int?)card?["UserId"];
                if (card == null || I(card, "Type") != QInt(c, "type") || !Eq(S(card, "FiscalCode"), Route(c, "fiscalCode")) || owner.HasValue && owner != id)
                    return Refuse("Carta non valida: controlla numero, tipo e codice fiscale", data: false);
                foreach (var other in s["Cards"].Where(x => (int?)x["UserId"] == id))
                    other["UserId"] = null;
                card["UserId"] = id;
                return Reply(true);
            });
            on("GET", "api/pollution", true, (c, b, u) =>
            {
                var list = s.TransactionsOf(u);
                var sums = new JsonObject();
                foreach (var pair in "ClimateChange:climate_change Resources:resources HumanHealth:human_health EcosystemDamageReduction:riduzione_danneggiamento_ecosistemi Acidification MarineEutrophication MineralFossilResourceDepletion ParticulateMatter".Split(' '))
                    sums[pair.Split(':')[0]] = list.Sum(t => (decimal)t[pair.Split(':').Last()]);
                return Reply(sums);
            });
            on("GET", "api/transaction", true, (c, b, u) => Reply(s.TransactionsOf(u)));
            on("POST", "api/order/addcart", true, (c, b, u) =>
            {
                int id = I(b, "IdProdotto");
                var item = s["Items"].FirstOrDefault(i => I(i, "IdProdotto") == id && I(i, "Enabled") != 0);
                if (item == null)
                    return Refuse("Prodotto non trovato");
                var store = s.Store(I(item, "IdZenbedex"));
                var order = s.OpenOrder(I(u, "Id"), I(store, "IdZenbedex"));
                var lines = order.Json["Items"].AsArray();
                var line = lines.FirstOrDefault(d => I(d, "IdProdotto") == id);
                if (line == null)
                    lines.Add(line = new JsonObject
                    {
                        ["CodOrdine"] = S(order.Json, "CodOrdine"), ["IdProdotto"] = id, ["Title"] = S(item, "Title"), ["Price"] = (double)item["Price"],
                        ["IdZenbedex"] = I(store, "IdZenbedex"), ["StoreName"] = S(store, "Description"),
                        ["RitirabilePressoZenbedex"] = B(item, "RitirabilePressoZenbedex"), ["SpedizioneInItalia"] = B(item, "SpedizioneInItalia")
                    });
                return Reply(line);
            });
            on("POST", "api/order/sendorder", true, (c, b, u) =>
            {
                bool pickUp = B(b, "Ritiro"), ship = B(b, "Spedizione");
                var order = s.Orders.FirstOrDefault(o => S(o.Json, "CodOrdine") == S(b, "CodOrdine") && o.User == I(u, "Id") && !o.Booked);
                var lines = order?.Json["Items"].AsArray();
                if (order == null || lines.Count == 0)
                    return Refuse("Ordine non trovato o già prenotato");
                if (pickUp && lines.Any(d => !B(d, "RitirabilePressoZenbedex")))
                    return Refuse("Alcuni prodotti dell'ordine non si possono ritirare in negozio");
                if (ship && lines.Any(d => !B(d, "SpedizioneInItalia")))
                    return Refuse("Alcuni prodotti dell'ordine non si possono spedire");
                order.Json["Total"] = Math.Round(lines.Sum(d => (double)d["Price"]), 2);
                order.Json["Ritiro"] = pickUp;
                order.Json["Spedizione"] = ship;
                order.Json["Date"] = DateTime.Now;
                order.Booked = true;
                return Reply(order.Json);
            });
        }

        // The app's ResponseModel<T>, written at once (under the lock).
        static IResult Answer(bool ok, string error, int code, object data) =>
            Results.Text(JsonSerializer.Serialize(new { Ok = ok, ErrorMessage = error, Code = code, Data = data }, Json), "application/json", Encoding.UTF8);
        static IResult Reply(object data) => Answer(true, null, 0, data);
        // data: what a refused call whose Data the app reads as a value (a bool) carries instead of null.
        static IResult Refuse(string message, int code = 400, object data = null) => Answer(false, message, code, data);

        static IResult OpenSession(HttpContext c, ShopState s, JsonNode user)
        {
            string old = c.Request.Cookies[Cookie], token = Guid.NewGuid().ToString("N");
            if (old != null)
                s.Sessions.Remove(old);
            s.Sessions[token] = I(user, "Id");
            c.Response.Cookies.Append(Cookie, token, new CookieOptions { HttpOnly = true, Path = "/" });
            user["LastAccess"] = DateTime.Now;
            return Reply(s.UserJson(user));
        }

        static IResult StoreDetail(ShopState s, JsonNode store, JsonNode user) => store == null ? Refuse("Negozio non trovato") : Reply(s.StoreJson(store, true, user));

        static string Route(HttpContext c, string name) => (string)c.Request.RouteValues[name];
        static int RouteInt(HttpContext c, string name) => int.Parse(Route(c, name), CultureInfo.InvariantCulture);
        static string Q(HttpContext c, string name) => c.Request.Query[name].ToString();
        static int? QInt(HttpContext c, string name) => int.TryParse(Q(c, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : null;
        static double? QDouble(HttpContext c, string name) => double.TryParse(Q(c, name), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : null;
        static bool QBool(HttpContext c, string name) => Eq(Q(c, name), "true") || Q(c, name) == "1";
        static bool Has(string text, string part) => text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

        // Haversine distance in metres; far away when the store's coordinates don't parse.
        static double Distance(JsonNode store, double lat, double lon)
        {
            double storeLat, storeLon;
            if (!double.TryParse(S(store, "Latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out storeLat)
                | !double.TryParse(S(store, "Longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out storeLon))
                return double.MaxValue;
            double lat1 = lat * Math.PI / 180, lat2 = storeLat * Math.PI / 180, dLat = lat2 - lat1, dLon = (storeLon - lon) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6376500.0 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
