/*
 * Collects name, last name, username and password, and refuses the form while any field is empty.
 * Otherwise it sends a new User to UserModel.SignUp on a pool thread and passes ShowError along
 * for the model's own messages. A non-null result shows a toast and closes the activity; a null
 * one leaves the form open as it was.
 */
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

namespace Zenbedex.Droid
{
	/// <summary>
	/// Registers a new account; after it the user signs in from the login screen.
	/// </summary>
	[Activity(Label = "Registrati", Theme = "@style/SecondaryTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SignUpActivity : AppCompatActivity
	{
		EditText txtName, txtLastName, txtUsername, txtPassword;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_sign_up);

			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayShowTitleEnabled(true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);

			txtName = FindViewById<EditText>(Resource.Id.txtName);
			txtLastName = FindViewById<EditText>(Resource.Id.txtLastName);
			txtUsername = FindViewById<EditText>(Resource.Id.txtUsername);
			txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);

			FindViewById<Button>(Resource.Id.btnSignUp).Click += delegate
			{
				// Text made only of spaces passes this check, and only the username is trimmed
				// before it is sent.
				if (string.IsNullOrEmpty(txtName.Text) || string.IsNullOrEmpty(txtLastName.Text) || string.IsNullOrEmpty(txtUsername.Text) || string.IsNullOrEmpty(txtPassword.Text))
				{
					ShowError("Completare tutti i campi");
					return;
				}

				var user = new User { Name = txtName.Text, LastName = txtLastName.Text, UserName = txtUsername.Text.Trim(), Password = txtPassword.Text };
				// SignUp hands back its result directly, so the call runs on a pool thread and
				// every later view change goes through RunOnUiThread.
				ThreadPool.QueueUserWorkItem(o =>
				{
					var result = UserModel.SignUp(user, ShowError);
					if (result != null)
					{
						RunOnUiThread(() =>
						{
							Toast.MakeText(this, "Registrazione completata, effettua il login", ToastLength.Long).Show();
							Finish();
						});
					}
				});
			};
		}

		void ShowError(string message)
		{
			// Posts to the UI thread because SignUp can call this from the pool thread.
			RunOnUiThread(() =>
			{
				// The OK action has an empty handler, so tapping it only dismisses the snackbar.
				Snackbar.Make(FindViewById<LinearLayout>(Resource.Id.signUpLayout), message, Snackbar.LengthLong).SetAction("OK", (v) => { }).Show();
			});
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The Up arrow in the action bar only closes this activity.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
