/*
 * Stores and reads user records in a Realm database, and each method gets its own handle from
 * DBContext.GetDBFromCore(). PutUser inserts a user or, when one with the same Id exists,
 * overwrites the stored record field by field. GetUser returns an unmanaged copy of the most
 * recently accessed user. DeleteUser and DeleteAllUser remove one user or all of them. PutUser and
 * GetUser both rebuild BirthDate as midnight UTC and copy Card into a new RealmUserCard, so stored
 * and returned users share the same date shape.
 */
using System;
using System.Linq;
using Realms;

namespace Zenbedex
{
    /// <summary>
    /// Classe per gestire il db degli user
    /// </summary>
	public static class RealmUserModel
	{
        /// <summary>
        /// Metodo per inserire un user nel db
        /// </summary>
        /// <param name="user">entità user con i dati</param>
        /// <returns>true se l'inserimento è andato a buon fine</returns>
		public static bool PutUser(RealmUser user)
		{
            // Stays false unless the whole write finishes without throwing, so callers get false
            // for any failure inside the try.
            bool result = false;

            var ctx = DBContext.GetDBFromCore();

            // The lookup by Id decides between inserting and updating, so a repeated Id updates
            // the stored record instead of adding a second one.
            var existingUser = ctx.All<RealmUser>().FirstOrDefault(u => u.Id == user.Id);

            try
            {               
                if (existingUser == null)
                {
                    // For a new user, Add with update set to false stores the passed object itself
                    // in the database inside a single write.
                    ctx.Write(() =>
                    {
                        ctx.Add(user, false);
                    });
                }
                else
                {
                    // The stored object is managed, so it can only be changed inside a write
                    // transaction. The transaction is committed after every field is copied, and
                    // disposing it without Commit rolls the changes back.
                    using (var transaction = ctx.BeginWrite())
                    {
                        existingUser.Address = user.Address;
                        // Keeps only the calendar date at midnight UTC, taking Year, Month and Day
                        // as they read in the value's own offset. For example, 1990-05-17 23:30
                        // +02:00 is stored as 1990-05-17 00:00 +00:00. A null incoming BirthDate
                        // leaves the stored one unchanged.
                        if (user.BirthDate.HasValue)
                            existingUser.BirthDate = new DateTimeOffset(user.BirthDate.Value.Year, user.BirthDate.Value.Month, user.BirthDate.Value.Day, 0, 0, 0, TimeSpan.Zero);
                        existingUser.CapS = user.CapS;
                        existingUser.Available = user.Available;
                        // A new RealmUserCard is built from the four card fields instead of
                        // assigning user.Card itself. A null incoming card leaves the stored card
                        // as it was.
                        if (user.Card != null)
                        {
                            RealmUserCard card = new RealmUserCard();
                            card.CardId = user.Card.CardId;
                            card.Id = user.Card.Id;
                            card.Type = user.Card.Type;
                            card.UserId = user.Card.UserId;
                            existingUser.Card = card;
                        }
                        existingUser.CittaS = user.CittaS;
                        existingUser.City = user.City;
                        existingUser.CognomeS = user.CognomeS;
                        existingUser.ComuneS = user.ComuneS;
                        existingUser.FacebookId = user.FacebookId;
                        existingUser.Fax = user.Fax;
                        existingUser.FiscalCode = user.FiscalCode;
                        existingUser.Gender = user.Gender;
                        existingUser.Id = user.Id;
                        existingUser.IndirizzoS = user.IndirizzoS;
                        existingUser.LastAccess = user.LastAccess;
                        existingUser.LastName = user.LastName;
                        existingUser.Mobile = user.Mobile;
                        existingUser.Name = user.Name;
                        existingUser.Nazione = user.Nazione;
                        existingUser.NazioneS = user.NazioneS;
                        existingUser.NomeS = user.NomeS;
                        existingUser.Password = user.Password;
                        existingUser.Phone = user.Phone;
                        existingUser.Photo = user.Photo;
                        existingUser.RagioneSocial = user.RagioneSocial;
                        existingUser.RagioneSocialeS = user.RagioneSocialeS;
                        existingUser.RegistrationDate = user.RegistrationDate;
                        existingUser.Town = user.Town;
                        existingUser.UserName = user.UserName;
                        existingUser.VatNumber = user.VatNumber;
                        existingUser.Zip = user.Zip;

                        transaction.Commit();
                    }
                }

                // Reached only after the insert or the commit has completed.
                result = true;
            }
            catch (Exception e)
            {
                e.GetBaseException();
            }

            return result;
		}

