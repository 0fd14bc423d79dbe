/*
 * Shows a portrait-only screen that puts the ConfigurationHelper.Privacy text into the Simple
 * layout's body view and closes when the action bar's up arrow is tapped.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Zenbedex.Droid
{
    [Activity(Label = "Privacy", Theme = "@style/SecondaryTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PrivacyActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Simple);

            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            // Setting the status bar colour needs Lollipop (API 21) or later, so older devices
            // skip this and keep the theme's status bar.
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                // Without this flag the window does not draw the status bar background, so the
                // colour set next would not show.
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.SetStatusBarColor(Resources.GetColor(Resource.Color.colorPrimaryDark));
            }

            // The Simple layout must contain txtBody, or FindViewById returns null and this line
            // throws.
            this.FindViewById<TextView>(Resource.Id.txtBody).Text = ConfigurationHelper.Privacy;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The up arrow enabled above reports Android.Resource.Id.Home; returning true marks it
            // handled, and every other item goes to the base class.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.SupportFinishAfterTransition();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
