/*
 * Screen that links a loyalty card to the stored user. Two check boxes act as an exclusive choice
 * of card type. Confirm checks locally that all fields are filled, then asks the server on a pool
 * thread whether the card is valid. On success it writes the card onto the stored user and closes;
 * otherwise it shows a snackbar. Every UI change from the worker goes back through RunOnUiThread.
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
    /// Links a loyalty card to the stored user: card number, fiscal code and card type are checked
    /// by the server, and a valid card is saved on the user before the screen closes.
    /// </summary>
    [Activity(Label = "Aggiungi carta", Theme = "@style/SecondaryTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddCardActivity : AppCompatActivity
    {
        EditText txtCardNumber, txtFiscalCode;

        CheckBox chkNow, chkPremier;

        View root;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_add_card);

            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            // SetStatusBarColor exists only from Lollipop on, so older devices keep the theme's
            // bar.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.SetStatusBarColor(Resources.GetColor(Resource.Color.colorPrimaryDark));
            }

            root = FindViewById(Resource.Id.rootAddCard);
            txtCardNumber = FindViewById<EditText>(Resource.Id.txtCardNumber);
            txtFiscalCode = FindViewById<EditText>(Resource.Id.txtFiscalCode);
            chkNow = FindViewById<CheckBox>(Resource.Id.chkNow);
            chkPremier = FindViewById<CheckBox>(Resource.Id.chkPremier);

            // Only one card type at a time: checking one clears the other.
            chkNow.Click += delegate
            {
                if (chkNow.Checked)
                    chkPremier.Checked = false;
            };
            chkPremier.Click += delegate
            {
                if (chkPremier.Checked)
                    chkNow.Checked = false;
            };

            FindViewById<TextView>(Resource.Id.txtConfirm).Click += delegate { Confirm(); };
        }

        void Confirm()
        {
            // The card number is trimmed but the fiscal code is taken as typed.
            string card = (txtCardNumber.Text ?? "").Trim();
            string fiscalCode = txtFiscalCode.Text ?? "";
            // 1 is the "Now" card, 2 the "Premier" card; 0 means no type chosen.
            int type = chkNow.Checked ? 1 : (chkPremier.Checked ? 2 : 0);

            // Any empty field or no card type stops here, before a network call is made.
            if (card.Length == 0 || fiscalCode.Length == 0 || type == 0)
            {
                Snackbar.Make(root, "Completare tutti i campi", Snackbar.LengthLong).Show();
                return;
            }

            ThreadPool.QueueUserWorkItem(o =>
            {
                // Runs on the pool thread; server errors reach ShowError, which posts to the UI
                // thread.
                if (CardModel.IsValid(ShowError, card, fiscalCode, type))
                {
                    // With no stored user the card is not saved, yet the screen still closes.
                    var user = RealmUserModel.GetUser();
                    if (user != null)
                    {
                        // The card record carries the user's Id, linking it to the stored user.
                        user.Card = new RealmUserCard { CardId = card, Type = type, UserId = user.Id };
                        RealmUserModel.PutUser(user);
                    }
                    // Finish must run on the UI thread, so it is posted from the worker.
                    RunOnUiThread(() => Finish());
                }
                else
                {
                    RunOnUiThread(() => Snackbar.Make(root, "Carta non valida", Snackbar.LengthLong).Show());
                }
            });
        }

        void ShowError(string message)
        {
            RunOnUiThread(() => Snackbar.Make(root, message, Snackbar.LengthLong).Show());
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // The Up button closes the screen through the support transition call instead of
                // opening a parent.
                this.SupportFinishAfterTransition();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
