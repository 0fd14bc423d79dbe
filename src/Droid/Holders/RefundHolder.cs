/*
 * Holds the five text views of one refund row, looked up once in the constructor so that binding a
 * recycled row does not search the view tree again.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Zenbedex.Droid.Holders
{
	/// <summary>
	/// Row view for the refunds list: description, date, refund, paid state and store.
	/// </summary>
	class RefundHolder : RecyclerView.ViewHolder
	{
		public TextView txtRefundDescription;

		public TextView txtRefundDate;

		public TextView txtRefundAmount;

		public TextView txtRefundState;

		public TextView txtRefundStore;

		/// <summary>
		/// Each lookup expects the row layout to define that id; if it is missing, FindViewById
		/// leaves the field null.
		/// </summary>
		public RefundHolder(View itemView) : base(itemView)
		{
			txtRefundDescription = itemView.FindViewById<TextView>(Resource.Id.txtRefundDescription);
			txtRefundDate = itemView.FindViewById<TextView>(Resource.Id.txtRefundDate);
			txtRefundAmount = itemView.FindViewById<TextView>(Resource.Id.txtRefundAmount);
			txtRefundState = itemView.FindViewById<TextView>(Resource.Id.txtRefundState);
			txtRefundStore = itemView.FindViewById<TextView>(Resource.Id.txtRefundStore);
		}
	}
}
