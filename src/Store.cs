/*
 * Store is a Realm-persisted record that Json.NET fills from JSON through the JsonProperty names,
 * holding a shop's contact data, integer and boolean flags, coordinates stored as text and opening
 * hours split into morning and afternoon fields per weekday. Hours joins those fourteen fields
 * into one map keyed by DayOfWeek. GetImage builds an image URL from Site and the nested Details.
 * GetDistance and CalculateDistanceFrom parse the stored coordinates and differ only in what they
 * return when parsing fails. Clone copies the properties into a new Store that is not attached to
 * any realm, cloning Details as well.
 */
using Newtonsoft.Json;
using Realms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenbedex
{
	/// <summary>
	/// AllMembers keeps every member through linking, so serializers and Realm can still reach
	/// properties that are only used through reflection.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class Store : RealmObject, ICloneable
	{
		[JsonProperty("IdZenbedex")]
		[Preserve]
		public int IdZenbedex { get; set; }

		[JsonProperty("Initials")]
		[Preserve]
		public string Initials { get; set; }

		[JsonProperty("Description")]
		[Preserve]
		public string Description { get; set; }

		[JsonProperty("Email")]
		[Preserve]
		public string Email { get; set; }

		[JsonProperty("Site")]
		[Preserve]
		public string Site { get; set; }

		[JsonProperty("BusinessName")]
		[Preserve]
		public string BusinessName { get; set; }

		[JsonProperty("City")]
		[Preserve]
		public string City { get; set; }

		[JsonProperty("Country")]
		[Preserve]
		public string Country { get; set; }

		[JsonProperty("Address")]
		[Preserve]
		public string Address { get; set; }

		[JsonProperty("ZipCode")]
		[Preserve]
		public string ZipCode { get; set; }

		[JsonProperty("Telephone")]
		[Preserve]
		public string Telephone { get; set; }

		[JsonProperty("Fax")]
		[Preserve]
		public string Fax { get; set; }

		[JsonProperty("VATNumber")]
		[Preserve]
		public string VATNumber { get; set; }

		[JsonProperty("Disabled")]
		[Preserve]
		public int Disabled { get; set; }

		[JsonProperty("CreationDate")]
		[Preserve]
		public string CreationDate { get; set; }

		[JsonProperty("CountNews")]
		[Preserve]
		public int CountNews { get; set; }

		[JsonProperty("CountProducts")]
		[Preserve]
		public int CountProducts { get; set; }

		[JsonProperty("REACode")]
		[Preserve]
		public string REACode { get; set; }

		[JsonProperty("ShareCapital")]
		[Preserve]
		public string ShareCapital { get; set; }

		[JsonProperty("Oggice")]
		[Preserve]
		public int Oggice { get; set; }

		[JsonProperty("Bazar")]
		[Preserve]
		public int Bazar { get; set; }

		[JsonProperty("MetalBank")]
		[Preserve]
		public int MetalBank { get; set; }

		[JsonProperty("ZenbedexUsato")]
		[Preserve]
		public int ZenbedexUsato { get; set; }

		[JsonProperty("FacebookPage")]
		[Preserve]
		public string FacebookPage { get; set; }

		[JsonProperty("SyncEnabled")]
		[Preserve]
		public bool SyncEnabled { get; set; }

		[JsonProperty("Longitude")]
		[Preserve]
		public string Longitude { get; set; }

		[JsonProperty("Latitude")]
		[Preserve]
		public string Latitude { get; set; }

		[JsonProperty("Analytics")]
		[Preserve]
		public string Analytics { get; set; }

		[JsonProperty("Vendibile")]
		[Preserve]
		public int Vendibile { get; set; }

		[JsonProperty("Paypal")]
		[Preserve]
		public string Paypal { get; set; }

		[JsonProperty("BancaSella")]
		[Preserve]
		public string BancaSella { get; set; }

		[JsonProperty("EbayEnabled")]
		[Preserve]
		public bool EbayEnabled { get; set; }

		[JsonProperty("VidimatoEnabled")]
		[Preserve]
		public bool VidimatoEnabled { get; set; }

		[JsonProperty("IUX")]
		[Preserve]
		public bool IUX { get; set; }

		[JsonProperty("FonderieDOro")]
		[Preserve]
		public bool FonderieDOro { get; set; }

		[JsonProperty("UsatoFirmato")]
		[Preserve]
		public bool UsatoFirmato { get; set; }

		[JsonProperty("CinqueStelle")]
		[Preserve]
		public bool CinqueStelle { get; set; }

		[JsonProperty("FesteDelRiuso")]
		[Preserve]
		public bool FesteDelRiuso { get; set; }

		[JsonProperty("DemoSite")]
		[Preserve]
		public string DemoSite { get; set; }

		/// <summary>
		/// Nested object that GetImage reads for ImageHome and that Clone copies through its own
		/// Clone rather than sharing the reference.
		/// </summary>
		[JsonProperty("Details")]
		[Preserve]
		public StoreDetail Details { get; set; }

		/// <summary>
		/// Nullable, so a missing or null rate in the JSON stays null instead of becoming 0.
		/// </summary>
		[JsonProperty("StoreRate")]
		[Preserve]
		public float? StoreRate { get; set; }

		/// <summary>
		/// The fourteen hour properties and the two after them have no JsonProperty, so Json.NET
		/// matches them by property name.
		/// </summary>
		[Preserve]
		public string Lun_M { get; set; }

		[Preserve]
		public string Lun_P { get; set; }

		[Preserve]
		public string Mar_M { get; set; }

		[Preserve]
		public string Mar_P { get; set; }

		[Preserve]
		public string Mer_M { get; set; }

		[Preserve]
		public string Mer_P { get; set; }

		[Preserve]
		public string Gio_M { get; set; }

		[Preserve]
		public string Gio_P { get; set; }

		[Preserve]
		public string Ven_M { get; set; }

		[Preserve]
		public string Ven_P { get; set; }

		[Preserve]
		public string Sab_M { get; set; }

		[Preserve]
		public string Sab_P { get; set; }

		[Preserve]
		public string Dom_M { get; set; }

		[Preserve]
		public string Dom_P { get; set; }

		[Preserve]
		public string NoteChiusura { get; set; }

		[Preserve]
		public bool RaccoltaPunti { get; set; }

		/// <summary>
		/// The getter has no setter and builds a new dictionary on every read, so changes to the
		/// returned map are never written back to the hour properties.
		/// </summary>
		public Dictionary<DayOfWeek, string> Hours
		{
			get
			{
				// Each value is the morning text and the afternoon text, each passed through
				// ToSpecialString(13, ""), joined by a tab, so a view can split the two halves of
				// the day on that tab.
				Dictionary<DayOfWeek, string> openingHours = new Dictionary<DayOfWeek, string>();
				// Seven distinct keys are added once each, so Add never meets a duplicate key and
				// the map always has exactly seven entries.
				openingHours.Add(DayOfWeek.Monday, Lun_M.ToSpecialString(13, "") + "\t" + Lun_P.ToSpecialString(13, ""));
				openingHours.Add(DayOfWeek.Tuesday, Mar_M.ToSpecialString(13, "") + "\t" + Mar_P.ToSpecialString(13, ""));
				openingHours.Add(DayOfWeek.Wednesday, Mer_M.ToSpecialString(13, "") + "\t" + Mer_P.ToSpecialString(13, ""));
				openingHours.Add(DayOfWeek.Thursday, Gio_M.ToSpecialString(13, "") + "\t" + Gio_P.ToSpecialString(13, ""));
				openingHours.Add(DayOfWeek.Friday, Ven_M.ToSpecialString(13, "") + "\t" + Ven_P.ToSpecialString(13, ""));
				openingHours.Add(DayOfWeek.Saturday, Sab_M.ToSpecialString(13, "") + "\t" + Sab_P.ToSpecialString(13, ""));
				openingHours.Add(DayOfWeek.Sunday, Dom_M.ToSpecialString(13, "") + "\t" + Dom_P.ToSpecialString(13, ""));
				return openingHours;
			}
		}

		/// <summary>
		/// Verifica se questo zenbedex dispone di una versione ecommerce
		/// </summary>
		/// <returns><c>true</c> se dispone di ecommerce, altrimenti <c>false</c></returns>
		public bool CheckEcommerce()
		{
			// Any nonzero value counts as e-commerce, so 1, 2 and -1 all return true and only 0
			// returns false.
			if (this.Vendibile != 0)
				return true;
			else
				return false;
		}

		public string GetImage()
		{
			// A missing Details, an empty ImageHome or an empty Site each give null rather than a
			// partial URL, so callers must handle null.
			if (this.Details == null || string.IsNullOrEmpty(Details.ImageHome) || string.IsNullOrEmpty(Site))
				return null;
			// EscapeDataString turns "shop front.jpg" into "shop%20front.jpg" and a '/' into "%2F",
			// so ImageHome is only a file name under /images/home/.
			return ZenbedexAppCenter.GetSecureUrl(Site) + "/images/home/" + Uri.EscapeDataString(Details.ImageHome);
		}

		/// <summary>
		/// Both coordinates must parse with invariant culture, so "45.46" is read as a number but
		/// "45,46" is not; if either fails, the method returns 0, which cannot be told apart from a
		/// store at the caller's exact position.
		/// </summary>
		public double GetDistance(double latitude, double longitude)
		{
			double lat = 0;
			double lon = 0;
			// Because || short-circuits, Longitude is only parsed once Latitude has parsed.
			if (!double.TryParse(Latitude, NumberStyles.Any, CultureInfo.InvariantCulture, out lat) || !double.TryParse(Longitude, NumberStyles.Any, CultureInfo.InvariantCulture, out lon))
				return 0;

			var loc1 = new GeoCoordinatePortable.GeoCoordinate(latitude, longitude);
			// The strings are parsed a second time here, and the lat and lon values from the check
			// above are not used.
			var loc2 = new GeoCoordinatePortable.GeoCoordinate(double.Parse(Latitude, CultureInfo.InvariantCulture), double.Parse(Longitude, CultureInfo.InvariantCulture));
			return loc1.GetDistanceTo(loc2);
		}

		/// <summary>
		/// Calcola la distanza in metri tra il negozio attuale e la posizione data
		/// </summary>
		/// <param name="latitude">Latitudine della posizione nella quale viene calcolata la distanza</param>
		/// <param name="longitude">Longitudine della posizione nella quale viene calcolata la distanza</param>
		/// <returns>La distanza in metri</returns>
		internal double CalculateDistanceFrom(double? latitude, double? longitude)
		{
			double destLat, destLong;
			// The single | makes both TryParse calls run even when the first fails; with Latitude
			// "45.46" and Longitude "" the result is double.MaxValue, which puts such stores last
			// when sorting by distance.
			if (!double.TryParse(this.Longitude, NumberStyles.Any, CultureInfo.InvariantCulture, out destLong) | !double.TryParse(this.Latitude, NumberStyles.Any, CultureInfo.InvariantCulture, out destLat))
				return double.MaxValue;

			// Reading .Value throws InvalidOperationException when either argument is null, so
			// callers must pass both coordinates.
			var loc1 = new GeoCoordinatePortable.GeoCoordinate(latitude.Value, longitude.Value);
			var loc2 = new GeoCoordinatePortable.GeoCoordinate(destLat, destLong);
			return loc1.GetDistanceTo(loc2);
		}

		/// <summary>
		/// Hours is not copied because it is computed from the hour properties that are copied.
		/// Strings are shared by reference, which is harmless because they are immutable. Details
		/// is cloned, and a null Details stays null through the ?. operator.
		/// </summary>
		public object Clone()
		{
			return new Store
			{
				Address = this.Address,
				Analytics = this.Analytics,
				BancaSella = this.BancaSella,
				Bazar = this.Bazar,
				BusinessName = this.BusinessName,
				Description = this.Description,
				Details = this.Details?.Clone() as StoreDetail,
				CinqueStelle = this.CinqueStelle,
				City = this.City,
				CountNews = this.CountNews,
				CountProducts = this.CountProducts,
				Country = this.Country,
				CreationDate = this.CreationDate,
				DemoSite = this.DemoSite,
				Disabled = this.Disabled,
				EbayEnabled = this.EbayEnabled,
				Email = this.Email,
				FacebookPage = this.FacebookPage,
				Fax = this.Fax,
				FesteDelRiuso = this.FesteDelRiuso,
				FonderieDOro = this.FonderieDOro,
				IdZenbedex = this.IdZenbedex,
				Initials = this.Initials,
				StoreRate = this.StoreRate,
				IUX = this.IUX,
				Latitude = this.Latitude,
				Longitude = this.Longitude,
				ZenbedexUsato = this.ZenbedexUsato,
				MetalBank = this.MetalBank,
				Oggice = this.Oggice,
				Paypal = this.Paypal,
				REACode = this.REACode,
				ShareCapital = this.ShareCapital,
				Site = this.Site,
				SyncEnabled = this.SyncEnabled,
				Telephone = this.Telephone,
				UsatoFirmato = this.UsatoFirmato,
				VATNumber = this.VATNumber,
				Vendibile = this.Vendibile,
				VidimatoEnabled = this.VidimatoEnabled,
				ZipCode = this.ZipCode,
				Lun_M = this.Lun_M,
				Lun_P = this.Lun_P,
				Mar_P = this.Mar_P,
				Mar_M = this.Mar_M,
				Mer_M = this.Mer_M,
				Mer_P = this.Mer_P,
				Gio_M = this.Gio_M,
				Gio_P = this.Gio_P,
				Ven_M = this.Ven_M,
				Ven_P = this.Ven_P,
				Dom_M = this.Dom_M,
				Dom_P = this.Dom_P,
				NoteChiusura = this.NoteChiusura,
				Sab_M = this.Sab_M,
				Sab_P = this.Sab_P,
				RaccoltaPunti = this.RaccoltaPunti
			};
		}

		/// <summary>
		/// Realm and Json.NET both create instances through this public parameterless constructor
		/// before setting properties.
		/// </summary>
		[Preserve]
		public Store()
		{
		}
	}
}
