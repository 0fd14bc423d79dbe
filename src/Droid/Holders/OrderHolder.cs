/*
 * Caches the controls of an order row: the items container, the two delivery checkboxes, two info
 * icons, the info and booking texts, and the row itself. Clicks on five of these controls go to
 * one shared listener.
 */
using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using static Android.Support.V7.Widget.RecyclerView;

namespace Zenbedex.Droid.Holders
{
    class OrderHolder : ViewHolder
    {
        public LinearLayout llItems;

        public CheckBox chkRitiro;

        public CheckBox chkSpedizione;

        public TextView txtInfo;

        public TextView txtPrenotazione;

        public ImageView imgInfoRitiro;

        public ImageView imgInfoSpedizione;

        public View view;

        public OrderHolder(View itemView, Action<int, View> listener) : base(itemView)
        {
            // Locate and cache view references
            this.llItems = itemView.FindViewById<LinearLayout>(Resource.Id.llItems);
            this.chkRitiro = itemView.FindViewById<CheckBox>(Resource.Id.chkRitiro);
            this.chkSpedizione = itemView.FindViewById<CheckBox>(Resource.Id.chkSpedizione);
            this.txtInfo = itemView.FindViewById<TextView>(Resource.Id.txtInfo);
            this.txtPrenotazione = itemView.FindViewById<TextView>(Resource.Id.txtPrenotazione);
            this.imgInfoRitiro = itemView.FindViewById<ImageView>(Resource.Id.imgInfoRitiro);
            this.imgInfoSpedizione = itemView.FindViewById<ImageView>(Resource.Id.imgInfoSpedizione);
            this.view = itemView;

            // Each handler passes its own control as the view, so the shared listener can tell
            // which one was clicked. The position is read at click time, so recycled holders
            // report their current row.
            this.chkRitiro.Click += (sender, e) => listener(base.Position, this.chkRitiro);
            this.chkSpedizione.Click += (sender, e) => listener(base.Position, this.chkSpedizione);
            this.imgInfoRitiro.Click += (sender, e) => listener(base.Position, this.imgInfoRitiro);
            this.imgInfoSpedizione.Click += (sender, e) => listener(base.Position, this.imgInfoSpedizione);
            this.txtPrenotazione.Click += (sender, e) => listener(base.Position, this.txtPrenotazione);
        }
    }
}
