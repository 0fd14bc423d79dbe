using System;

namespace Zenbedex
{
    /// <summary>
    /// One item in the cart, as the server answers when it is added; items of the same store
    /// share the order code.
    /// </summary>
    public class OrderDetail
    {
        public string CodOrdine { get; set; }
        public int IdProdotto { get; set; }
        public string Title { get; set; }
        public double Price { get; set; }
        public string StoreName { get; set; }
        public bool RitirabilePressoZenbedex { get; set; }
        public bool SpedizioneInItalia { get; set; }
    }

    /// <summary>
    /// A booked order, as the server answers.
    /// </summary>
    public class Order
    {
        public string CodOrdine { get; set; }
    }

    /// <summary>
    /// The booking request: pickup at the store or shipping.
    /// </summary>
    public class SendOrderInfo
    {
        public string CodOrdine { get; set; }
        public bool Ritiro { get; set; }
        public bool Spedizione { get; set; }
    }

    public class OrderModel
    {
        /// <summary>
        /// Adds the item to the cart on the server and, when accepted, to the app's ShoppingCart,
        /// unless the cart already holds that product.
        /// </summary>
        public static bool initOrder(Item item, Action<string> showError)
        {
            Relogin(showError);

            try
            {
                var res = ConnectionModel.Instance.Post<Item, OrderDetail>(item, ConfigurationHelper.AddCartUrl, showError).Result;

                if (res == null)
                    showError("Errore di connessione");
                else
                {
                    if (res.Ok)
                    {
                        if (!ZenbedexAppCenter.Instance.ShoppingCart.Exists(d => d.IdProdotto == res.Data.IdProdotto))
                            ZenbedexAppCenter.Instance.ShoppingCart.Add(res.Data);
                        return true;
                    }
                    else
                        showError(res.ErrorMessage);
                }
            }
            catch (AggregateException e)
            {
                e.GetBaseException();
                showError("Errore di connessione");
            }

            return false;
        }

        /// <summary>
        /// Books the order with that code; on success it is kept in LastOrder and its items leave
        /// the ShoppingCart.
        /// </summary>
        public static Order SendOrder(string codOrdine, bool ritiro, bool spedizione, Action<string> showError)
        {
            Relogin(showError);

            var info = new SendOrderInfo { CodOrdine = codOrdine, Ritiro = ritiro, Spedizione = spedizione };

            try
            {
                var res = ConnectionModel.Instance.Post<SendOrderInfo, Order>(info, ConfigurationHelper.SendOrderUrl, showError).Result;

                if (res == null)
                    showError("Errore di connessione");
                else
                {
                    if (res.Ok)
                    {
                        ZenbedexAppCenter.Instance.LastOrder = res.Data;
                        ZenbedexAppCenter.Instance.ShoppingCart.RemoveAll(d => d.CodOrdine == codOrdine);
                        return res.Data;
                    }
                    else
                        showError(res.ErrorMessage);
                }
            }
            catch (AggregateException e)
            {
                e.GetBaseException();
                showError("Errore di connessione");
            }

            return null;
        }

        /// <summary>
        /// Logs in again with the stored credentials, as the other models do, so the call runs on
        /// a live session.
        /// </summary>
        static void Relogin(Action<string> showError)
        {
            if (ZenbedexAppCenter.Instance.UserLogged != null)
            {
                UserModel.Login(new LoginInfo
                {
                    Password = ZenbedexAppCenter.Instance.UserLogged.Password,
                    Username = ZenbedexAppCenter.Instance.UserLogged.UserName
                },
                    showError);
            }
        }
    }
}
