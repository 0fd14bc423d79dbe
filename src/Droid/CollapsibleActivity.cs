/*
 * Base activity for screens with a collapsing toolbar. A subclass must call SetLayoutResourceId
 * before base.OnCreate, because OnCreate inflates whatever layoutResourceId holds at that moment.
 * The layout must contain a toolbar_layout view, otherwise collapsing stays null.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Graphics;
using Android.Media;
using Zenbedex.Droid.Adapters;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Com.Github.Chrisbanes.Photoview;
using Android.Content.Res;
using Android.Provider;
using Android.Views;
using Android.Runtime;
using Android.Support.V4.View;

namespace Zenbedex.Droid
{
	[Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/NoActionBar", Label = "")]
	public class CollapsibleActivity : AppCompatActivity
	{

		public int layoutResourceId;
		public TextView txtTitle;
		public CollapsingToolbarLayout collapsing;

		public string title;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(layoutResourceId);

			collapsing = FindViewById<CollapsingToolbarLayout>(Resource.Id.toolbar_layout);
		}

		/// <summary>
		/// Virtual, so subclasses can intercept it, but it must still run before OnCreate to have
		/// any effect.
		/// </summary>
		public virtual void SetLayoutResourceId(int layoutResourceId)
		{
			this.layoutResourceId = layoutResourceId;
		}

	}
}
