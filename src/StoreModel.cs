/*
 * Stores are served from a local database cache that is filled by server calls. Load reads the
 * cache unless a reload is forced, the cache is empty or StoreRetrived is unset. In those cases
 * the private Get replaces the whole cache from the server and sets StoreRetrived. GetStore and
 * GetStoreFromInitials read one cached row and fetch it when it is missing or lacks Details, then
 * insert it or fill in its Details. Callers mostly receive Clone results rather than database
 * rows, and Vote logs the signed-in user in again before posting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenbedex
{
    public static class StoreModel
    {
        public static Store Vote(int id, int vote, Action<string> showError)
        {
            // The re-login reuses the stored credentials and its outcome is not checked; the vote
            // is posted either way.
            if(ZenbedexAppCenter.Instance.UserLogged != null)
            {
                UserModel.Login(new LoginInfo()
                {
                    Password = ZenbedexAppCenter.Instance.UserLogged.Password,
                    Username = ZenbedexAppCenter.Instance.UserLogged.UserName
                },
                    showError);
            }

            var response = ConnectionModel.Instance.PostWithoutData<Store>(string.Format(ConfigurationHelper.StoreVoteURL, id,vote), showError).Result;

            // A null response and a not-Ok one both show the same fixed message, not the server's.
            if (response != null && response.Ok)
            {
                return response.Data;
            }
            else
            {
                showError("Errore comunicazione");
                return null;
            }
        }

        public static List<Store> Load(bool forceReload, Action<string> showError, double? latitude = null, double? longitude = null)
        {
            var stores = new List<Store>();
            var realm = DBContext.GetDBFromCore();
            if (!forceReload)
            {
                stores = realm.All<Store>().ToList();
            }
            // An unset StoreRetrived forces a server fetch even when the cache holds rows; Get
            // sets it after a successful download.
            if (forceReload || (stores == null || stores.Count == 0) || !ZenbedexAppCenter.Instance.StoreRetrived.HasValue)
            {
                stores = Get(showError, latitude, longitude);
            }

            var storesClone = new List<Store>();
            if (stores != null)
            {
                try
                {
                    // If a Clone throws, its message goes to the console, and only the stores
                    // cloned before it are returned.
                    foreach (var store in stores)
                    {
                        storesClone.Add(store.Clone() as Store);
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            }
            else
            {
                // stores is null here, so a failed Get yields null.
                storesClone = stores;
            }
            stores = storesClone;

            if (latitude != null && longitude != null && stores != null)
            {
                // Sorts ascending by CalculateDistanceFrom, nearest first. List.Sort is not
                // stable, so stores at equal distances may come back in any order.
                stores.Sort((y, z) => y.CalculateDistanceFrom(latitude, longitude).CompareTo(z.CalculateDistanceFrom(latitude, longitude)));
            }
            return stores;
        }

        public static Store GetStore(int idStore, Action<string> showError)
        {
            var realm = DBContext.GetDBFromCore();
            var store = realm.All<Store>().FirstOrDefault(p => p.IdZenbedex == idStore);
            // A cached row without Details counts as a miss and triggers a fetch.
            if (store == null || store.Details == null)
            {
                var response = ConnectionModel.Instance.Get<Store>(string.Format(ConfigurationHelper.StoreDetailURL, idStore), showError).Result;
                // When the fetch fails, store keeps the cached row or null; showError may be null
                // on this path.
                if (response != null && response.Ok)
                {
                    // s, a Clone of the response, is the object that is added or whose Details are
                    // copied, and it is what gets returned.
                    var s = response.Data.Clone() as Store;
                    if (store == null)
                    {
                        using (var trans = realm.BeginWrite())
                        {
                            realm.Add(s);
                            trans.Commit();
                        }
                    }
                    else
                    {
                        using (var trans = realm.BeginWrite())
                        {
                            // Only Details is replaced on the cached row; its other fields keep
                            // their cached values.
                            store.Details = s.Details;
                            trans.Commit();
                        }
                    }

                    store = s;
                }
                else
                    showError?.Invoke("Errore comunicazione");
            }
            else
            {
                // A complete cache hit returns a Clone of the row.
                store = store.Clone() as Store;
            }

            return store;
        }

        /// <summary>
        /// Same as GetStore but looks the store up by its initials; a row cached without Details
        /// gets the fetched Details, as in GetStore.
        /// </summary>
        public static Store GetStoreFromInitials(string Sigla, Action<string> showError)
        {
            var realm = DBContext.GetDBFromCore();
            var store = realm.All<Store>().FirstOrDefault(p => p.Initials == Sigla);
            if (store == null || store.Details == null)
            {
                // Unlike in GetStore, showError is invoked on failure without a null check.
                var response = ConnectionModel.Instance.Get<Store>(string.Format(ConfigurationHelper.StoreDetailInitialURL, Sigla), showError).Result;
                if (response != null && response.Ok)
                {
                    var s = response.Data;
                    using (var trans = realm.BeginWrite())
                    {
                        if (store == null)
                            realm.Add(s);
                        else
                            store.Details = s.Details;
                        trans.Commit();
                    }
                    // Cloned after the add because s may now be a managed Realm object.
                    store = s.Clone() as Store;
                }
                else
                    showError("Errore comunicazione");
            }
            else
            {
                store = store.Clone() as Store;
            }

            return store;
        }


        /// <summary>
        /// On an Ok response the whole cache is replaced. All Store rows are removed in one write
        /// transaction, then each downloaded store is added in its own transaction and a Clone of
        /// it is collected. StoreRetrived is set to the current time only on this path.
        /// </summary>
        private static List<Store> Get(Action<string> showError, double? latitude = null, double? longitude = null)
        {
            var realm = DBContext.GetDBFromCore();
            var response = ConnectionModel.Instance.Get<List<Store>>(ConfigurationHelper.StoresURL, showError).Result;
            if (response != null)
            {
                if (response.Ok)
                {
                    using (var trans = realm.BeginWrite())
                    {
                        realm.RemoveAll<Store>();
                        trans.Commit();
                    }
                    var storesClone = new List<Store>();
                    foreach (var s in response.Data)
                    {
                        using (var trans = realm.BeginWrite())
                        {
                            realm.Add(s);
                            trans.Commit();
                        }
                        storesClone.Add(s.Clone() as Store);
                    }
                    ZenbedexAppCenter.Instance.StoreRetrived = System.DateTime.Now;

                    return storesClone;
                }
                else
                {
                    // On a not-Ok response the cache is left untouched and null is returned.
                    showError(response.ErrorMessage);
                }
            }

            return null;
        }
    }
}
