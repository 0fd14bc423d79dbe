/*
 * Binds pending transactions to rows with the product's name and quantity and the shop holding it.
 * The shop is looked up in the stores map by the transaction's initials; when it is found, the row
 * shows its name and address.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;

namespace Zenbedex.Droid.Adapters
{
	/// <summary>
	/// Rows of the items held by the shops: transactions with no refund state, as
	/// PendingItemHolder rows.
	/// </summary>
	public class PendingItemsAdapter : RecyclerView.Adapter
	{
		List<Transaction> transactions;

		Dictionary<string, Store> stores;

		public PendingItemsAdapter(List<Transaction> transactions, Dictionary<string, Store> stores)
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
			var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_pending_item, parent, false);
			return new PendingItemHolder(view);
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var vh = holder as PendingItemHolder;
			var transaction = transactions[position];
			vh.txtProductName.Text = transaction.Description;
			vh.txtProductQuantity.Text = "Quantità: " + transaction.Quantity;
			Store store;
			// The null check comes first because Dictionary lookups throw on a null key; when the
			// initials are unknown or map to null, the row shows the raw initials and an empty
			// address.
			if (transaction.SiglaZenbedex != null && stores.TryGetValue(transaction.SiglaZenbedex, out store) && store != null)
			{
				vh.txtProductStore.Text = store.Description;
				vh.txtAddress.Text = store.Address + ", " + store.City;
			}
			else
			{
				vh.txtProductStore.Text = transaction.SiglaZenbedex;
				vh.txtAddress.Text = "";
			}
		}
	}
}
