// Stand-in for the shop server's controllers and avatar handlers: every route the app's models request, answering ResponseModel<T> JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace ShopServer
{
    /// <summary>The app's ResponseModel&lt;T&gt;.</summary>
    public class Envelope
    {
        public bool Ok { get; set; }
        public string ErrorMessage { get; set; }
        public int Code { get; set; }
        public object Data { get; set; }
    }

    public static class Endpoints
    {
        const string SessionCookie = "ZenbedexSession";
        const string SessionExpired = "Sessione scaduta, effettuare il login";

        public static void Map(WebApplication app, ShopState state)
        {
            MapAccount(app, state);
            MapCatalog(app, state);
            MapCustomer(app, state);
        }

        // ---- account ----

        static void MapAccount(WebApplication app, ShopState state)
        {
            app.MapPost("api/Account/Login", async (HttpContext ctx) =>
            {
                var body = await ReadBody(ctx.Request);
                lock (state.Sync)
                {
                    var user = state.FindUser(Text(body, "Username"));
                    if (user == null || user.Password != Text(body, "Password"))
                        return Refuse("Nome utente o password errati");
                    OpenSession(ctx, state, user);
                    return Reply(state.UserJson(user));
                }
            });

            app.MapPost("api/AccountHelper/FacebookLogin", async (HttpContext ctx) =>
            {
                var body = await ReadBody(ctx.Request);
                string token = Text(body, "Token");
                lock (state.Sync)
                {
                    var user = string.IsNullOrEmpty(token) ? null : state.Data.Users.FirstOrDefault(u => u.FacebookToken == token);
                    if (user == null)
                        return Refuse("Nessun utente associato a questo account Facebook");
                    OpenSession(ctx, state, user);
                    return Reply(state.UserJson(user));
                }
            });

            app.MapGet("api/AccountHelper/facebook", () => Reply(true));

            app.MapGet("api/AccountHelper/Logout", (HttpContext ctx) =>
            {
                lock (state.Sync)
                {
                    string token;
                    if (ctx.Request.Cookies.TryGetValue(SessionCookie, out token))
                        state.Sessions.Remove(token);
                    ctx.Response.Cookies.Delete(SessionCookie, new CookieOptions { Path = "/" });
                    return Reply(0);
                }
            });

            app.MapPost("api/AccountHelper/SignUp", async (HttpContext ctx) =>
            {
                var profile = ReadProfile(await ReadBody(ctx.Request));
                lock (state.Sync)
                {
                    if (profile == null || string.IsNullOrWhiteSpace(profile.UserName) || string.IsNullOrEmpty(profile.Password))
                        return Refuse("Nome utente e password sono obbligatori");
                    if (state.FindUser(profile.UserName.Trim()) != null)
                        return Refuse("Nome utente già registrato, scegline un altro");
                    string email = !string.IsNullOrWhiteSpace(profile.Email) ? profile.Email.Trim()
                        : profile.UserName.Contains("@") ? profile.UserName.Trim() : null;
                    if (email != null && state.Data.Users.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
                        return Refuse("Indirizzo e-mail già registrato");
                    var user = JsonSerializer.Deserialize<ShopUser>(JsonSerializer.Serialize(profile, ShopState.Json), ShopState.Json);
                    user.Id = state.Data.Users.Count == 0 ? 1 : state.Data.Users.Max(u => u.Id) + 1;
                    user.UserName = profile.UserName.Trim();
                    user.Email = email;
                    user.Photo = null;
                    user.FacebookId = null;
                    user.FacebookToken = null;
                    user.RegistrationDate = DateTime.Now;
                    user.LastAccess = user.RegistrationDate;
                    state.Data.Users.Add(user);
                    return Reply(state.UserJson(user));
                }
            });

            app.MapPost("api/accountHelper/ForgotPassword", async (HttpContext ctx) =>
            {
                string email = Text(await ReadBody(ctx.Request), "Email");
                lock (state.Sync)
                {
                    var user = string.IsNullOrWhiteSpace(email) ? null
                        : state.Data.Users.FirstOrDefault(u => string.Equals(u.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (user == null)
                        return Refuse("Nessun utente registrato con questo indirizzo e-mail");
                    return Reply("Ti abbiamo inviato una e-mail all'indirizzo " + user.Email + " con le istruzioni per reimpostare la password");
                }
            });

            app.MapPut("api/Account", async (HttpContext ctx) =>
            {
                var profile = ReadProfile(await ReadBody(ctx.Request));
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    if (profile == null)
                        return Refuse("Dati del profilo non validi");
                    ApplyProfile(user, profile);
                    return Reply(state.UserJson(user));
                }
            });

            app.MapPut("api/AccountHelper/EditPassword", async (HttpContext ctx) =>
            {
                var body = await ReadBody(ctx.Request);
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    if (user.Password != Text(body, "OldPsw"))
                        return Refuse("La vecchia password non è corretta");
                    string newPassword = Text(body, "NewPsw");
                    if (string.IsNullOrEmpty(newPassword))
                        return Refuse("La nuova password non può essere vuota");
                    user.Password = newPassword;
                    return Reply(state.UserJson(user));
                }
            });

            app.MapPut("api/AccountHelper/SetTaxCode", async (HttpContext ctx) =>
            {
                string code = (Text(await ReadBody(ctx.Request), "TaxCode") ?? "").Trim().ToUpperInvariant();
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    if (!Regex.IsMatch(code, "^[A-Z0-9]{16}$"))
                        return Refuse("Codice fiscale non valido");
                    user.FiscalCode = code;
                    return Reply(true);
                }
            });

            app.MapPost("api/AccountHelper/AddDevice", async (HttpContext ctx) =>
            {
                string playerId = Text(await ReadBody(ctx.Request), "PlayerId");
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    List<string> devices;
                    if (!state.Devices.TryGetValue(user.Id, out devices))
                        state.Devices[user.Id] = devices = new List<string>();
                    if (!string.IsNullOrEmpty(playerId) && !devices.Contains(playerId))
                        devices.Add(playerId);
                    return Reply(state.UserJson(user));
                }
            });

            app.MapPost("api/AccountHelper/RemoveDevice", async (HttpContext ctx) =>
            {
                string playerId = Text(await ReadBody(ctx.Request), "PlayerId");
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    List<string> devices;
                    if (playerId != null && state.Devices.TryGetValue(user.Id, out devices))
                        devices.Remove(playerId);
                    return Reply(state.UserJson(user));
                }
            });

            app.MapPost("Handler/UploadAvatar.ashx", async (HttpContext ctx) =>
            {
                var upload = await ReadUpload(ctx.Request);
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    if (upload == null)
                        return Refuse("Nessuna immagine ricevuta");
                    state.Avatars[user.Id] = upload;
                    var req = ctx.Request;
                    user.Photo = req.Scheme + "://" + req.Host + req.PathBase + "/Handler/GetAvatar.ashx?username=" + Uri.EscapeDataString(user.UserName);
                    return Reply(user.Photo);
                }
            });

            app.MapGet("Handler/GetAvatar.ashx", (HttpContext ctx) =>
            {
                lock (state.Sync)
                {
                    var user = state.FindUser(ctx.Request.Query["username"].ToString());
                    Tuple<byte[], string> avatar;
                    if (user == null || !state.Avatars.TryGetValue(user.Id, out avatar))
                        return Results.NotFound();
                    return Results.Bytes(avatar.Item1, avatar.Item2);
                }
            });
        }

        // ---- catalog: categories, regions, items, stores, news, promo event ----

        static void MapCatalog(WebApplication app, ShopState state)
        {
            app.MapGet("api/category", () =>
            {
                lock (state.Sync)
                    return Reply(state.Data.Categories.OrderBy(c => c.Id).ToList());
            });

            app.MapGet("api/configuration", () =>
            {
                lock (state.Sync)
                    return Reply(state.Data.Regions);
            });

            app.MapGet("api/item", (HttpContext ctx) =>
            {
                var q = ctx.Request;
                int page = Math.Max(0, QInt(q, "page") ?? 0);
                int offset = QInt(q, "offset") ?? 10;
                if (offset <= 0)
                    offset = 10;
                int? idStore = QInt(q, "IDZenbedex");
                int? idCategory = QInt(q, "IDCategory");
                string text = (Q(q, "description") ?? "").Trim();
                string province = (Q(q, "province") ?? "").Trim();
                string region = (Q(q, "region") ?? "").Trim();
                int sort = QInt(q, "sort") ?? 0;
                double? lat = QDouble(q, "latitude");
                double? lon = QDouble(q, "longitude");
                double? maxDistance = QDouble(q, "maxdistance");
                bool hasPosition = lat.HasValue && lon.HasValue && Math.Abs(lat.Value) <= 90 && Math.Abs(lon.Value) <= 180;

                lock (state.Sync)
                {
                    var rows = new List<Tuple<Item, Store, double>>();
                    foreach (var item in state.Data.Items.Where(i => i.Enabled != 0))
                    {
                        var store = state.StoreById(item.IdZenbedex);
                        if (store == null)
                            continue;
                        if (idStore.HasValue && idStore.Value > 0 && item.IdZenbedex != idStore.Value)
                            continue;
                        if (idCategory.HasValue && idCategory.Value > 0 && item.IdCategory != idCategory.Value)
                            continue;
                        if (text.Length > 0 && !Contains(item.Title, text) && !Contains(item.Description, text))
                            continue;
                        if (QBool(q, "showcase") && !item.ShowCase)
                            continue;
                        if (QBool(q, "promo") && !item.PromoEvent)
                            continue;
                        if (province.Length > 0 && !string.Equals(store.Country, province, StringComparison.OrdinalIgnoreCase))
                            continue;
                        if (region.Length > 0)
                        {
                            var r = state.RegionOfProvince(store.Country);
                            if (r == null || !(string.Equals(r.IdRegion, region, StringComparison.OrdinalIgnoreCase)
                                || string.Equals((r.Description ?? "").Trim(), region, StringComparison.OrdinalIgnoreCase)))
                                continue;
                        }
                        double distance = hasPosition ? DistanceTo(store, lat.Value, lon.Value) : 0;
                        if (hasPosition && maxDistance.HasValue && maxDistance.Value > 0 && distance > maxDistance.Value)
                            continue;
                        rows.Add(Tuple.Create(item, store, distance));
                    }

                    IOrderedEnumerable<Tuple<Item, Store, double>> sorted;
                    switch (sort)
                    {
                        case 1: sorted = rows.OrderBy(r => r.Item1.InsertDate); break;
                        case 2: sorted = rows.OrderByDescending(r => r.Item1.InsertDate); break;
                        case 3: sorted = rows.OrderBy(r => r.Item1.Price); break;
                        case 4: sorted = rows.OrderByDescending(r => r.Item1.Price); break;
                        case 5: sorted = hasPosition ? rows.OrderBy(r => r.Item3) : rows.OrderBy(r => 0); break;
                        default: sorted = rows.OrderBy(r => 0); break;
                    }
                    var pageRows = sorted.ThenBy(r => r.Item1.IdProdotto)
                        .Skip(page * offset).Take(offset);
                    return Reply(pageRows.Select(r => state.ItemJson(r.Item1)).ToList());
                }
            });

            app.MapGet("api/store", () =>
            {
                lock (state.Sync)
                    return Reply(state.Data.Stores.Where(s => s.Disabled == 0).OrderBy(s => s.IdZenbedex)
                        .Select(s => state.StoreJson(s, false, null)).ToList());
            });

            app.MapGet("api/store/detail/{id:int}", (HttpContext ctx, int id) =>
            {
                lock (state.Sync)
                {
                    var store = state.StoreById(id);
                    if (store == null)
                        return Refuse("Negozio non trovato");
                    return Reply(state.StoreJson(store, true, SessionUser(ctx, state)));
                }
            });

            app.MapGet("api/store/detailInitial/{initials}", (HttpContext ctx, string initials) =>
            {
                lock (state.Sync)
                {
                    var store = state.Data.Stores.FirstOrDefault(s => s.Disabled == 0 && string.Equals(s.Initials, initials, StringComparison.OrdinalIgnoreCase));
                    if (store == null)
                        return Refuse("Negozio non trovato");
                    return Reply(state.StoreJson(store, true, SessionUser(ctx, state)));
                }
            });

            app.MapPost("api/store/{id:int}/vote", (HttpContext ctx, int id) =>
            {
                int vote = QInt(ctx.Request, "vote") ?? 0;
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    var store = state.StoreById(id);
                    if (store == null)
                        return Refuse("Negozio non trovato");
                    if (vote < 1 || vote > 5)
                        return Refuse("Il voto deve essere compreso tra 1 e 5");
                    var own = state.Data.StoreVotes.FirstOrDefault(v => v.IdZenbedex == id && v.UserId == user.Id);
                    if (own == null)
                        state.Data.StoreVotes.Add(new StoreVote { IdZenbedex = id, UserId = user.Id, Vote = vote });
                    else
                        own.Vote = vote;
                    return Reply(state.StoreJson(store, true, user));
                }
            });

            app.MapGet("api/news", (HttpContext ctx) =>
            {
                var q = ctx.Request;
                int page = Math.Max(0, QInt(q, "page") ?? 0);
                int offset = QInt(q, "offset") ?? 10;
                if (offset <= 0)
                    offset = 10;
                bool national = QBool(q, "national");
                int idStore = QInt(q, "idStore") ?? -1;
                lock (state.Sync)
                {
                    var list = state.Data.News
                        .Where(n => !national || n.National == 1)
                        .Where(n => idStore <= 0 || n.IdZenbedex == idStore)
                        .OrderByDescending(n => n.InsertDate).ThenByDescending(n => n.IdNews)
                        .Skip(page * offset).Take(offset)
                        .Select(n => state.NewsJson(n)).ToList();
                    return Reply(list);
                }
            });

            app.MapGet("api/news/{id:int}", (int id) =>
            {
                lock (state.Sync)
                {
                    var news = state.Data.News.FirstOrDefault(n => n.IdNews == id);
                    if (news == null)
                        return Refuse("Notizia non trovata");
                    return Reply(state.NewsJson(news));
                }
            });

            app.MapGet("api/PromoEvent", () =>
            {
                var now = DateTime.Now;
                lock (state.Sync)
                    return Reply(state.Data.PromoEvents.Where(p => p.StartDate <= now && now <= p.EndDate)
                        .OrderByDescending(p => p.StartDate).FirstOrDefault());
            });
        }

        // ---- the signed-in customer: cards, pollution, transactions, cart ----

        static void MapCustomer(WebApplication app, ShopState state)
        {
            app.MapGet("api/point/{card}", (HttpContext ctx, string card) => CardAnswer(ctx, state, card, false));
            app.MapGet("api/point/{card}/detailed", (HttpContext ctx, string card) => CardAnswer(ctx, state, card, true));

            app.MapGet("api/Point/IsValidCard/{fiscalCode}/{card}", (HttpContext ctx, string fiscalCode, string card) =>
            {
                int? type = QInt(ctx.Request, "type");
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    var found = state.Data.Cards.FirstOrDefault(c => c.CardId == card);
                    if (found == null || !type.HasValue || found.Type != type.Value
                        || !string.Equals(found.FiscalCode, fiscalCode, StringComparison.OrdinalIgnoreCase)
                        || (found.UserId.HasValue && found.UserId.Value != user.Id))
                        return Refuse("Carta non valida: controlla numero, tipo e codice fiscale");
                    foreach (var other in state.Data.Cards.Where(c => c.UserId == user.Id))
                        other.UserId = null;
                    found.UserId = user.Id;
                    return Reply(true);
                }
            });

            app.MapGet("api/pollution", (HttpContext ctx) =>
            {
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    var list = state.TransactionsOf(user);
                    return Reply(new
                    {
                        ClimateChange = list.Sum(t => t.ClimateChange),
                        Resources = list.Sum(t => t.Resources),
                        HumanHealth = list.Sum(t => t.HumanHealth),
                        EcosystemDamageReduction = list.Sum(t => t.EcosystemDamageReduction),
                        Acidification = list.Sum(t => t.Acidification),
                        MarineEutrophication = list.Sum(t => t.MarineEutrophication),
                        MineralFossilResourceDepletion = list.Sum(t => t.MineralFossilResourceDepletion),
                        ParticulateMatter = list.Sum(t => t.ParticulateMatter)
                    });
                }
            });

            app.MapGet("api/transaction", (HttpContext ctx) =>
            {
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    return Reply(state.TransactionsOf(user));
                }
            });

            app.MapPost("api/order/addcart", async (HttpContext ctx) =>
            {
                int? idItem = Int(await ReadBody(ctx.Request), "IdProdotto");
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    var item = state.Data.Items.FirstOrDefault(i => idItem.HasValue && i.IdProdotto == idItem.Value && i.Enabled != 0);
                    if (item == null)
                        return Refuse("Prodotto non trovato");
                    var store = state.StoreById(item.IdZenbedex);
                    if (store == null || store.Vendibile == 0)
                        return Refuse("Questo negozio non vende online");
                    var order = state.OpenOrder(user, store);
                    var detail = order.Items.FirstOrDefault(d => d.IdProdotto == item.IdProdotto);
                    if (detail == null)
                    {
                        detail = new OrderDetail
                        {
                            CodOrdine = order.CodOrdine,
                            IdProdotto = item.IdProdotto,
                            Title = item.Title,
                            Price = item.Price,
                            IdZenbedex = store.IdZenbedex,
                            StoreName = store.Description,
                            RitirabilePressoZenbedex = item.RitirabilePressoZenbedex,
                            SpedizioneInItalia = item.SpedizioneInItalia
                        };
                        order.Items.Add(detail);
                    }
                    return Reply(detail);
                }
            });

            app.MapPost("api/order/sendorder", async (HttpContext ctx) =>
            {
                var body = await ReadBody(ctx.Request);
                string code = Text(body, "CodOrdine");
                bool ritiro = Bool(body, "Ritiro");
                bool spedizione = Bool(body, "Spedizione");
                lock (state.Sync)
                {
                    var user = SessionUser(ctx, state);
                    if (user == null)
                        return Refuse(SessionExpired, 401);
                    var order = state.Orders.FirstOrDefault(o => o.CodOrdine == code && o.UserId == user.Id && !o.Booked);
                    if (order == null || order.Items.Count == 0)
                        return Refuse("Ordine non trovato o già prenotato");
                    if (!ritiro && !spedizione)
                        return Refuse("Scegli il ritiro in negozio o la spedizione");
                    if (ritiro && spedizione)
                        return Refuse("Scegli una sola modalità: ritiro in negozio o spedizione");
                    if (ritiro && order.Items.Any(d => !d.RitirabilePressoZenbedex))
                        return Refuse("Alcuni prodotti dell'ordine non si possono ritirare in negozio");
                    if (spedizione && order.Items.Any(d => !d.SpedizioneInItalia))
                        return Refuse("Alcuni prodotti dell'ordine non si possono spedire");
                    order.Ritiro = ritiro;
                    order.Spedizione = spedizione;
                    order.Total = Math.Round(order.Items.Sum(d => d.Price), 2);
                    order.Date = DateTime.Now;
                    order.Booked = true;
                    return Reply(order);
                }
            });
        }

        static IResult CardAnswer(HttpContext ctx, ShopState state, string number, bool detailed)
        {
            lock (state.Sync)
            {
                var user = SessionUser(ctx, state);
                if (user == null)
                    return Refuse(SessionExpired, 401);
                var card = state.Data.Cards.FirstOrDefault(c => c.CardId == number);
                if (card == null || card.UserId != user.Id)
                    return Refuse("Carta non trovata");
                return Reply(state.CardJson(card, detailed));
            }
        }

        // ---- helpers ----

        static IResult Reply(object data)
        {
            return Results.Json(new Envelope { Ok = true, Code = 0, Data = data }, ShopState.Json);
        }

        static IResult Refuse(string message, int code = 400)
        {
            return Results.Json(new Envelope { Ok = false, ErrorMessage = message, Code = code }, ShopState.Json);
        }

        static ShopUser SessionUser(HttpContext ctx, ShopState state)
        {
            string token;
            int id;
            if (!ctx.Request.Cookies.TryGetValue(SessionCookie, out token) || !state.Sessions.TryGetValue(token, out id))
                return null;
            return state.Data.Users.FirstOrDefault(u => u.Id == id);
        }

        static void OpenSession(HttpContext ctx, ShopState state, ShopUser user)
        {
            string old;
            if (ctx.Request.Cookies.TryGetValue(SessionCookie, out old))
                state.Sessions.Remove(old);
            string token = Guid.NewGuid().ToString("N");
            state.Sessions[token] = user.Id;
            ctx.Response.Cookies.Append(SessionCookie, token, new CookieOptions { HttpOnly = true, Path = "/" });
            user.LastAccess = DateTime.Now;
        }

        /// <summary>Profile fields a user may change (not the user name, password, photo, Facebook or card).</summary>
        static void ApplyProfile(ShopUser user, UserProfile p)
        {
            user.RagioneSocial = p.RagioneSocial;
            user.Name = p.Name;
            user.LastName = p.LastName;
            user.BirthDate = p.BirthDate;
            user.Gender = p.Gender;
            user.VatNumber = p.VatNumber;
            user.Address = p.Address;
            user.Town = p.Town;
            user.Zip = p.Zip;
            user.Nazione = p.Nazione;
            user.City = p.City;
            user.Phone = p.Phone;
            user.Mobile = p.Mobile;
            user.Fax = p.Fax;
            user.RagioneSocialeS = p.RagioneSocialeS;
            user.NomeS = p.NomeS;
            user.CognomeS = p.CognomeS;
            user.IndirizzoS = p.IndirizzoS;
            user.ComuneS = p.ComuneS;
            user.CittaS = p.CittaS;
            user.CapS = p.CapS;
            user.NazioneS = p.NazioneS;
            if (!string.IsNullOrWhiteSpace(p.Email))
                user.Email = p.Email.Trim();
            if (!string.IsNullOrWhiteSpace(p.FiscalCode))
                user.FiscalCode = p.FiscalCode.Trim().ToUpperInvariant();
        }

        static async Task<JsonObject> ReadBody(HttpRequest req)
        {
            try
            {
                var node = await JsonNode.ParseAsync(req.Body, new JsonNodeOptions { PropertyNameCaseInsensitive = true },
                    new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
                return node as JsonObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        static UserProfile ReadProfile(JsonObject body)
        {
            if (body == null)
                return null;
            try
            {
                return body.Deserialize<UserProfile>(ShopState.Json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string Text(JsonObject o, string name)
        {
            var value = o == null ? null : o[name] as JsonValue;
            if (value == null)
                return null;
            string s;
            return value.TryGetValue(out s) ? s : value.ToJsonString();
        }

        static int? Int(JsonObject o, string name)
        {
            var value = o == null ? null : o[name] as JsonValue;
            int n;
            if (value != null && value.TryGetValue(out n))
                return n;
            string s = Text(o, name);
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : (int?)null;
        }

        static bool Bool(JsonObject o, string name)
        {
            var value = o == null ? null : o[name] as JsonValue;
            bool b;
            if (value != null && value.TryGetValue(out b))
                return b;
            return string.Equals(Text(o, name), "true", StringComparison.OrdinalIgnoreCase);
        }

        static string Q(HttpRequest req, string name)
        {
            var values = req.Query[name];
            return values.Count == 0 ? null : values.ToString();
        }

        static int? QInt(HttpRequest req, string name)
        {
            int n;
            return int.TryParse(Q(req, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : (int?)null;
        }

        static double? QDouble(HttpRequest req, string name)
        {
            double d;
            return double.TryParse(Q(req, name), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : (double?)null;
        }

        static bool QBool(HttpRequest req, string name)
        {
            string s = Q(req, name);
            return string.Equals(s, "true", StringComparison.OrdinalIgnoreCase) || s == "1";
        }

        static bool Contains(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>Great-circle (haversine) distance in metres from a point to the store; far away when its coordinates don't parse.</summary>
        static double DistanceTo(Store store, double lat, double lon)
        {
            double storeLat, storeLon;
            if (!double.TryParse(store.Latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out storeLat)
                | !double.TryParse(store.Longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out storeLon))
                return double.MaxValue;
            const double EarthRadius = 6376500.0;
            double lat1 = lat * Math.PI / 180, lat2 = storeLat * Math.PI / 180;
            double dLat = lat2 - lat1, dLon = (storeLon - lon) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return EarthRadius * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>The first file part of a multipart body (the app sends one unnamed part), with its type.</summary>
        static async Task<Tuple<byte[], string>> ReadUpload(HttpRequest req)
        {
            MediaTypeHeaderValue type;
            if (!MediaTypeHeaderValue.TryParse(req.ContentType, out type))
                return null;
            string boundary = HeaderUtilities.RemoveQuotes(type.Boundary).Value;
            if (string.IsNullOrEmpty(boundary))
                return null;
            try
            {
                var reader = new MultipartReader(boundary, req.Body);
                MultipartSection section;
                while ((section = await reader.ReadNextSectionAsync()) != null)
                {
                    var bytes = new MemoryStream();
                    await section.Body.CopyToAsync(bytes);
                    if (bytes.Length == 0)
                        continue;
                    byte[] data = bytes.ToArray();
                    return Tuple.Create(data, section.ContentType ?? ImageType(data));
                }
            }
            catch (IOException)
            {
            }
            catch (InvalidDataException)
            {
            }
            return null;
        }

        static string ImageType(byte[] data)
        {
            if (data.Length > 2 && data[0] == 'B' && data[1] == 'M')
                return "image/bmp";
            if (data.Length > 3 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
                return "image/png";
            if (data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8)
                return "image/jpeg";
            return "application/octet-stream";
        }
    }
}