        /// <summary>
        /// Metodo per tornare l'utente corrente
        /// </summary>
        /// <param name="lastNotAvailableUser">se a true viene cercato l'ultimo utente, anche spento</param>
        /// <returns>entità dell'utente corrente</returns>
		public static RealmUser GetUser(bool lastNotAvailableUser = false)
		{
			var ctx = DBContext.GetDBFromCore();
            RealmUser user;
			// Both branches pick the user with the latest LastAccess. The flag only decides
			// whether users with Available false may be chosen.
			if (lastNotAvailableUser)
			{
				user = ctx.All<RealmUser>().OrderByDescending(t => t.LastAccess).FirstOrDefault();
			}
			else
			{
                user = ctx.All<RealmUser>().Where(u => u.Available == true).OrderByDescending(t => t.LastAccess).FirstOrDefault();
			}


            if (user != null)
            {
                // Builds a new, unmanaged RealmUser field by field, so changes callers make to it
                // do not reach the database until it is passed back to PutUser.
                RealmUser result = new RealmUser();
                result.Address = user.Address;
                // Available is forced to true in the copy, even when the flag let an unavailable
                // user be selected.
                result.Available = true;
                // Uses the same midnight UTC normalization as PutUser, so a date read back matches
                // the form it was stored in.
                if (user.BirthDate.HasValue)
                    result.BirthDate = new DateTimeOffset(user.BirthDate.Value.Year, user.BirthDate.Value.Month, user.BirthDate.Value.Day, 0, 0, 0, TimeSpan.Zero);
                result.CapS = user.CapS;
                // The card is copied into a fresh RealmUserCard, so the returned user shares no
                // object with the stored one.
                if (user.Card != null)
                {
                    RealmUserCard card = new RealmUserCard();
                    card.CardId = user.Card.CardId;
                    card.Id = user.Card.Id;
                    card.Type = user.Card.Type;
                    card.UserId = user.Card.UserId;
                    result.Card = card;
                }
                result.CittaS = user.CittaS;
                result.City = user.City;
                result.CognomeS = user.CognomeS;
                result.ComuneS = user.ComuneS;
                result.FacebookId = user.FacebookId;
                result.Fax = user.Fax;
                result.FiscalCode = user.FiscalCode;
                result.Gender = user.Gender;
                result.Id = user.Id;
                result.IndirizzoS = user.IndirizzoS;
                result.LastAccess = user.LastAccess;
                result.LastName = user.LastName;
                result.Mobile = user.Mobile;
                result.Name = user.Name;
                result.Nazione = user.Nazione;
                result.NazioneS = user.NazioneS;
                result.NomeS = user.NomeS;
                result.Password = user.Password;
                result.Phone = user.Phone;
                result.Photo = user.Photo;
                result.RagioneSocial = user.RagioneSocial;
                result.RagioneSocialeS = user.RagioneSocialeS;
                result.RegistrationDate = user.RegistrationDate;
                result.Town = user.Town;
                result.UserName = user.UserName;
                result.VatNumber = user.VatNumber;
                result.Zip = user.Zip;

                return result;
            }

            // Null when no user matches, for example when the table is empty or, without the flag,
            // when no user is marked Available.
            return null;
		}
        /// <summary>
        /// Metodo per pulire il db degli user
        /// </summary>
        /// <returns>true se la pulizia è andata a buon fine</returns>
		public static bool DeleteAllUser()
		{
			var ctx = DBContext.GetDBFromCore();
			// Removes every RealmUser in one transaction. This write is not wrapped in try, so an
			// exception reaches the caller, and true is returned only after the commit.
			using (var transaction = ctx.BeginWrite())
			{
				ctx.RemoveAll<RealmUser>();
				transaction.Commit();
			}
			return true;
		}

        /// <summary>
        /// Metodo per rimuovere un utente specifico
        /// </summary>
        /// <param name="id">id univoco dell'utente</param>
        /// <returns>true se la rimozione è andata a buon fine</returns>
        public static bool DeleteUser(int id)
		{
            bool res = false;

            var ctx = DBContext.GetDBFromCore();
            // The lookup by Id runs outside the try, while the removal below runs inside it, so a
            // failed removal yields false instead of throwing.
            var existingUser = ctx.All<RealmUser>().FirstOrDefault(u => u.Id == id);

            try
            {
                using (var transaction = ctx.BeginWrite())
                {
                    ctx.Remove(existingUser);
                    // The removal takes effect only when the commit runs; leaving the using block
                    // without it rolls the removal back.
                    transaction.Commit();
                }

                res = true;
            }
            catch (Exception e)
            {
                e.GetBaseException();
            }

            return res;
		}
	}
}
