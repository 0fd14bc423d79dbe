/*
 * Builds the refunds list. OnCreateView first checks whether the logged-in user lacks a fiscal
 * code, and if so opens FiscalCodeDialog with LoadRefunds as its callback; otherwise it loads at
 * once. LoadRefunds fetches the transactions on a pool thread, keeps those with a non-null
 * Refunded, resolves each distinct store once, and binds a RefundsAdapter on the UI thread.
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
using Zenbedex.Droid.DialogFragments;

namespace Zenbedex.Droid.Fragments
{
	/// <summary>
	/// "I tuoi rimborsi": the user's transactions that have a refund state, paid or not. A user
	/// with no fiscal code is asked for one first, since the server finds transactions by it.
	/// </summary>
	public class RefundsFragment : Android.App.Fragment
	{
		TextView txtNoRefunds;

		RecyclerView recyclerRefunds;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_refunds, container, false);
			txtNoRefunds = view.FindViewById<TextView>(Resource.Id.txtNoRefunds);
			recyclerRefunds = view.FindViewById<RecyclerView>(Resource.Id.recyclerRefunds);
			recyclerRefunds.SetLayoutManager(new LinearLayoutManager(Activity));

			var user = ZenbedexAppCenter.Instance.UserLogged;
			// The flag is kept on the shared ZenbedexAppCenter instance rather than in the
			// fragment. A guest, whose user is null, never gets the request.
			ZenbedexAppCenter.Instance.ShowCodeRequest = user != null && string.IsNullOrEmpty(user.FiscalCode);
			if (ZenbedexAppCenter.Instance.ShowCodeRequest)
				new FiscalCodeDialog(Activity, LoadRefunds).Show();
			else
				LoadRefunds();

			return view;
		}

		void LoadRefunds()
		{
			var activity = Activity;
			ThreadPool.QueueUserWorkItem(o =>
			{
				// This is the complement of the pending items list: the same transactions, split
				// on whether Refunded is null.
				var refunds = (TransactionModel.Get(ShowError) ?? new List<Transaction>()).Where(t => t.Refunded != null).ToList();
				var stores = new Dictionary<string, Store>();
				foreach (var t in refunds)
				{
					// One StoreModel call per distinct non-null SiglaZenbedex, however many
					// refunds share it.
					if (t.SiglaZenbedex != null && !stores.ContainsKey(t.SiglaZenbedex))
						stores[t.SiglaZenbedex] = StoreModel.GetStoreFromInitials(t.SiglaZenbedex, ShowError);
				}

				activity.RunOnUiThread(() =>
				{
					txtNoRefunds.Visibility = refunds.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
					recyclerRefunds.SetAdapter(new RefundsAdapter(refunds, stores));
				});
			});
		}

		void ShowError(string message)
		{
			var activity = Activity;
			activity?.RunOnUiThread(() => Snackbar.Make(View, message, Snackbar.LengthLong).Show());
		}
	}
}
