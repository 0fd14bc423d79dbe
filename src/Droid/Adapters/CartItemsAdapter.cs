/*
 * Shows the shopping cart as one row per order code and lets the user book each order. Rows come
 * from the sorted map passed in, in key order. Each row lists the order's items and total, and
 * offers pickup or shipping only when every item allows it. The choice for each code is kept in
 * two dictionaries that outlive recycled rows. Booking sends the chosen mode on a pool thread,
 * then reports back on the UI thread and asks the activity to check the cart again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Zenbedex.Droid.Holders;

namespace Zenbedex.Droid.Adapters
{
    /// <summary>
    /// The cart by order code, one OrderHolder row each: its items, pickup or shipping (offered
    /// only when every item allows it, one at a time), the total and the booking.
    /// </summary>
    public class CartItemsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Copy of the map's keys taken once in the constructor; a row's position indexes this
        /// list, so codes added to the map later get no row.
        /// </summary>
        List<string> codes;
        SortedDictionary<string, List<OrderDetail>> orders;
        CartActivity activity;
        // The choice of each order code: pickup or shipping (neither when absent).
        Dictionary<string, bool> ritiro = new Dictionary<string, bool>();
        Dictionary<string, bool> spedizione = new Dictionary<string, bool>();

        public CartItemsAdapter(SortedDictionary<string, List<OrderDetail>> orders, CartActivity activity)
        {
            this.orders = orders;
            this.codes = orders.Keys.ToList();
            this.activity = activity;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_order, parent, false);
            OrderHolder holder = null;
            // The holder is declared before it is assigned so the click lambda can capture it;
            // each click then reaches the holder that received it.
            holder = new OrderHolder(itemView, (position, view) => OnClick(holder, position, view));
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as OrderHolder;
            var code = codes[position];
            var items = orders[code];
            string euro = Java.Util.Currency.GetInstance(Java.Util.Locale.Italy).GetSymbol(Java.Util.Locale.Italy);

            // Recycled holders still carry the previous order's views, so the list is emptied
            // before it is refilled.
            vh.llItems.RemoveAllViews();
            // The header reads the store from the first item, so each order's list needs at least
            // one item.
            vh.llItems.AddView(new TextView(activity) { Text = "Ordine " + code + " - " + items[0].StoreName });
            foreach (var item in items)
                vh.llItems.AddView(new TextView(activity) { Text = item.Title + " " + euro + String.Format("{0:F2}", item.Price) });

            // All returns true on an empty list; with items, a single item that disallows pickup
            // or shipping hides that option for the whole order.
            bool canPickUp = items.All(i => i.RitirabilePressoZenbedex);
            bool canShip = items.All(i => i.SpedizioneInItalia);
            vh.chkRitiro.Visibility = canPickUp ? ViewStates.Visible : ViewStates.Gone;
            vh.imgInfoRitiro.Visibility = vh.chkRitiro.Visibility;
            vh.chkSpedizione.Visibility = canShip ? ViewStates.Visible : ViewStates.Gone;
            vh.imgInfoSpedizione.Visibility = vh.chkSpedizione.Visibility;
            // Restored from the dictionaries on each bind, because a recycled row still shows the
            // last code's checks.
            vh.chkRitiro.Checked = ritiro.ContainsKey(code);
            vh.chkSpedizione.Checked = spedizione.ContainsKey(code);

            vh.txtInfo.Text = "Totale: " + euro + String.Format("{0:F2}", items.Sum(i => i.Price));
        }

        void OnClick(OrderHolder vh, int position, View view)
        {
            var code = codes[position];

            if (view == vh.chkRitiro || view == vh.chkSpedizione)
            {
                // Checking one unchecks the other; checking the checked one clears it.
                bool pickUp = view == vh.chkRitiro;
                // Example: shipping is chosen and pickup is tapped, so wasChecked is false, both
                // entries are removed and pickup is added; tapping pickup again gives wasChecked
                // true, and the code ends with no choice.
                bool wasChecked = pickUp ? ritiro.ContainsKey(code) : spedizione.ContainsKey(code);
                ritiro.Remove(code);
                spedizione.Remove(code);
                if (!wasChecked)
                    (pickUp ? ritiro : spedizione)[code] = true;
                // Overwrites whatever state the tap left on both boxes with the dictionaries'
                // state, so at most one box shows as checked.
                vh.chkRitiro.Checked = ritiro.ContainsKey(code);
                vh.chkSpedizione.Checked = spedizione.ContainsKey(code);
            }
            else if (view == vh.imgInfoRitiro)
            {
                ShowInfo("Ritiro", "L'ordine viene ritirato presso il negozio che vende gli oggetti, senza spese di spedizione.");
            }
            else if (view == vh.imgInfoSpedizione)
            {
                ShowInfo("Spedizione", "L'ordine viene spedito all'indirizzo del tuo profilo, in Italia; le spese di spedizione sono a tuo carico.");
            }
            else if (view == vh.txtPrenotazione)
            {
                // The toggle keeps at most one of these true for a code.
                bool pickUp = ritiro.ContainsKey(code);
                bool ship = spedizione.ContainsKey(code);
                if (!pickUp && !ship)
                {
                    Snackbar.Make(vh.view, "Selezionare ritiro o spedizione", Snackbar.LengthLong)
                        .SetAction("OK", v => { })
                        .Show();
                    return;
                }

                // The order is sent off the UI thread; the code and the two flags are captured
                // before the work is queued.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    var order = OrderModel.SendOrder(code, pickUp, ship, ShowError);
                    activity.RunOnUiThread(() =>
                    {
                        // A null order means the send failed, and the message was already shown
                        // through ShowError.
                        if (order == null)
                            return;
                        ShowInfo("Prenotazione", "Ordine " + order.CodOrdine + " prenotato.");
                        activity.CheckShoppingCart();
                    });
                });
            }
        }

        void ShowInfo(string title, string message)
        {
            new Android.Support.V7.App.AlertDialog.Builder(activity)
                .SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton("OK", (s, e) => { })
                .Show();
        }

        /// <summary>
        /// Called from the worker thread, so it posts the snackbar to the UI thread itself.
        /// </summary>
        void ShowError(string message)
        {
            activity.RunOnUiThread(() =>
            {
                Snackbar.Make(activity.Window.DecorView.RootView, message, Snackbar.LengthLong)
                    .SetAction("OK", v => { })
                    .Show();
            });
        }

        public override int ItemCount
        {
            get { return codes.Count; }
        }
    }
}
