/*
 * Lists the contents of the shared shopping cart grouped by order, or shows a "no products"
 * message when the cart is null or empty. CheckShoppingCart runs once from OnCreate. It groups the
 * cart's OrderDetail items by CodOrdine into a SortedDictionary, so groups appear in key order
 * while items keep their cart order. It then passes that dictionary to CartItemsAdapter. The
 * screen reuses the products outlet layout and its view ids.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Util;
using Zenbedex.Droid.Adapters;
using Newtonsoft.Json;

namespace Zenbedex.Droid
{

	[Activity(Label = "Carrello", Theme = "@style/SecondaryTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class CartActivity : AppCompatActivity
	{

		NestedScrollView nested;

		TextView txtNoOrders;

		RecyclerView recycler;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_products_outlet);

			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayShowTitleEnabled(true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);

			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
			{
				Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
				Window.SetStatusBarColor(Resources.GetColor(Resource.Color.colorPrimaryDark));
			}

			nested = FindViewById<NestedScrollView>(Resource.Id.nestedProducts);
			txtNoOrders = FindViewById<TextView>(Resource.Id.txtNoProducts);
			recycler = FindViewById<RecyclerView>(Resource.Id.recyclerProductsOutlet);


			CheckShoppingCart();

		}

		/// <summary>
		/// Public, so it can be called again to rebuild the list from the current cart; each call
		/// builds a new dictionary and adapter.
		/// </summary>
		public void CheckShoppingCart()
		{
			if (ZenbedexAppCenter.Instance.ShoppingCart == null || ZenbedexAppCenter.Instance.ShoppingCart.Count == 0)
			{
				nested.Visibility = ViewStates.Gone;
				txtNoOrders.Visibility = ViewStates.Visible;
			}
			else
			{
				txtNoOrders.Visibility = ViewStates.Gone;

				recycler.SetLayoutManager(new LinearLayoutManager(this));

				// For example, details with codes "B", "A", "B" yield {"A": [1 item], "B": [2
				// items in cart order]}, because the dictionary sorts by key string.
				SortedDictionary<string, System.Collections.Generic.List<OrderDetail>> Orders = new SortedDictionary<string, System.Collections.Generic.List<OrderDetail>>();

				foreach (OrderDetail detail in ZenbedexAppCenter.Instance.ShoppingCart)
				{
					if (!Orders.ContainsKey(detail.CodOrdine))
					{
						Orders.Add(detail.CodOrdine, new System.Collections.Generic.List<OrderDetail>());
					}
					// Appends to the existing list for a repeated order code, so duplicates of a
					// code share one group.
					Orders[detail.CodOrdine].Add(detail);
				}

				recycler.SetAdapter(new CartItemsAdapter(Orders, this));
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				// Up navigation simply finishes, with no transition handling.
				case Android.Resource.Id.Home:
					// app icon in action bar clicked; goto parent activity.
					this.Finish();
					return true;

				default:
					return base.OnOptionsItemSelected(item);

			}
		}

	}
}
