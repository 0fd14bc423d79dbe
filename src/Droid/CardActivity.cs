/*
 * Shows the signed-in user's loyalty card, with its artwork and a CODE_128 barcode of the card id,
 * or a message offering to add a card when there is none. OnCreate loads the user, records the
 * card id in CurrentCard and wires both add buttons to AddCardActivity. OnResume reloads the user
 * and redraws everything. When the reloaded card id differs from CurrentCard, it also pops up a
 * notice of the new card. The options menu can be created before or after OnResume, so both set
 * the menu titles, and the handlers read the shared user field.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using ZXing.Common;
using ZXing.Mobile;

namespace Zenbedex.Droid
{

	[Activity(Label = "Carta fedeltà", Theme = "@style/ProfileTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class CardActivity : AppCompatActivity
	{

		LinearLayout llMessage;

		ImageView imgCard, imgCode;

		RelativeLayout relativeCard;

		ISharedPreferences prefs;

		/// <summary>
		/// Both stay null until OnCreateOptionsMenu inflates the menu, so every title update first
		/// checks them.
		/// </summary>
		IMenuItem addItem, points;

		/// <summary>
		/// Replaced on each OnResume, and read by the menu handlers, so actions use the most
		/// recently loaded card.
		/// </summary>
		RealmUser user;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_card);

			prefs = PreferenceManager.GetDefaultSharedPreferences(this);

			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayShowTitleEnabled(true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);

			// Records the card held at creation, so OnResume can detect a card added or replaced
			// while AddCardActivity was open.
			user = RealmUserModel.GetUser(false);
			if (user != null)
			{
				if (user.Card != null)
				{
					SupportActionBar.Title = "Carta: " + user.Card.CardId;

					if (addItem != null)
					{
						addItem.SetTitle("Test");
					}

					CurrentCard = user.Card.CardId;
				}
			}

			// Set Window Status Bar color for Lollipop APIs
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
			{
				Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
				Window.SetStatusBarColor(Resources.GetColor(Resource.Color.colorPrimaryDark));
			}

			imgCard = FindViewById<ImageView>(Resource.Id.imgCard);
			imgCode = FindViewById<ImageView>(Resource.Id.imgCode);
			llMessage = FindViewById<LinearLayout>(Resource.Id.llMessage);
			relativeCard = FindViewById<RelativeLayout>(Resource.Id.relativeCard);

			// Both panels start hidden, and OnResume makes exactly one of them visible.
			llMessage.Visibility = ViewStates.Invisible;
			relativeCard.Visibility = ViewStates.Invisible;

			ImageView imgAdd = FindViewById<ImageView>(Resource.Id.imgAddNow);
			imgAdd.Click += delegate {
				Intent addActIntent = new Intent(this, typeof(AddCardActivity));
				StartActivity(addActIntent);
			};

			ImageView imgAddSmall = FindViewById<ImageView>(Resource.Id.imgAddSmall);
			imgAddSmall.Click += delegate {
				Intent addActIntent = new Intent(this, typeof(AddCardActivity));
				StartActivity(addActIntent);
			};

		}

		/// <summary>
		/// Holds the last card id the user was told about; OnResume compares against it to decide
		/// whether to show the new-card dialog.
		/// </summary>
		string CurrentCard = "";

		void showCurrentCard()
		{
			new Android.Support.V7.App.AlertDialog.Builder(this, Resource.Style.ThemeOverlay_AppCompat_Dialog_ActionBar)
				.SetPositiveButton("OK", (sender, args) => { })
				.SetMessage("Nuova card associata: " + CurrentCard)
				.SetTitle("")
				.Show();
		}

		protected override void OnResume()
		{

			base.OnResume();
			// Reloaded on every resume with true, unlike the false in OnCreate, so a card saved by
			// AddCardActivity shows up on return.
			user = RealmUserModel.GetUser(true);
			if (user != null)
			{
				if (user.Card != null)
				{
					// For example, with no card at creation and a card added later, CurrentCard
					// still holds its initial value, so the ids differ and the dialog announces
					// the new card once; the assignment stops it from repeating on later resumes.
					if (user.Card.CardId != CurrentCard)
					{
						CurrentCard = user.Card.CardId;
						showCurrentCard();
					}

					string Code = user.Card.CardId;
					int type = user.Card.Type;

					if (addItem != null)
					{
						addItem.SetTitle("Sostituisci carta");
					}
					if (points != null)
					{
						points.SetTitle("I tuoi punti");
					}

					SupportActionBar.Title = "Carta: " + user.Card.CardId;

					relativeCard.Visibility = ViewStates.Visible;
					llMessage.Visibility = ViewStates.Gone;

					RelativeLayout rl = FindViewById<RelativeLayout>(Resource.Id.rl_card_activity);
					rl.Invalidate();

					// Type 1 selects the cardnow artwork, and any other value falls back to
					// cardpremier.
					if (type == 1)
					{
						imgCard.SetImageResource(Resource.Drawable.cardnow);
					}
					else
					{
						imgCard.SetImageResource(Resource.Drawable.cardpremier);
					}

					// Encodes the card id as a 500×50 horizontal barcode, which is then turned to
					// fit the portrait layout.
					BarcodeWriter writer = new BarcodeWriter();
					writer.Format = ZXing.BarcodeFormat.CODE_128;
					writer.Options = new EncodingOptions
					{
						Width = 500,
						Height = 50
					};

					using (var bitmap = writer.Write(Code))
					{
						Matrix matrix = new Matrix();
						matrix.PostRotate(90);
						// Rotating by 90 degrees swaps the dimensions, so the 500×50 bitmap
						// becomes 50 wide and 500 tall before it is set on imgCode.
						using (Bitmap newCroppedBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true))
						{
							imgCode.SetImageBitmap(newCroppedBitmap);
						}
					}

					// Returning here skips the no-card branch below, which would otherwise hide
					// the card just drawn.
					return;
				}
			}
			// relativeCard is hidden again here, so a card shown earlier goes if the card later
			// disappears.
			relativeCard.Visibility = ViewStates.Gone;
			llMessage.Visibility = ViewStates.Visible;

		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater inflater = new MenuInflater(this);
			inflater.Inflate(Resource.Menu.activity_card_menu, menu);

			addItem = menu.FindItem(Resource.Id.card_action_add);

			points = menu.FindItem(Resource.Id.card_action_points);

			// Covers the case of the menu being built before prefs is assigned.
			if (prefs == null)
			{
				prefs = PreferenceManager.GetDefaultSharedPreferences(this);
			}

			// Uses whatever user the last OnCreate or OnResume loaded. When no card exists, the
			// titles stay as defined in the menu resource.
			if (user != null)
			{
				if (user.Card != null)
				{
					if (addItem != null)
					{
						addItem.SetTitle("Sostituisci carta");
					}
					if (points != null)
					{
						points.SetTitle("I tuoi punti");
					}
				}
			}

			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
					// app icon in action bar clicked; goto parent activity.
					try
					{
						// Finishes the activity and runs any shared-element return transition; the
						// up button always reports the event as handled.
						this.SupportFinishAfterTransition();
					}
					catch (Exception ex) {
						ex.GetBaseException();
					}
					return true;
				case Resource.Id.card_action_add:
					Intent addActIntent = new Intent(this, typeof(AddCardActivity));
					StartActivity(addActIntent);
					break;

				case Resource.Id.card_action_points:
					// The points screen receives the card id through the "CardID" extra and opens
					// only when a card exists.
					if (user != null && user.Card != null)
					{
						Intent pointsIntent = new Intent(this, typeof(CardPointsActivity));
						pointsIntent.PutExtra("CardID", user.Card.CardId);
						StartActivity(pointsIntent);
					}
					break;

				case Resource.Id.action_info:
					if (user != null && user.Card != null)
					{
						Android.Support.V7.App.AlertDialog.Builder Message = new Android.Support.V7.App.AlertDialog.Builder(this, Resource.Style.ThemeOverlay_AppCompat_Dialog_ActionBar);
						Message.SetPositiveButton("OK", (sender, args) => { })
							.SetMessage(ConfigurationHelper.InfoCard)
							.SetTitle("Informazioni")
							.Show();
					}
					break;

				default:
					return base.OnOptionsItemSelected(item);

			}
			// Reached after add, points or info is handled, so those cases return false rather
			// than true.
			return false;
		}

		protected override void OnDestroy()
		{
			// Detaches the barcode bitmap from the view before teardown.
			imgCode.SetImageBitmap(null);
			base.OnDestroy();
		}

	}
}
