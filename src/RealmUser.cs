/*
 * Holds the signed-in user's profile and loyalty card as Realm objects, plus UserCard, the plain
 * shape in which the server sends the card. RealmUser.Copy builds a new RealmUser from a server
 * User field by field. It also builds a new RealmUserCard from a UserCard, so both objects stay
 * unmanaged until they are added to a realm.
 */
using System;
using Realms;

namespace Zenbedex
{
    /// <summary>
    /// The signed-in user as stored on the device, with the fields RealmUserModel copies.
    /// </summary>
    public class RealmUser : RealmObject
    {
        public int Id { get; set; }
        /// <summary>
        /// Copy always sets this to true.
        /// </summary>
        public bool Available { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Copy stores the User's Password as it is, with no change.
        /// </summary>
        public string Password { get; set; }
        public string RagioneSocial { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Nullable, unlike LastAccess and RegistrationDate, so a user without a birth date can be
        /// stored.
        /// </summary>
        public DateTimeOffset? BirthDate { get; set; }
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
        /// <summary>
        /// This and the seven properties after it, all ending in S, are copied one to one from the
        /// User properties of the same name.
        /// </summary>
        public string RagioneSocialeS { get; set; }
        public string NomeS { get; set; }
        public string CognomeS { get; set; }
        public string IndirizzoS { get; set; }
        public string ComuneS { get; set; }
        public string CittaS { get; set; }
        public string CapS { get; set; }
        public string NazioneS { get; set; }
        /// <summary>
        /// Copy stamps this with DateTimeOffset.Now, so it records the device's local time and
        /// offset at the moment of copying, not any value from the server.
        /// </summary>
        public DateTimeOffset LastAccess { get; set; }
        public DateTimeOffset RegistrationDate { get; set; }
        public string FacebookId { get; set; }
        /// <summary>
        /// Null when the server user has no card; otherwise it holds a new RealmUserCard built by
        /// Copy.
        /// </summary>
        public RealmUserCard Card { get; set; }

        /// <summary>
        /// A new, unmanaged and available user with the server user's fields, last accessed now.
        /// </summary>
        public static RealmUser Copy(User user)
        {
            // For example, a User whose Card is null gives a RealmUser with a null Card. A User
            // whose Card has CardId, Type, Id and UserId set gives a new RealmUserCard with those
            // four values. Every other field is assigned directly, except Available and
            // LastAccess, which Copy sets itself.
            return new RealmUser
            {
                Id = user.Id,
                Available = true,
                UserName = user.UserName,
                Password = user.Password,
                RagioneSocial = user.RagioneSocial,
                Name = user.Name,
                LastName = user.LastName,
                BirthDate = user.BirthDate,
                Gender = user.Gender,
                Photo = user.Photo,
                FiscalCode = user.FiscalCode,
                VatNumber = user.VatNumber,
                Address = user.Address,
                Town = user.Town,
                Zip = user.Zip,
                Nazione = user.Nazione,
                City = user.City,
                Phone = user.Phone,
                Mobile = user.Mobile,
                Fax = user.Fax,
                RagioneSocialeS = user.RagioneSocialeS,
                NomeS = user.NomeS,
                CognomeS = user.CognomeS,
                IndirizzoS = user.IndirizzoS,
                ComuneS = user.ComuneS,
                CittaS = user.CittaS,
                CapS = user.CapS,
                NazioneS = user.NazioneS,
                LastAccess = DateTimeOffset.Now,
                RegistrationDate = user.RegistrationDate,
                FacebookId = user.FacebookId,
                Card = user.Card == null ? null : new RealmUserCard
                {
                    CardId = user.Card.CardId,
                    Type = user.Card.Type,
                    Id = user.Card.Id,
                    UserId = user.Card.UserId
                }
            };
        }
    }

    /// <summary>
    /// The loyalty card stored with the user; Type 1 is the "now" card, any other the "premier".
    /// </summary>
    public class RealmUserCard : RealmObject
    {
        /// <summary>
        /// Same four fields as UserCard; Copy moves each value across unchanged.
        /// </summary>
        public string CardId { get; set; }
        public int Type { get; set; }
        public int Id { get; set; }
        public int UserId { get; set; }
    }

    /// <summary>
    /// The user's card as the server sends it.
    /// </summary>
    public class UserCard
    {
        /// <summary>
        /// A plain class rather than a RealmObject, so it is never stored as it is; Copy turns it
        /// into a RealmUserCard.
        /// </summary>
        public string CardId { get; set; }
        public int Type { get; set; }
        public int Id { get; set; }
        public int UserId { get; set; }
    }
}
