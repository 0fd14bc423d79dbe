/*
 * Binds refund transactions to rows that show the description, date, amount, payment state and
 * store. Dates use a fixed format with the invariant culture, and amounts use Italian separators,
 * so the text does not change with the device's culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Zenbedex.Droid.Holders;

namespace Zenbedex.Droid.Adapters
{
	/// <summary>
	/// Rows of the refunds screen: one refunded (or to be refunded) transaction each, with the
	/// store found by its initials.
	/// </summary>
	public class RefundsAdapter : RecyclerView.Adapter
	{
		// Italian amounts: decimal comma, whatever the device's culture.
		static readonly NumberFormatInfo italian = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

		List<Transaction> transactions;

		Dictionary<string, Store> stores;

		public RefundsAdapter(List<Transaction> transactions, Dictionary<string, Store> stores)
		{
			this.transactions = transactions;
			this.stores = stores;
		}

		public override int ItemCount
		{
			get { return transactions.Count; }
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_refund, parent, false);
			return new RefundHolder(view);
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var vh = holder as RefundHolder;
			var transaction = transactions[position];
			vh.txtRefundDescription.Text = transaction.Description;
			// Invariant culture keeps the slashes and digits the same on every device.
			vh.txtRefundDate.Text = transaction.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
			// "N2" uses both separators and two decimals: 1234.5 becomes "€ 1.234,50".
			vh.txtRefundAmount.Text = "€ " + transaction.Refund.ToString("N2", italian);
			// Any value other than true, null included if the property allows it, shows as not yet
			// paid.
			vh.txtRefundState.Text = transaction.Refunded == true ? "Pagato" : "Da pagare";
			Store store;
			// Same lookup as the pending list; an unknown store falls back to the raw initials
			// with no city.
			if (transaction.SiglaZenbedex != null && stores.TryGetValue(transaction.SiglaZenbedex, out store) && store != null)
				vh.txtRefundStore.Text = store.Description + " - " + store.City;
			else
				vh.txtRefundStore.Text = transaction.SiglaZenbedex;
		}
	}
}
