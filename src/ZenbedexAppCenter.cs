/*
 * Holds app-wide session state (logged-in user, shopping cart, last order, retrieval timestamps)
 * in one lazily created shared instance, and rewrites URLs to https.
 */
using System;
using Android.App;
using Newtonsoft.Json;
using Realms;
using Newtonsoft.Json.Linq;
using Android.Util;
using Android.OS;
using System.Collections.Generic;
using System.Linq;

namespace Zenbedex
{
	public class ZenbedexAppCenter
	{
		static ZenbedexAppCenter instance = null;

		public User UserLogged { get; set; }

		public static ZenbedexAppCenter Instance
		{
			get
			{
				// Created on first access; later reads return the same object, so state set
				// anywhere is shared.
				if (instance == null)
				{
					instance = new ZenbedexAppCenter();
				}

				return instance;
			}
		}
		public string PlayerId {get;set;}
		public DateTime? StoreRetrived { get; set; }
		public DateTime? CategoriesRetrived { get; set; }
		public DateTime? ConfigurationRetrived { get; set; }
		public List<OrderDetail> ShoppingCart { get; set; }
		public Order LastOrder { get; set; }
		public bool EcommerceEnabled { get; set; }
		public string InstallatioDate { get;  set; }
		public bool ShowCodeRequest { get; set; }
		public bool ShowedPromo { get; set; }
		public float ScreenDensity { get; set; }

		public static string GetSecureUrl(string url)
		{
			if (url.Contains("secondhand-store.example"))
			{
				return "https://" + url.Replace("https://", "").Replace("http://", "").Replace("www.", "");
			}
			else
			{
				return "https://" + url.Replace("https://", "").Replace("http://", "");
			}
		}

		private ZenbedexAppCenter()
		{
			
			// The cart starts empty rather than null.
			ShoppingCart = new List<OrderDetail>();
			EcommerceEnabled = true;
		}
	}
}
