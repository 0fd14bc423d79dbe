/*
 * Serves the region list from the local Realm, downloading it first when ZenbedexAppCenter has no
 * ConfigurationRetrived time yet. The download deletes every stored Region, adds the received
 * ones, then records the current time, so later calls in the same session read only the database.
 * Get always returns cloned copies sorted by Description, so callers never receive Realm-managed
 * objects. When the download fails, the timestamp stays unset and the next call tries again.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Realms;

namespace Zenbedex
{
    public static class RegionModel
    {
        public static List<Region> Get(Action<string> showError)
        {
            // Devo aggiornare il DB?
            if (!ZenbedexAppCenter.Instance.ConfigurationRetrived.HasValue)
                GetAllFromWeb(showError);

            IQueryable<Region> regions = DBContext.GetDBFromCore().All<Region>();

            // Le restituisco alfabeticamente (cosi quando torno indietro e aggiorno la lista la situazione non cambia)
            List<Region> regionsList = regions.OrderBy(x => x.Description).ToList();
            List<Region> ret = new List<Region>();

            foreach (var region in regionsList)
                ret.Add(region.Clone() as Region);

            return ret;
        }

        /// <summary>
        /// Returns the downloaded list, or null on a failed response or any exception, which the
        /// catch below discards silently.
        /// </summary>
        private static List<Region> GetAllFromWeb(Action<string> showError)
        {
            try
            {
                var response = ConnectionModel.Instance.Get<List<Region>>(ConfigurationHelper.ConfigurationURL, showError).Result;
                if (response != null)
                {
                    if (response.Ok)
                    {
                        Realm realm = DBContext.GetDBFromCore();

                        // Rimuovo vecchi
                        using (var transaction = realm.BeginWrite())
                        {
                            // Deletion is committed in its own transaction before any insert.
                            realm.RemoveAll<Region>();
                            transaction.Commit();
                        }

                        // Aggiungo nuovo+modificati
                        foreach (var region in response.Data)
                        {
                            using (var transaction = realm.BeginWrite())
                            {
                                // Each region, with its provinces, is added and committed in a
                                // separate transaction.
                                realm.Add(region, false);
                                transaction.Commit();
                            }
                        }

                        // Salvo la data in cui sono stati presi al core
                        ZenbedexAppCenter.Instance.ConfigurationRetrived = DateTime.Now;

                        return response.Data;
                    }
                    else
                    {
                        // A failed response is reported through the callback, if one was given,
                        // and the method returns null.
                        showError?.Invoke(response.ErrorMessage);
                    }
                }
            }
            catch (Exception) { }

            return null;
        }
    }
}
