using System;
using System.Collections.Generic;

namespace Zenbedex
{
    public static class TransactionModel
    {
        /// <summary>
        /// The signed-in user's transactions, which the server finds by the user's fiscal code;
        /// null after an error, which is shown.
        /// </summary>
        public static List<Transaction> Get(Action<string> showError)
        {
            // Se utente loggato ricarimento risorse
            if (ZenbedexAppCenter.Instance.UserLogged != null)
                UserModel.Login(new LoginInfo { Password = ZenbedexAppCenter.Instance.UserLogged.Password, Username = ZenbedexAppCenter.Instance.UserLogged.UserName }, showError);

            var response = ConnectionModel.Instance.Get<List<Transaction>>(ConfigurationHelper.TransactionUrl, showError).Result;
            if (response == null)
            {
                showError("Errore di connessione");
                return null;
            }
            if (response.Ok)
                return response.Data;

            showError(response.ErrorMessage);
            return null;
        }
    }
}
