/*
 * Shows a card's points and movements for the id in the "CardID" extra. The detailed card is
 * fetched on a pool thread. On the UI thread, a pager then gets the total and the points per shop,
 * and the movements are listed as text rows. A null card shows a snackbar instead, and the screen
 * stays empty.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Zenbedex.Droid.Adapters;

namespace Zenbedex.Droid
{
    /// <summary>
    /// The points of the card in the "CardID" extra: one page for the total and one per shop, and
    /// the list of the card's movements.
    /// </summary>
    [Activity(Label = "I tuoi punti", Theme = "@style/SecondaryTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CardPointsActivity : AppCompatActivity
    {
        ViewPager pagerPoints;

        LinearLayout llMovements;

        View root;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_card_points);

            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.SetStatusBarColor(Resources.GetColor(Resource.Color.colorPrimaryDark));
            }

            root = FindViewById(Resource.Id.rootCardPoints);
            pagerPoints = FindViewById<ViewPager>(Resource.Id.pagerPoints);
            llMovements = FindViewById<LinearLayout>(Resource.Id.llMovements);

            // Null when the extra is missing; it is passed to the server call as it is.
            string cardId = Intent.GetStringExtra("CardID");

            ThreadPool.QueueUserWorkItem(o =>
            {
                // The detailed fetch is the one expected to carry the per-shop points and the
                // movements.
                var card = CardModel.Get(ShowError, cardId, detailed: true);
                RunOnUiThread(() =>
                {
                    // Null covers a failed fetch; any server message was already shown through
                    // ShowError.
                    if (card == null)
                    {
                        Snackbar.Make(root, "Impossibile caricare i punti della carta", Snackbar.LengthLong).Show();
                        return;
                    }
                    // A missing per-shop map becomes an empty one, so the pager still gets a map
                    // besides the total.
                    pagerPoints.Adapter = new PointsAdapter(FragmentManager, card.PuntiMercatini ?? new Dictionary<string, int>(), card.Punti);
                    ShowMovements(card);
                });
            });
        }

        void ShowMovements(Card card)
        {
            // Emptied first so the list only ever holds this card's movements.
            llMovements.RemoveAllViews();
            if (card.Movimenti == null || card.Movimenti.Count == 0)
            {
                llMovements.AddView(new TextView(this) { Text = "Nessun movimento" });
                return;
            }
            foreach (var m in card.Movimenti)
            {
                var row = new TextView(this);
                // Each row reads date (dd/MM/yyyy), time, " - ", store, ": ", then the points and
                // "punti".
                row.Text = m.Data.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + " " + m.Ora + " - " + m.Zenbedex + ": " + m.Punti + " punti";
                llMovements.AddView(row);
            }
        }

        void ShowError(string message)
        {
            RunOnUiThread(() => Snackbar.Make(root, message, Snackbar.LengthLong).Show());
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.SupportFinishAfterTransition();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
