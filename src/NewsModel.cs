/*
 * Three wrappers fetch news through ConnectionModel from URLs formatted from ConfigurationHelper
 * templates, blocking on each request. Each returns Data on an Ok response. On a not-Ok response
 * it shows the server's message and returns null. When no response arrives it returns null without
 * a message.
 */
using System;
using System.Collections.Generic;

namespace Zenbedex
{
    public static class NewsModel
    {
        public static News Get(int id, Action<string> showError)
        {
            string url = string.Format(ConfigurationHelper.NewsDetailsURL, id);

            var res = ConnectionModel.Instance.Get<News>(url, showError).Result;
            if (res != null)
            {
                if (res.Ok)
                {
                    return res.Data;
                }
                else
                {
                    showError(res.ErrorMessage);
                }
            }

            return null;
        }

        public static List<News> Get(int page,int offset, bool national, Action<string> showError,int idStore = -1)
        {
            // national is written as "true" or "false", and the default idStore of -1 is still
            // formatted into the URL.
            string url = string.Format(ConfigurationHelper.NewsURL, page,offset, national?"true":"false",idStore);

            var res = ConnectionModel.Instance.Get<List<News>>(url, showError).Result;
            if (res != null)
            {
                if (res.Ok)
                {
                    return res.Data;
                }
                else
                {
                    showError(res.ErrorMessage);
                }
            }
            
            return null;
        }

        /// <summary>
        /// Works like Get(int, Action&lt;string&gt;) but formats the id into NewsURLSingle instead
        /// of NewsDetailsURL.
        /// </summary>
        public static News GetSingle(int idNews, Action<string> showError)
        {
            string url = string.Format(ConfigurationHelper.NewsURLSingle, idNews);
            var res = ConnectionModel.Instance.Get<News>(url, showError).Result;
            // As in the other Get overloads, a null response returns null.
            if (res != null && res.Ok)
            {
                return res.Data;
            }
            else if (res != null)
                showError(res.ErrorMessage);
            return null;
        }
    }
}
