// Stand-in for the shop server's database: the records that data.json is read into, named as the app's JSON reads them.
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ShopServer
{
    public class ShopData
    {
        public List<ShopUser> Users { get; set; } = new List<ShopUser>();
        public List<ShopCard> Cards { get; set; } = new List<ShopCard>();
        public List<Category> Categories { get; set; } = new List<Category>();
        public List<Region> Regions { get; set; } = new List<Region>();
        public List<Store> Stores { get; set; } = new List<Store>();
        public List<StoreVote> StoreVotes { get; set; } = new List<StoreVote>();
        public List<Item> Items { get; set; } = new List<Item>();
        public List<News> News { get; set; } = new List<News>();
        public List<Transaction> Transactions { get; set; } = new List<Transaction>();
        public List<PromoEvent> PromoEvents { get; set; } = new List<PromoEvent>();
    }

    /// <summary>
    /// The profile as the app's User reads it (its Card is added when answering), plus the e-mail.
    /// </summary>
    public class UserProfile
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string RagioneSocial { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Gender { get; set; }
        public string Photo { get; set; }
        public string FiscalCode { get; set; }
        public string VatNumber { get; set; }
        public string Address { get; set; }
        public string Town { get; set; }
        public string Zip { get; set; }
        public string Nazione { get; set; }
        public string City { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string RagioneSocialeS { get; set; }
        public string NomeS { get; set; }
        public string CognomeS { get; set; }
        public string IndirizzoS { get; set; }
        public string ComuneS { get; set; }
        public string CittaS { get; set; }
        public string CapS { get; set; }
        public string NazioneS { get; set; }
        public DateTime LastAccess { get; set; }
        public DateTime RegistrationDate { get; set; }
        public string FacebookId { get; set; }
        public bool ConfirmedPassword { get; set; }
    }

    /// <summary>
    /// A stored user: the profile and the Facebook token that signs it in (never sent back).
    /// </summary>
    public class ShopUser : UserProfile
    {
        public string FacebookToken { get; set; }
    }

    public class ShopCard
    {
        public int Id { get; set; }
        public string CardId { get; set; }
        public int Type { get; set; }
        public string FiscalCode { get; set; }
        public int? UserId { get; set; }
        public List<CardMovement> Movements { get; set; } = new List<CardMovement>();
    }

    public class CardMovement
    {
        public DateTime Date { get; set; }
        public string Ora { get; set; }
        /// <summary>Initials of the store where the points were earned.</summary>
        public string Store { get; set; }
        public int Punti { get; set; }
        public string Tst { get; set; }
    }

    public class Category
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }

    public class Region
    {
        [JsonPropertyName("idNation")]
        public string IdNation { get; set; }
        public string IdRegion { get; set; }
        public string Description { get; set; }
        public List<Province> Provinces { get; set; } = new List<Province>();
    }

    public class Province
    {
        public int IDProvincia { get; set; }
        public string Description { get; set; }
        public string IdRegion { get; set; }
        public string Code { get; set; }
    }

    public class Store
    {
        public int IdZenbedex { get; set; }
        public string Initials { get; set; }
        public string Description { get; set; }
        public string Email { get; set; }
        public string Site { get; set; }
        public string BusinessName { get; set; }
        public string City { get; set; }
        /// <summary>The province code (Province.Code) where the store is.</summary>
        public string Country { get; set; }
        public string Address { get; set; }
        public string ZipCode { get; set; }
        public string Telephone { get; set; }
        public string Fax { get; set; }
        public string VATNumber { get; set; }
        public int Disabled { get; set; }
        public string CreationDate { get; set; }
        public int CountNews { get; set; }
        public int CountProducts { get; set; }
        public string REACode { get; set; }
        public string ShareCapital { get; set; }
        public int Oggice { get; set; }
        public int Bazar { get; set; }
        public int MetalBank { get; set; }
        public int ZenbedexUsato { get; set; }
        public string FacebookPage { get; set; }
        public bool SyncEnabled { get; set; }
        public string Longitude { get; set; }
        public string Latitude { get; set; }
        public string Analytics { get; set; }
        public int Vendibile { get; set; }
        public string Paypal { get; set; }
        public string BancaSella { get; set; }
        public bool EbayEnabled { get; set; }
        public bool VidimatoEnabled { get; set; }
        public bool IUX { get; set; }
        public bool FonderieDOro { get; set; }
        public bool UsatoFirmato { get; set; }
        public bool CinqueStelle { get; set; }
        public bool FesteDelRiuso { get; set; }
        public string DemoSite { get; set; }
        public StoreDetail Details { get; set; }
        public float? StoreRate { get; set; }
        public string Lun_M { get; set; }
        public string Lun_P { get; set; }
        public string Mar_M { get; set; }
        public string Mar_P { get; set; }
        public string Mer_M { get; set; }
        public string Mer_P { get; set; }
        public string Gio_M { get; set; }
        public string Gio_P { get; set; }
        public string Ven_M { get; set; }
        public string Ven_P { get; set; }
        public string Sab_M { get; set; }
        public string Sab_P { get; set; }
        public string Dom_M { get; set; }
        public string Dom_P { get; set; }
        public string NoteChiusura { get; set; }
        public bool RaccoltaPunti { get; set; }
    }

    public class StoreDetail
    {
        public int IDDettaglio { get; set; }
        public int IdStore { get; set; }
        public string HomeDescription { get; set; }
        public string ImageHome { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string MapDescription { get; set; }
        public string ImageMap { get; set; }
        public string Skype { get; set; }
        public string ImageContacts { get; set; }
        public string InvoiceDescription { get; set; }
        public string InvoiceImage { get; set; }
    }

    public class StoreVote
    {
        public int IdZenbedex { get; set; }
        public int UserId { get; set; }
        public int Vote { get; set; }
    }

    public class ItemImage
    {
        public int Id { get; set; }
        public int IdProdotto { get; set; }
        public string FileName { get; set; }
        public int ItemType { get; set; }
        public int TypeCut { get; set; }
        public int IdColor { get; set; }
    }

    public class Item
    {
        public List<ItemImage> Images { get; set; } = new List<ItemImage>();
        public int IdProdotto { get; set; }
        public int IdZenbedex { get; set; }
        public int IdCategory { get; set; }
        public int ZenbedexBazar { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public double Price { get; set; }
        public DateTime InsertDate { get; set; }
        public string Height { get; set; }
        public string Depth { get; set; }
        public string Width { get; set; }
        public string Name { get; set; }
        public string ExtendedDescription { get; set; }
        public string Taglia { get; set; }
        public int Promo { get; set; }
        public bool ShowCase { get; set; }
        public double PromoPrice { get; set; }
        public bool PromoEvent { get; set; }
        public int Enabled { get; set; }
        public double Weight { get; set; }
        public int idScatola { get; set; }
        public int SignedUsed { get; set; }
        public decimal SpeseExtra { get; set; }
        public bool RitirabilePressoZenbedex { get; set; }
        public bool SpedizioneInItalia { get; set; }
    }

    public class News
    {
        public int IdNews { get; set; }
        public int IdZenbedex { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        /// <summary>1 for national news, 0 for a store's own.</summary>
        public int National { get; set; }
        public DateTime InsertDate { get; set; }
        public string Image { get; set; }
        public string Attachment { get; set; }
    }

    public class Transaction
    {
        public string TaxCode { get; set; }
        public decimal Refund { get; set; }
        public bool? Refunded { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        [JsonPropertyName("climate_change")]
        public decimal ClimateChange { get; set; }
        [JsonPropertyName("resources")]
        public decimal Resources { get; set; }
        [JsonPropertyName("human_health")]
        public decimal HumanHealth { get; set; }
        [JsonPropertyName("riduzione_danneggiamento_ecosistemi")]
        public decimal EcosystemDamageReduction { get; set; }
        public decimal Acidification { get; set; }
        public decimal MarineEutrophication { get; set; }
        public decimal MineralFossilResourceDepletion { get; set; }
        public decimal ParticulateMatter { get; set; }
        public bool Notified { get; set; }
        public string SiglaZenbedex { get; set; }
        public int? Quantity { get; set; }
        public string Status { get; set; }
        public DateTime? StatusChange { get; set; }
    }

    public class PromoEvent
    {
        [JsonPropertyName("id")]
        public long IdPromoEvent { get; set; }
        public string ImageBanner { get; set; }
        public string ImageShowcase { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public string TextColor { get; set; }
        public int PercPromo { get; set; }
    }

    /// <summary>
    /// One line of a cart order, as the app's OrderDetail reads it.
    /// </summary>
    public class OrderDetail
    {
        public string CodOrdine { get; set; }
        public int IdProdotto { get; set; }
        public string Title { get; set; }
        public double Price { get; set; }
        public int IdZenbedex { get; set; }
        public string StoreName { get; set; }
        public bool RitirabilePressoZenbedex { get; set; }
        public bool SpedizioneInItalia { get; set; }
    }

    /// <summary>
    /// A user's order at one store: open (the cart) until booked. Answered as the app's Order.
    /// </summary>
    public class Order
    {
        public string CodOrdine { get; set; }
        public double Total { get; set; }
        public bool Ritiro { get; set; }
        public bool Spedizione { get; set; }
        public List<OrderDetail> Items { get; set; } = new List<OrderDetail>();
        public DateTime Date { get; set; }
        [JsonIgnore]
        public int UserId { get; set; }
        [JsonIgnore]
        public int IdZenbedex { get; set; }
        [JsonIgnore]
        public bool Booked { get; set; }
    }
}
