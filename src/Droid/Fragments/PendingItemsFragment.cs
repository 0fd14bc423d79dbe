/*
 * Loads the user's transactions on a pool thread, keeps those whose Refunded is null, and looks up
 * each distinct SiglaZenbedex store once before it returns to the UI thread to bind a
 * PendingItemsAdapter. The empty-state text shows only when no transaction qualifies, and errors
 * from either model call reach the screen as a Snackbar through ShowError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Zenbedex.Droid.Adapters;

namespace Zenbedex.Droid.Fragments
{
	/// <summary>
	/// "Oggetti in carico": the user's transactions with no refund state yet, i.e. the items the
	/// shops still hold, with the shop's name and address.
	/// </summary>
	public class PendingItemsFragment : Android.App.Fragment
	{
		TextView txtNoPendingItems;

		RecyclerView recyclerPendingItems;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_pending_items, container, false);
			txtNoPendingItems = view.FindViewById<TextView>(Resource.Id.txtNoPendingItems);
			recyclerPendingItems = view.FindViewById<RecyclerView>(Resource.Id.recyclerPendingItems);
			recyclerPendingItems.SetLayoutManager(new LinearLayoutManager(Activity));

			// Activity is read here on the UI thread, and the work item uses this captured
			// reference to post its result back.
			var activity = Activity;
			ThreadPool.QueueUserWorkItem(o =>
			{
				var items = (TransactionModel.Get(ShowError) ?? new List<Transaction>()).Where(t => t.Refunded == null).ToList();
				// Stores are keyed by SiglaZenbedex. Three transactions from one store cost a
				// single StoreModel call, and transactions with a null key get no entry.
				var stores = new Dictionary<string, Store>();
				foreach (var t in items)
				{
					if (t.SiglaZenbedex != null && !stores.ContainsKey(t.SiglaZenbedex))
						stores[t.SiglaZenbedex] = StoreModel.GetStoreFromInitials(t.SiglaZenbedex, ShowError);
				}

				activity.RunOnUiThread(() =>
				{
					txtNoPendingItems.Visibility = items.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
					recyclerPendingItems.SetAdapter(new PendingItemsAdapter(items, stores));
				});
			});

			return view;
		}

		void ShowError(string message)
		{
			var activity = Activity;
			activity?.RunOnUiThread(() => Snackbar.Make(View, message, Snackbar.LengthLong).Show());
		}
	}
}
