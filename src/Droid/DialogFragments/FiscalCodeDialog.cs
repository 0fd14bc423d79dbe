/*
 * Dialog that asks for the user's fiscal code and sends it to the server. Show builds the dialog
 * around a layout whose button calls SendCode. SendCode rejects an empty code, then sends it on a
 * pool thread. On success it updates the logged-in user, the stored user and the app's request
 * flag, then dismisses the dialog and runs the callback on the UI thread. On failure it leaves the
 * dialog open for a retry.
 */
using System;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Zenbedex.Droid.DialogFragments
{
	/// <summary>
	/// Asks a user with no fiscal code for one and sends it; the server finds the user's
	/// transactions by it. The dialog stays open until the server takes the code.
	/// </summary>
	public class FiscalCodeDialog
	{
		Activity activity;

		Action onSent;

		Android.Support.V7.App.AlertDialog dialog;

		EditText txtFiscalCode;

		public FiscalCodeDialog(Activity activity, Action onSent)
		{
			this.activity = activity;
			this.onSent = onSent;
		}

		public void Show()
		{
			View view = activity.LayoutInflater.Inflate(Resource.Layout.dialog_fiscal_code, null);
			txtFiscalCode = view.FindViewById<EditText>(Resource.Id.txtFiscalCode);
			Button btnSendCode = view.FindViewById<Button>(Resource.Id.btnSendCode);
			btnSendCode.Click += delegate { SendCode(); };

			// Built with no dialog buttons, so the layout's button is the only way to send.
			dialog = new Android.Support.V7.App.AlertDialog.Builder(activity)
				.SetTitle("Codice fiscale")
				.SetView(view)
				.Create();
			dialog.Show();
		}

		void SendCode()
		{
			string code = txtFiscalCode.Text;
			if (string.IsNullOrEmpty(code))
			{
				Toast.MakeText(activity, "Inserire il codice fiscale", ToastLength.Long).Show();
				return;
			}

			ThreadPool.QueueUserWorkItem(o =>
			{
				// On failure the dialog stays open and the message is shown through ShowError.
				if (!UserModel.UpdateFiscalCode(code, ShowError))
					return;

				// The code is written to both the in-memory logged-in user and the stored user, so
				// the two agree.
				if (ZenbedexAppCenter.Instance.UserLogged != null)
					ZenbedexAppCenter.Instance.UserLogged.FiscalCode = code;
				var user = RealmUserModel.GetUser();
				if (user != null)
				{
					user.FiscalCode = code;
					RealmUserModel.PutUser(user);
				}
				// Clears the app-wide flag that asks for the code.
				ZenbedexAppCenter.Instance.ShowCodeRequest = false;

				activity.RunOnUiThread(() =>
				{
					dialog.Dismiss();
					// The callback is optional and runs after the dismiss, on the UI thread.
					onSent?.Invoke();
				});
			});
		}

		void ShowError(string message)
		{
			activity.RunOnUiThread(() => Toast.MakeText(activity, message, ToastLength.Long).Show());
		}
	}
}
