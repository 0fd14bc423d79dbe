using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Zenbedex.Droid.Fragments;

namespace Zenbedex.Droid
{
	/// <summary>
	/// The main screen: the side menu, built from whether a user is stored, and the frame that
	/// shows the screen chosen in it.
	/// </summary>
	[Activity(Label = "Norvivia", Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class MainActivity : AppCompatActivity
	{
		/// <summary>
		/// Set by a refund notification: the next ShowFragment opens its screen even when the
		/// menu does not list it.
		/// </summary>
		public bool forceItemVisibility;

		MenuAdapter menuAdapter;

		ListView listMenu;

		TextView txtUserName;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_main);

			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
			{
				Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
				Window.SetStatusBarColor(Resources.GetColor(Resource.Color.colorPrimaryDark));
			}

			listMenu = FindViewById<ListView>(Resource.Id.listMenu);
			txtUserName = FindViewById<TextView>(Resource.Id.txtUserName);

			listMenu.ItemClick += (s, e) => ShowFragment(menuAdapter.GetItemAtPosition(e.Position));
			txtUserName.Click += delegate
			{
				if (RealmUserModel.GetUser() != null)
					StartActivity(new Intent(this, typeof(ProfileActivity)));
			};

			BuildMenu();
			ShowFragment("Prodotti");

			// The device is registered for notifications once a user is signed in.
			var playerId = ZenbedexAppCenter.Instance.PlayerId;
			if (RealmUserModel.GetUser() != null && ZenbedexAppCenter.Instance.UserLogged != null && playerId != null)
				ThreadPool.QueueUserWorkItem(o => UserModel.AddDevice(playerId, ShowError));

			MyApplication.Instance.notificationHandler.SetActivity(this);
		}

		protected override void OnResume()
		{
			base.OnResume();
			ShowUserName();
		}

		/// <summary>
		/// A new adapter each time, since MenuAdapter fixes its rows when it is built.
		/// </summary>
		void BuildMenu()
		{
			menuAdapter = new MenuAdapter(this);
			listMenu.Adapter = menuAdapter;
			ShowUserName();
		}

		void ShowUserName()
		{
			var user = RealmUserModel.GetUser();
			txtUserName.Text = user != null ? user.Name + " " + user.LastName : "Ospite";
		}

		public void ShowFragment(string label)
		{
			bool listed = Enumerable.Range(0, menuAdapter.Count).Any(p => menuAdapter.GetItemAtPosition(p) == label);
			if (!listed && !forceItemVisibility)
				return;
			forceItemVisibility = false;

			switch (label)
			{
				case "Prodotti":
					Show(new ProductsFragment());
					break;
				case "Negozi":
					Show(new StoresFragment());
					break;
				case "Card":
					StartActivity(new Intent(this, typeof(CardActivity)));
					break;
				case "I tuoi rimborsi":
					Show(new RefundsFragment());
					break;
				case "Oggetti in carico":
					Show(new PendingItemsFragment());
					break;
				case "News":
					Show(new NewsFragment());
					break;
				case "Impatto ambientale":
					Show(new PollutionFragment());
					break;
				case "Contatti":
					Intent email = new Intent(Intent.ActionSend);
					email.SetType("message/rfc822");
					email.PutExtra(Intent.ExtraEmail, new[] { ConfigurationHelper.MailTo });
					email.PutExtra(Intent.ExtraSubject, "Richiesta di contatto");
					StartActivity(Intent.CreateChooser(email, "Invia email"));
					break;
				case "Invita gli amici":
					Intent share = new Intent(Intent.ActionSend);
					share.SetType("text/plain");
					share.PutExtra(Intent.ExtraText, ConfigurationHelper.Share);
					StartActivity(Intent.CreateChooser(share, "Invita gli amici"));
					break;
				case "Info":
					StartActivity(new Intent(this, typeof(PrivacyActivity)));
					break;
				case "Logout":
					Logout();
					break;
				case "Login/Registrati":
					StartActivity(new Intent(this, typeof(LoginActivity)));
					break;
			}
		}

		void Show(Fragment fragment)
		{
			FragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
		}

		/// <summary>
		/// The device is removed while the session still stands, then the session ends and every
		/// stored user is deleted; the menu is rebuilt for a guest.
		/// </summary>
		void Logout()
		{
			ThreadPool.QueueUserWorkItem(o =>
			{
				if (ZenbedexAppCenter.Instance.PlayerId != null)
					UserModel.RemoveDevice(ZenbedexAppCenter.Instance.PlayerId, ShowError);
				UserModel.Logout(ShowError);
				RunOnUiThread(() =>
				{
					RealmUserModel.DeleteAllUser();
					BuildMenu();
					ShowFragment("Prodotti");
				});
			});
		}

		void ShowError(string message)
		{
			RunOnUiThread(() =>
			{
				Snackbar.Make(FindViewById<LinearLayout>(Resource.Id.mainLayout), message, Snackbar.LengthLong).SetAction("OK", (v) => { }).Show();
			});
		}
	}
}
