/*
 * Extends the collapsing-toolbar activity with a ViewPager of images and a row of dot indicators.
 * After OnCreate, callers pass image sources to CreateImagesAdapter, which installs the adapter
 * and builds one dot per page. Each page change then runs ChangeUiSelection, which makes the
 * previous dot inactive and the current one active. It uses lastSelectedItem to remember which dot
 * to reset.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Zenbedex.Droid.Adapters;
using System.Collections.Generic;

namespace Zenbedex.Droid
{
	[Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/NoActionBar", Label = "")]
	public class ImageCollapsiblePagerActivity : CollapsibleActivity
	{

		private ImageView[] dots;

		private LinearLayout llIndicator;

		private ImagesAdapter adapter;

		private ViewPager pager;

		private int lastSelectedItem;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(layoutResourceId);

			llIndicator = FindViewById<LinearLayout>(Resource.Id.ll_indicator);
			pager = FindViewById<ViewPager>(Resource.Id.pager);
			collapsing = FindViewById<CollapsingToolbarLayout>(Resource.Id.toolbar_layout);

			// The handler reads dots, so a page change before CreateImagesAdapter has built them
			// would find the array unset.
			pager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) => {
				ChangeUiSelection();
			};
		}

		/// <summary>
		/// Needs OnCreate to have run first, since it uses pager; calling it again replaces the
		/// adapter and rebuilds the dots.
		/// </summary>
		public void CreateImagesAdapter(List<string> images)
		{
			adapter = new ImagesAdapter(FragmentManager, images, false);
			pager.Adapter = adapter;
			SetUiPageViewController();
		}

		public override void SetLayoutResourceId(int layoutResourceId)
		{
			this.layoutResourceId = layoutResourceId;
		}

		private void SetUiPageViewController()
		{
			dots = new ImageView[adapter.Count];
			// Clears the old dots so a repeat call does not append a second set.
			llIndicator.RemoveAllViews();

			for (int i = 0; i < adapter.Count; i++)
			{
				dots[i] = new ImageView(this);
				dots[i].SetImageDrawable(Resources.GetDrawable(Resource.Drawable.rounded_circle_dot_inactive));

				LinearLayout.LayoutParams layoutp = new LinearLayout.LayoutParams(
					ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
				layoutp.SetMargins(4, 0, 4, 0);

				llIndicator.AddView(dots[i], layoutp);
			}

			// Skipped for an empty image list, where indexing the current item would be out of
			// range.
			if (dots.Length > 0)
				dots[pager.CurrentItem].SetImageDrawable(Resources.GetDrawable(Resource.Drawable.rounded_circle_dot_active));

			lastSelectedItem = pager.CurrentItem;
		}

		private void ChangeUiSelection()
		{
			// For example, with 3 pages, moving from page 0 to page 2 makes dot 0 inactive, makes
			// dot 2 active and sets lastSelectedItem to 2.
			if (pager.CurrentItem < dots.Length)
			{
				dots[lastSelectedItem].SetImageDrawable(Resources.GetDrawable(Resource.Drawable.rounded_circle_dot_inactive));
				dots[pager.CurrentItem].SetImageDrawable(Resources.GetDrawable(Resource.Drawable.rounded_circle_dot_active));
				lastSelectedItem = pager.CurrentItem;
			}
		}

	}

}
