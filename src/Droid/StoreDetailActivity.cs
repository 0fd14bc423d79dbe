/*
 * Shows one store and lets the user vote on it from 1 to 5 by tapping one of five text views.
 * OnCreate reads the store id from the IdStore extra, then loads the store on a pool thread and
 * draws it with ShowStore on the UI thread. Each vote is sent on its own pool thread, and its
 * result refreshes only the two rate lines. StoreModel gets ShowError for its messages, and a null
 * result from it ends that piece of work with nothing else shown. root and both rate views are
 * looked up before any background work starts, because ShowError and the rate methods depend on
 * them.
 */
using System;
using System.Globalization;
using System.Linq;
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
    /// One store (extra "IdStore"): contacts, description, opening hours, image, its rate and
    /// the user's own rate, and a vote from 1 to 5.
    /// </summary>
    [Activity(Label = "Negozio", Theme = "@style/SecondaryTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class StoreDetailActivity : AppCompatActivity
    {
        /// <summary>
        /// Indexed by the integer value of each hours key: 0 is Sunday and 6 is Saturday. A key
        /// outside 0 to 6 throws in ShowStore.
        /// </summary>
        static readonly string[] DayNames = { "Domenica", "Lunedì", "Martedì", "Mercoledì", "Giovedì", "Venerdì", "Sabato" };

        View root;

        TextView txtStoreRate, txtUserRate;

        int idStore;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_store_detail);

            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            // SetStatusBarColor exists only from Lollipop (API 21), so older devices keep the
            // theme's status bar.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.SetStatusBarColor(Resources.GetColor(Resource.Color.colorPrimaryDark));
            }

            root = FindViewById(Resource.Id.rootStoreDetail);
            txtStoreRate = FindViewById<TextView>(Resource.Id.txtStoreRate);
            txtUserRate = FindViewById<TextView>(Resource.Id.txtUserRate);
            // A missing extra gives 0, and that 0 is then used both for the load and for every
            // vote.
            idStore = Intent.GetIntExtra("IdStore", 0);

            int[] voteIds = { Resource.Id.txtVote1, Resource.Id.txtVote2, Resource.Id.txtVote3, Resource.Id.txtVote4, Resource.Id.txtVote5 };
            for (int i = 0; i < voteIds.Length; i++)
            {
                // A fresh copy is made on each pass so that each handler keeps its own number, and
                // tapping txtVote3 calls Vote(3). If the handlers used i, they would all see its
                // final value of 5 and call Vote(6).
                int vote = i + 1;
                FindViewById<TextView>(voteIds[i]).Click += delegate { Vote(vote); };
            }

            ThreadPool.QueueUserWorkItem(o =>
            {
                var store = StoreModel.GetStore(idStore, ShowError);
                if (store != null)
                    RunOnUiThread(() => ShowStore(store));
            });
        }

        void ShowStore(Store store)
        {
            // Falls back to the description when the business name is null or empty.
            SupportActionBar.Title = string.IsNullOrEmpty(store.BusinessName) ? store.Description : store.BusinessName;
            FindViewById<TextView>(Resource.Id.txtDetailAddress).Text = store.Address + ", " + store.ZipCode + " " + store.City;
            FindViewById<TextView>(Resource.Id.txtDetailPhone).Text = "Telefono: " + store.Telephone;
            FindViewById<TextView>(Resource.Id.txtDetailEmail).Text = "E-mail: " + store.Email;
            FindViewById<TextView>(Resource.Id.txtDetailDescription).Text = store.Details?.HomeDescription;
            MyApplication.Instance.imageLoader.DisplayImage(store.GetImage(), FindViewById<ImageView>(Resource.Id.imgDetailImage));

            var llHours = FindViewById<LinearLayout>(Resource.Id.llHours);
            // Clears earlier rows so that drawing the store again does not repeat the days.
            llHours.RemoveAllViews();
            foreach (var day in store.Hours)
            {
                // Each value is the padded morning slot, a tab, then the padded afternoon slot.
                string hours = string.Join(" / ", day.Value.Split('\t').Select(h => h.Trim()).Where(h => h.Length > 0));
                // A value of "09:00-13:00 \t 15:00-19:00" becomes "09:00-13:00 / 15:00-19:00", and
                // " \t16:00-20:00" becomes "16:00-20:00". A value holding only padding and the tab
                // leaves hours empty, so the day reads "chiuso".
                llHours.AddView(new TextView(this) { Text = DayNames[(int)day.Key] + ": " + (hours.Length == 0 ? "chiuso" : hours) });
            }

            ShowRate(store.StoreRate);
            // With no details or no rate detail this is 0, and ShowUserRate treats 0 as "not voted
            // yet".
            ShowUserRate(store.Details?.RateDetail?.UserRate ?? 0);
        }

        void ShowRate(float? rate)
        {
            // Uses the invariant culture so that 3.67 shows as "3.7" with a dot, whatever the
            // device culture is. A null rate shows the "no rating" text.
            txtStoreRate.Text = rate.HasValue ? "Valutazione: " + rate.Value.ToString("0.0", CultureInfo.InvariantCulture) : "Nessuna valutazione";
        }

        void ShowUserRate(int userRate)
        {
            // Any value of 0 or less counts as no vote.
            txtUserRate.Text = userRate > 0 ? "Il tuo voto: " + userRate : "Non hai ancora votato";
        }

        void Vote(int vote)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                // A refused vote (e.g. a guest) gets the model's own message through ShowError.
                var store = StoreModel.Vote(idStore, vote, ShowError);
                if (store != null)
                {
                    RunOnUiThread(() =>
                    {
                        ShowRate(store.StoreRate);
                        // Shows the vote just sent rather than a value read back from the returned
                        // store.
                        ShowUserRate(vote);
                        Snackbar.Make(root, "Grazie per il tuo voto", Snackbar.LengthLong).Show();
                    });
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
                // Plays any return transition before closing; with no transition, the activity
                // simply finishes.
                this.SupportFinishAfterTransition();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
