namespace Zenbedex.Droid
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Runtime;
	using Android.Support.Design.Widget;
	using Android.Support.V4.View;
	using Android.Support.V7.App;
	using Android.Support.V7.Widget;
	using Android.Views;
	using Android.Widget;
	using Android;
	using Com.OneSignal;
	using Newtonsoft.Json;
	using Realms;
	using Uri = Android.Net.Uri;

	/// <summary>
	/// Class PendingItemHolder.
	/// Implements the <see cref="Android.Support.V7.Widget.RecyclerView.ViewHolder" />
	/// </summary>
	/// <seealso cref="Android.Support.V7.Widget.RecyclerView.ViewHolder" />
	public class PendingItemHolder : RecyclerView.ViewHolder
	{
		/// <summary>
		/// The text view product name
		/// </summary>
		public TextView txtProductName;
		/// <summary>
		/// The text view product store
		/// </summary>
		public TextView txtProductStore;
		/// <summary>
		/// The text view product quantity
		/// </summary>
		public TextView txtProductQuantity;
		/// <summary>
		/// The text view address
		/// </summary>
		public TextView txtAddress;

		/// <summary>
		/// Initializes a new instance of the <see cref="PendingItemHolder" /> class.
		/// </summary>
		/// <param name="itemView">The item view.</param>
		public PendingItemHolder(View itemView) : base(itemView)
		{
			// Views are looked up once when the holder is built and kept for reuse when rows are
			// rebound.
			this.txtProductName = itemView.FindViewById<TextView>(Resource.Id.txtProductName);
			this.txtProductStore = itemView.FindViewById<TextView>(Resource.Id.txtProductStore);
			this.txtProductQuantity = itemView.FindViewById<TextView>(Resource.Id.txtProductQuantity);
			this.txtAddress = itemView.FindViewById<TextView>(Resource.Id.txtAddress);
		}
	}

	[Activity(Theme = "@style/AppTheme.NoActionBar")]
	/// <summary>
	/// Class ImageDetailActivity.
	/// Implements the <see cref="Android.Support.V7.App.AppCompatActivity" />
	/// </summary>
	/// <seealso cref="Android.Support.V7.App.AppCompatActivity" />
	public class ImageDetailActivity : AppCompatActivity
	{
		/// <summary>
		/// The toolbar
		/// </summary>
		private Android.Support.V7.Widget.Toolbar toolbar;
		/// <summary>
		/// The image
		/// </summary>
		private ImageView image;

		/// <summary>
		/// The image uris
		/// </summary>
		private List<string> imageUris = new List<string>();
		/// <summary>
		/// The index of the current
		/// </summary>
		private int currentIndex;

		/// <summary>
		/// Called when the activity is first created.
		/// </summary>
		/// <param name="savedInstanceState">The saved instance state.</param>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			this.SetContentView(Resource.Layout.activity_image_detail);
			// Get all uris from intent
			int count = 0;
			// Without the extra, currentIndex keeps its default of 0 and the pager opens on the
			// first image.
			if (Intent.HasExtra("currentIndex"))
			{
				this.currentIndex = Intent.GetIntExtra("currentIndex", 0);
			}
			// Image URIs arrive as numbered extras "uri0", "uri1" and so on, read until the first
			// missing index. If only uri0, uri1 and uri3 are present, just two images load.
			while (Intent.HasExtra("uri" + count))
			{
				var uri = Intent.GetStringExtra("uri" + count);
				this.imageUris.Add(uri);
				count++;
			}



			this.toolbar = (Android.Support.V7.Widget.Toolbar)FindViewById(Resource.Id.toolbar);
			this.SetSupportActionBar(this.toolbar);
			// Set the status bar color when the page is opened
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
			{
				// SetStatusBarColor exists only from Lollipop (API 21). The flag lets the window
				// draw the bar's background with that color.
				Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
				Window.SetStatusBarColor(Resources.GetColor(global::Android.Resource.Color.BackgroundBlack));
			}

			// Display images in the viewpager
			var viewPager = (ViewPager)FindViewById(Resource.Id.viewPager);
			var adapter = new ImageDetailPagerAdapter(this, imageUris);
			viewPager.Adapter = adapter;
			// Passing false jumps straight to the chosen page instead of scrolling through the
			// pages before it.
			viewPager.SetCurrentItem(this.currentIndex, false);
		}

		/// <summary>
		/// Hook method for recieving menu action events.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>true; if action was handled and propogation of event should stop; otherwise, false</returns>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == global::Android.Resource.Id.Home)
			{
				// SupportFinishAfterTransition plays the exit transition where the platform
				// supports it, and simply finishes otherwise.
				SupportFinishAfterTransition();
				return true;
			}
			else
			{
				return base.OnOptionsItemSelected(item);
			}
		}



		/// <summary>
		/// This is called by the framework when the user presses the back button.
		/// This class has overriden this method to add a FinishAfterTransition call.
		/// </summary>
		public override void OnBackPressed()
		{
			// Back uses the same exit transition as the Up button.
			SupportFinishAfterTransition();
		}
	}

	[Activity(Label = "", Theme = "@style/NoActionBar", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
	/// <summary>
	/// Class ItemDetailsActivity.
	/// Implements the <see cref="Zenbedex.Droid.ImageCollapsiblePagerActivity" />
	/// </summary>
	/// <seealso cref="Zenbedex.Droid.ImageCollapsiblePagerActivity" />
	public class ItemDetailsActivity : ImageCollapsiblePagerActivity
	{
		/// <summary>
		/// The item
		/// </summary>
		public Item item;

		/// <summary>
		/// The text view product code
		/// </summary>
		public TextView txtProdCod;
		/// <summary>
		/// The text view email
		/// </summary>
		public TextView txtEmail;
		/// <summary>
		/// The text view send
		/// </summary>
		public TextView txtSend;
		/// <summary>
		/// The text view description
		/// </summary>
		public TextView txtDescription;
		/// <summary>
		/// The text view taglia title
		/// </summary>
		public TextView txtTagliaTitle;
		/// <summary>
		/// The text view taglia description
		/// </summary>
		public TextView txtTagliaDescription;
		/// <summary>
		/// The text view price
		/// </summary>
		public TextView txtPrice;
		/// <summary>
		/// The text view address
		/// </summary>
		public TextView txtAddress;
		/// <summary>
		/// The text view region
		/// </summary>
		public TextView txtRegion;
		/// <summary>
		/// The text view province
		/// </summary>
		public TextView txtProvince;
		/// <summary>
		/// The text view city
		/// </summary>
		public TextView txtCity;
		/// <summary>
		/// The text view mobile
		/// </summary>
		public TextView txtMobile;
		/// <summary>
		/// The text view site
		/// </summary>
		public TextView txtSite;
		/// <summary>
		/// The text view heigth
		/// </summary>
		public TextView txtHeigth;
		/// <summary>
		/// The text view width
		/// </summary>
		public TextView txtWidth;
		/// <summary>
		/// The text view depth
		/// </summary>
		public TextView txtDepth;
		/// <summary>
		/// The text contact name
		/// </summary>
		EditText txtContactName;
		/// <summary>
		/// The text contact email
		/// </summary>
		EditText txtContactEmail;
		/// <summary>
		/// The text contact telephone
		/// </summary>
		EditText txtContactTelephone;
		/// <summary>
		/// The text contact message
		/// </summary>
		EditText txtContactMessage;
		/// <summary>
		/// The image address icon
		/// </summary>
		ImageView imgAddressIcon, imgMobileIcon, imgEmailIcon, imgSiteIcon;
		/// <summary>
		/// The application bar layout
		/// </summary>
		AppBarLayout appBarLayout;
		/// <summary>
		/// The cart menu item
		/// </summary>
		IMenuItem itemCart;
		/// <summary>
		/// The BTN pushed
		/// </summary>
		private bool btnPushed;
		/// <summary>
		/// The fab
		/// </summary>
		FloatingActionButton fab;

		/// <summary>
		/// Called when the activity is first created.
		/// </summary>
		/// <param name="savedInstanceState">The saved instance state.</param>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			SetLayoutResourceId(Resource.Layout.activity_item_details);

			base.OnCreate(savedInstanceState);

			SetSupportActionBar(this.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.act_itemdetails_toolbar));

			this.SupportActionBar.SetHomeButtonEnabled(true);
			this.SupportActionBar.SetDisplayShowTitleEnabled(true);
			this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			this.SupportActionBar.SetDisplayShowHomeEnabled(true);
			// Set the status bar color when the page is opened
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
			{
				// Same Lollipop guard as above, here using the app's background color for the
				// status bar.
				Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
				Window.SetStatusBarColor(Resources.GetColor(Resource.Color.colorBackground));
			}

			// The item comes as JSON in the "Item" extra. All the fields below read from this
			// copy.
			this.item = JsonConvert.DeserializeObject<Item>(Intent.GetStringExtra("Item"));
			// The image adapter is created only when the item has at least one image. A null or
			// empty list leaves the pager without an adapter.
			if (this.item.Images != null && this.item.Images.Count > 0)
			{
				this.CreateImagesAdapter(this.item.GetImages());
			}

			txtProdCod = FindViewById<TextView>(Resource.Id.txtProdCod);
			txtDescription = FindViewById<TextView>(Resource.Id.txtDescription);
			txtTagliaDescription = FindViewById<TextView>(Resource.Id.txtTagliaDescription);
			txtTagliaTitle = FindViewById<TextView>(Resource.Id.txtTagliaTitle);
			txtPrice = FindViewById<TextView>(Resource.Id.txtPrice);
			txtAddress = FindViewById<TextView>(Resource.Id.txtAddress);
			txtRegion = FindViewById<TextView>(Resource.Id.txtRegion);
			txtProvince = FindViewById<TextView>(Resource.Id.txtProvince);
			txtCity = FindViewById<TextView>(Resource.Id.txtCity);
			txtMobile = FindViewById<TextView>(Resource.Id.txtMobile);
			txtSite = FindViewById<TextView>(Resource.Id.txtSite);
			txtHeigth = FindViewById<TextView>(Resource.Id.txtHeigth);
			txtEmail = FindViewById<TextView>(Resource.Id.txtEmail);
			txtWidth = FindViewById<TextView>(Resource.Id.txtWidth);
			txtDepth = FindViewById<TextView>(Resource.Id.txtDepth);
			txtSend = FindViewById<TextView>(Resource.Id.txtSend);
			txtTitle = FindViewById<TextView>(Resource.Id.txtTitle);
			appBarLayout = FindViewById<AppBarLayout>(Resource.Id.act_itemdetails_appbar);
			imgAddressIcon = FindViewById<ImageView>(Resource.Id.Addressicon);
			imgMobileIcon = FindViewById<ImageView>(Resource.Id.Mobileicon);
			imgEmailIcon = FindViewById<ImageView>(Resource.Id.Emailicon);
			imgSiteIcon = FindViewById<ImageView>(Resource.Id.Siteicon);
			fab = FindViewById<FloatingActionButton>(Resource.Id.fabBuy);
			txtContactName = FindViewById<EditText>(Resource.Id.ContactName);
			txtContactEmail = FindViewById<EditText>(Resource.Id.ContactEmail);
			txtContactTelephone = FindViewById<EditText>(Resource.Id.ContactTelephone);
			txtContactMessage = FindViewById<EditText>(Resource.Id.ContactMess);

			var realm = DBContext.GetDBFromCore();
			var currentRegion = "";
			var regionList = realm.All<Region>().OrderBy(x => x.Description).ToList();
			txtProdCod.Text = "Cod." + this.item.Code;
			this.title = this.item.Title;
			txtTitle.Text = this.title;
			txtTitle.Invalidate();
			// FromHtml parses the markup, and ToString keeps only the plain text, so links and
			// styling in the description are dropped.
			var spanned = Android.Text.Html.FromHtml(item.Description);
			txtDescription.Text = spanned.ToString();
			if (!string.IsNullOrEmpty(item.Taglia))
			{
				txtTagliaDescription.Text = item.Taglia;
			}
			else
			{
				// The size title and its value are hidden together, so an empty value never leaves
				// a lone heading.
				this.txtTagliaTitle.Visibility = ViewStates.Gone;
				this.txtTagliaDescription.Visibility = ViewStates.Gone;
			}

			// The Italian currency symbol goes in front of the price, which always has two
			// decimals. A price of 12.5 becomes the symbol plus "12.50", or "12,50" when the
			// current culture uses a comma. The separator follows the thread culture, not
			// Locale.Italy.
			txtPrice.Text = Java.Util.Currency.GetInstance(Java.Util.Locale.Italy).GetSymbol(Java.Util.Locale.Italy)
							+ string.Format("{0:F2}", item.Price);
			// When CloneZenbedex is null, the address, region, city and contact views keep their
			// layout defaults, and the click handlers below do nothing.
			if (this.item.CloneZenbedex != null)
			{
				txtAddress.Text = this.item.CloneZenbedex.Address;
				txtProvince.Text = this.item.CloneZenbedex.Country;
				// No region is shown when none has a province whose Code equals
				// CloneZenbedex.Country. The province code stored in Country is the only link to the
				// region.
				currentRegion = regionList.FirstOrDefault(r => r.Provinces.Select(p => p.Code).Contains(item.CloneZenbedex.Country))?.Description;
				// TrimEnd drops trailing whitespace from the stored region description.
				txtRegion.Text = currentRegion?.TrimEnd();
				txtCity.Text = item.CloneZenbedex.City;
				txtEmail.Text = item.CloneZenbedex.Email;
				txtMobile.Text = item.CloneZenbedex.Telephone;
				txtSite.Text = item.CloneZenbedex.Site;
			}

			txtHeigth.Text = "H: " + item.Height;
			txtWidth.Text = "L: " + item.Width;
			txtDepth.Text = "P: " + item.Depth;

			//Invio contatto touchEvent
			this.txtSend.Touch += this.SendTouch;

			//Buy button
			if (ZenbedexAppCenter.Instance.EcommerceEnabled && item.Zenbedex.CheckEcommerce())
			{
				if (!btnPushed)
				{
					fab.Click += (c, d) =>
					{
						// The flag is read and set on the UI thread at each tap, so a tap while an
						// order is running starts no other.
						if (btnPushed)
							return;
						btnPushed = true;
						// initOrder runs on a thread-pool thread so the UI thread is not blocked.
						// The result dialog has to be posted back with RunOnUiThread because views
						// may only be touched on the UI thread.
						ThreadPool.QueueUserWorkItem((o) =>
						{
							// ShowError is the failure callback. It posts itself to the UI thread,
							// so it can be called from this worker thread.
							bool result = OrderModel.initOrder(item, ShowError);
							RunOnUiThread(() =>
							{
								string message = "Non è stato possibile aggiungere il prodotto al carrello.";
								if (result) message = "Prodotto aggiunto correttamente al carrello";
								// The flag is cleared on the UI thread after both success and
								// failure, and ShowError clears it as well.
								btnPushed = false;
								ShowOrderDialog(message);
							});
						});
					};
				}
			}
			else
			{
				this.fab.Visibility = ViewStates.Gone;
			}

			// The scroll listener is given this activity, so scrolling the details can affect it.
			FindViewById<Android.Support.V4.Widget.NestedScrollView>(Resource.Id.actiItemdetails_nestedScroll)
				.ViewTreeObserver.AddOnScrollChangedListener(new Others.ViewObserver(this));


			// Each contact action serves both its text and its icon, and does nothing without a
			// store.
			//site link
			EventHandler openSite = (c, d) =>
			{
				if (this.item.CloneZenbedex == null)
					return;

				Intent nIntent = new Intent(Intent.ActionView);
				// The site string goes through GetSecureUrl before it is parsed and opened in a
				// browser.
				nIntent.SetData(Uri.Parse(ZenbedexAppCenter.GetSecureUrl(this.item.CloneZenbedex.Site)));
				StartActivity(nIntent);

			};
			this.txtSite.Click += openSite;
			this.imgSiteIcon.Click += openSite;

			//insex email
			EventHandler sendEmail = (c, d) =>
			{
				if (this.item.CloneZenbedex == null)
					return;
				Intent email = new Intent(Intent.ActionSend);
				// The message/rfc822 type narrows the handlers offered to e-mail apps.
				email.SetType("message/rfc822");
				// ExtraEmail takes a string array, even for a single recipient.
				email.PutExtra(Intent.ExtraEmail, new[] { this.item.CloneZenbedex.Email });
				email.PutExtra(Intent.ExtraSubject, "Richiesta di contatto ");
				StartActivity(email);

			};
			this.txtEmail.Click += sendEmail;
			this.imgEmailIcon.Click += sendEmail;


			// phone intent
			EventHandler dial = (c, d) =>
			{
				if (this.item.CloneZenbedex == null)
					return;
				Intent phone = new Intent(Intent.ActionDial);
				// ActionDial only opens the dialer with the number filled in. It does not place
				// the call, so no call permission is used.
				phone.SetData(Uri.Parse("tel:" + this.item.CloneZenbedex.Telephone));
				StartActivity(phone);
			};
			this.txtMobile.Click += dial;
			this.imgMobileIcon.Click += dial;
			// map intent
			EventHandler openMap = (c, d) =>
			{
				if (this.item.CloneZenbedex == null)
					return;
				Intent map = new Intent(Intent.ActionView);
				// The map is opened with "daddr=latitude,longitude", for example
				// "daddr=45.46,9.19", which asks for directions to the shop.
				map.SetData(Uri.Parse("http://maps.google.com/maps?daddr=" + this.item.CloneZenbedex.Latitude + "," + this.item.CloneZenbedex.Longitude));
				StartActivity(map);
			};
			this.txtAddress.Click += openMap;
			this.imgAddressIcon.Click += openMap;
		}

		/// <summary>
		/// Shows the order dialog.
		/// </summary>
		/// <param name="message">The message.</param>
		void ShowOrderDialog(string message)
		{
			var contentView = this.LayoutInflater.Inflate(Resource.Layout.layout_diag_orderok, null);
			var dialog = new Android.Support.V7.App.AlertDialog.Builder(this).Create();
			dialog.SetView(contentView);
			// A tap outside the dialog does not close it, so the user has to pick one of the two
			// buttons.
			dialog.SetCanceledOnTouchOutside(false);
			var closeBtn = contentView.FindViewById<Button>(Resource.Id.btnCart_continue);
			var cartBtn = contentView.FindViewById<Button>(Resource.Id.btnCart_cart);
			TextView resultText = contentView.FindViewById<TextView>(Resource.Id.orderResut);
			resultText.Text = message;
			closeBtn.Click += (c, d) =>
			{
				dialog.Cancel();
				// "Continue" closes both the dialog and this details screen.
				this.Finish();
			};
			cartBtn.Click += (c, d) =>
			{
				dialog.Cancel();
				// "Cart" closes the dialog and opens the cart on top, leaving this screen on the
				// back stack.
				this.StartActivity(new Intent(this, typeof(CartActivity)));
			};
			dialog.Show();
		}

		/// <summary>
		/// Shows the error.
		/// </summary>
		/// <param name="message">The message.</param>
		private void ShowError(string message)
		{
			this.RunOnUiThread(() =>
			{
				// The flag is reset here too, so a failed order does not leave it set.
				btnPushed = false;
				// The snackbar is anchored to the coordinator layout, so it can react to the
				// floating button.
				Snackbar.Make(FindViewById<CoordinatorLayout>(Resource.Id.actitemdescr_coordinatorlayout), message, Snackbar.LengthLong)
				.SetAction("OK", v => { })
				.Show();
			});
		}

		/// <summary>
		/// Initialize the contents of the Activity's standard options menu.
		/// </summary>
		/// <param name="menu">The menu.</param>
		/// <returns><c>true</c> for the menu to be displayed; if <c>false</c> it will not be shown.</returns>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			new MenuInflater(this).Inflate(Resource.Menu.menu_details, menu);
			itemCart = menu.FindItem(Resource.Id.favorite_item);
			// A new offset listener holding the cart menu item is added every time the menu is
			// created. It is never removed here.
			appBarLayout.AddOnOffsetChangedListener(new Others.OffsetChangedListener(itemCart));
			return true;
		}

		/// <summary>
		/// Touches the send.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="touchEventArgs">The <see cref="Android.Views.View.TouchEventArgs" /> instance containing the event data.</param>
		private void SendTouch(object sender, Android.Views.View.TouchEventArgs touchEventArgs)
		{
			// On Down the button switches to its pressed look. On Up it restores the normal look
			// and then validates and sends, so the enquiry is sent only when the finger is lifted.
			switch (touchEventArgs.Event.Action)
			{
				case MotionEventActions.Down:
					this.txtSend.SetBackgroundResource(Resource.Drawable.send_selector);
					this.txtSend.SetTextColor(Resources.GetColor(Resource.Color.colorAccent));
					break;
				case MotionEventActions.Up:
					this.txtSend.SetBackgroundResource(Resource.Drawable.send_button_layout_rounded);
					this.txtSend.SetTextColor(Resources.GetColor(Resource.Color.snackbar_textColor));
					// Name, e-mail and message are required. The telephone field is never read
					// here.
					if (string.IsNullOrEmpty(this.txtContactName.Text) || string.IsNullOrEmpty(this.txtContactEmail.Text) || string.IsNullOrEmpty(this.txtContactMessage.Text))
					{
						Snackbar.Make(Window.DecorView.RootView, "Completare tutti i dati obbligatori", Snackbar.LengthLong)
						.SetAction("OK", v => { })
						.Show();
						return;
					}

					string messageToSend = this.txtContactMessage.Text
										 + ",\r\n\r\nEmail: "
										 + this.txtContactEmail.Text
										 + "\r\n\r\n "
										 + this.txtContactName.Text;

					Intent email = new Intent(Intent.ActionSend);
					email.SetType("message/rfc822");
					// The enquiry goes to item.Zenbedex.Email, while the e-mail link above uses
					// CloneZenbedex.Email.
					email.PutExtra(Intent.ExtraEmail, new[] { this.item.Zenbedex.Email });
					email.PutExtra(Intent.ExtraSubject, "Informazioni oggetto " + this.item.Name);
					email.PutExtra(Intent.ExtraText, messageToSend);
					try
					{
						// The chooser lets the user pick the mail app. ActivityNotFoundException
						// is caught so that a device with no mail client shows a message instead
						// of crashing.
						StartActivity(Intent.CreateChooser(email, "Invia email"));
					}
					catch (Android.Content.ActivityNotFoundException)
					{
						Snackbar.Make(Window.DecorView.RootView, "Nessun client di email installato", Snackbar.LengthLong)
						.SetAction("OK", v => { })
						.Show();

					}
					break;
			}
		}

		/// <summary>
		/// Hook method for recieving menu action events.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>true; if action was handled and propogation of event should stop; otherwise, false</returns>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case global::Android.Resource.Id.Home:
					// Up behaves like Back and finishes with the reverse transition.
					SupportFinishAfterTransition();
					return true;
				case Resource.Id.shareid:
					this.Share(this.item.GetUrl());
					break;
				default:
					return base.OnOptionsItemSelected(item);
			}


			// Share reaches this line and reports the event as not handled.
			return false;
		}

		/// <summary>
		/// Shares the specified URL.
		/// </summary>
		/// <param name="url">The URL.</param>
		private void Share(string url)
		{
			Android.Content.Intent intent = new Android.Content.Intent();
			intent.SetType("text/plain");
			intent.SetAction(Android.Content.Intent.ActionSend);
			intent.PutExtra(Android.Content.Intent.ExtraText, url);
			intent.PutExtra(Android.Content.Intent.ExtraSubject, this.item.Name);
			// The grant flag is set on the share intent, even though the payload is plain text.
			intent.AddFlags(ActivityFlags.GrantReadUriPermission);
			StartActivity(Intent.CreateChooser(intent, "Condividi l'oggetto"));
		}

		/// <summary>
		/// This is called by the framework when the user presses the back button.
		/// This class has overriden this method to add a FinishAfterTransition call.
		/// </summary>
		public override void OnBackPressed()
		{
			SupportFinishAfterTransition();
		}
	}

}
