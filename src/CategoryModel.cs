/*
 * Returns the category list. On the first request it refreshes the local Realm store from the
 * server, and every request then returns detached copies of the stored rows. GetAll calls
 * GetAllFromWeb only while the retrieval timestamp is unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zenbedex
{
    public class CategoryModel
    {
        public static async Task<List<Category>> GetAll(Action<string> showError)
        {
            // Only a successful download sets this timestamp and nothing here clears it, so once
            // it is set every later call reads the local store alone.
            if (ZenbedexAppCenter.Instance.CategoriesRetrived == null)
            {
                await GetAllFromWeb(showError);
            }
            List<Category> list = DBContext.GetDBFromCore().All<Category>().ToList();
            List<Category> NewList = new List<Category>();
            foreach (Category c in list)
            {
                // Cloning builds new Category objects outside the Realm, so callers get plain
                // copies instead of the stored rows.
                NewList.Add((Category)c.Clone());
            }
            return NewList;
        }

        private static async Task<List<Category>> GetAllFromWeb(Action<string> showError)
        {
            var categories = await ConnectionModel.Instance.Get<List<Category>>(ConfigurationHelper.CategoryURL, showError, 0);
            if (categories != null && categories.Ok)
            {
                var realm = DBContext.GetDBFromCore();
                using (var t = realm.BeginWrite())
                {
                    realm.RemoveAll<Category>();
                    t.Commit();
                }

                foreach (var c in categories.Data)
                {
                    using (var t = realm.BeginWrite())
                    {
                        realm.Add(c, false);
                        t.Commit();
                    }
                }

                ZenbedexAppCenter.Instance.CategoriesRetrived = DateTime.Now;
                return categories.Data;
            }
            else
            {
                // If the download fails, GetAll ignores the null result and still reads whatever
                // rows the store already holds.
                if (categories != null)
                    showError.Invoke(categories.ErrorMessage);
                return null;
            }
        }
    }
}
