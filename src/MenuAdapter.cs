/*
 * Supplies the rows of a side menu list: the constructor builds a fixed list of label and icon
 * pairs, picking entries by whether a stored user is found, and the adapter members expose that
 * list. GetView inflates the SideMenu layout for a new row, caches its icon and text views in an
 * ItemHolder stored under a tag key, and reuses that holder for recycled views. GetItemAtPosition
 * maps a position to its label so callers can tell which entry was chosen.
 */
using System;
using Android.Widget;
using Android.App;
using Android.Views;
using Android.Content.Res;

using System.Collections.Generic;
using Zenbedex.Droid;

namespace Zenbedex {
	class MenuAdapter: BaseAdapter {
		Activity Activity;
        RealmUser user;

        /// <summary>
        /// Looks up the user once, and the list is never rebuilt afterwards, so a login or logout
        /// needs a new adapter to change the entries; with a user there are 11 entries ending in
        /// Logout, without one there are 7 ending in Login/Registrati.
        /// </summary>
        public MenuAdapter(Activity activity)
        {
            Activity = activity;
            user = RealmUserModel.GetUser(false);
            Items.Add(new Item("Prodotti", Resource.Drawable.LatestProducts));
            Items.Add(new Item("Negozi", Resource.Drawable.shopGray));
            if(user != null)
                Items.Add(new Item("Card", Resource.Drawable.creditCardGray));
            if (user != null)
                Items.Add(new Item("I tuoi rimborsi", Resource.Drawable.Ticket));
            if (user != null)
                Items.Add(new Item("Oggetti in carico", Resource.Drawable.Bag));
            Items.Add(new Item("News", Resource.Drawable.bulbGray));
            if (user != null)
                Items.Add(new Item("Impatto ambientale", Resource.Drawable.pollution));
            Items.Add(new Item("Contatti", Resource.Drawable.contactUs));
            Items.Add(new Item("Invita gli amici", Resource.Drawable.Share));
            Items.Add(new Item("Info", Resource.Drawable.info));
            if (user != null)
            {
                Items.Add(new Item("Logout", Resource.Drawable.Logout));
            }
            else
                Items.Add(new Item("Login/Registrati", Resource.Drawable.Logout));
        }
		

		class Item
		{
			string ItemName;
			int IconId;
			public Item() {

			}
			public Item(string itemName, int iconId)
			{
				ItemName = itemName;
				IconId = iconId;
			}


			public string getItemName() { return ItemName; }
			public int getIconId() { return IconId; }

			public void setItemName(string itemName) { ItemName = itemName; }
			public void setIconId(int iconId) { IconId = iconId; }
		}
		
		class ItemHolder : Java.Lang.Object {
			ImageView ImgItemIcon;
			TextView TxtItemName;
			public ItemHolder() {

			}
			public TextView getTxtItemName() { return TxtItemName; }
			public ImageView getImgItemIcon() { return ImgItemIcon; }


			public void setTxtItemName(TextView TxtItemName) { this.TxtItemName = TxtItemName; }
			public void setImgItemIcon(ImageView ImgItemIcon) { this.ImgItemIcon = ImgItemIcon; }
		}

		/// <summary>
		/// Its initializer runs before the constructor body, so the Add calls there always have a
		/// list.
		/// </summary>
		List<Item> Items = new List<Item>();

		public override long GetItemId (int position)
		{
			return 0;
		}
		
		public override int Count {
			get { return Items.Count; }
		}

		public override Java.Lang.Object GetItem (int position)
		{
			return null;
		}

        public string GetItemAtPosition(int position)
        {
            // A position at or past Count yields the first entry's label, for example position 11
            // in the 11-entry menu gives Prodotti.
            if (position >= Items.Count)
            {
                return Items[0].getItemName();
            }
            return Items[position].getItemName();
        }

		public override Android.Views.View GetView (int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
		{
			ItemHolder holder;

			if (convertView == null) {
				holder = new ItemHolder ();
				convertView = Activity.LayoutInflater.Inflate (Resource.Layout.SideMenu, null, true);
                    holder.setImgItemIcon(convertView.FindViewById<ImageView>(Resource.Id.imgItemIconSlideMenu));
                holder.setTxtItemName(convertView.FindViewById<TextView>(Resource.Id.txtItemNameSlideMenu));

				// Tagging the holder under a resource key lets the else branch below get it back
				// without searching the view again.
				convertView.SetTag (Resource.Id.ItemHolderTagKey, holder);
			}
			else 
			holder =convertView.GetTag (Resource.Id.ItemHolderTagKey) as ItemHolder;	


			if (Items[position]!=null) {
				holder.getTxtItemName ().Text = Items[position].getItemName();
				holder.getImgItemIcon ().SetImageDrawable (Activity.Resources.GetDrawable (Items[position].getIconId()));
			} 
			return convertView;
		}
	}
}
