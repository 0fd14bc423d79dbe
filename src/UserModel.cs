/*
 * User carries an account's fields between the app and the server, and Copy duplicates them into
 * another instance. UserModel wraps account calls on ConnectionModel and blocks on each request.
 * Most methods show a fixed connection message on a null response or an AggregateException, pass
 * the server's message on a not-Ok response, and return null or false. Login and FacebookLogin put
 * the returned user into ZenbedexAppCenter.Instance.UserLogged and clear LastOrder, and Logout
 * clears UserLogged. ChangePassword, EditUser and RemoveDevice first log in again with the
 * credentials held in UserLogged.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Zenbedex
{
    public class User
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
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
        public UserCard Card { get; set; }

        public bool ConfirmedPassword { get; set; }

        public string GetName()
        {
            // Concatenation treats null as empty, so a missing LastName leaves Name followed by a
            // space.
            return Name + " " + LastName;
        }

        /// <summary>
        /// Copies every property except ConfirmedPassword, which keeps its current value. Card is
        /// assigned by reference, so both users share one UserCard object.
        /// </summary>
        public void Copy(User _user)
        {
            UserName = _user.UserName;
            Id = _user.Id;
            Password = _user.Password;
            RagioneSocial = _user.RagioneSocial;
            Name = _user.Name;
            LastName = _user.LastName;
            BirthDate = _user.BirthDate;
            Gender = _user.Gender;
            Photo = _user.Photo;
            FiscalCode = _user.FiscalCode;
            VatNumber = _user.VatNumber;
            Address = _user.Address;
            Town = _user.Town;
            Zip = _user.Zip;
            Nazione = _user.Nazione;
            City = _user.City;
            Phone = _user.Phone;
            Mobile = _user.Mobile;
            Fax = _user.Fax;
            RagioneSocialeS = _user.RagioneSocialeS;
            NomeS = _user.NomeS;
            CognomeS = _user.CognomeS;
            IndirizzoS = _user.IndirizzoS;
            ComuneS = _user.ComuneS;
            CittaS = _user.CittaS;
            CapS = _user.CapS;
            NazioneS = _user.NazioneS;
            LastAccess = _user.LastAccess;
            RegistrationDate = _user.RegistrationDate;
            FacebookId = _user.FacebookId;
            Card = _user.Card;
        }
    }

    public class UserModel
    {
        string url = ConfigurationHelper.LoginUrl;

        public static bool FacebookEnabled(Action<string> showError)
        {
            string url = ConfigurationHelper.FBEnableUrl;

            var result = ConnectionModel.Instance.Get<bool>(url, showError).Result;
            // A null response counts as disabled; otherwise the response's Data is returned.
            if (result == null)
            {
                return false;
            }
            return result.Data;
        }

        public static bool Logout(Action<string> showError)
        {
            string url = ConfigurationHelper.LogoutUrl;

            try
            {
                // Any response, Ok or not, clears UserLogged, and the result is its Ok flag. A
                // null response or an AggregateException returns false and leaves UserLogged as it
                // was.
                var res = ConnectionModel.Instance.Get<int>(url, showError).Result;

                if (res == null)
                    showError("Errore di connessione");
                else
                {
                    ZenbedexAppCenter.Instance.UserLogged = null;
                    return res.Ok;
                }
            }
            catch (AggregateException e)
            {
                e.GetBaseException();
                // The exception's details are not shown; only the fixed connection message reaches
                // showError, and the methods below follow the same pattern.
                showError("Errore di connessione");
            }

            return false;
        }

        public static bool UpdateFiscalCode(string code, Action<string> showError)
        {
            string url = ConfigurationHelper.SetTaxCodeUrl;
            var fc = new FiscalCode { TaxCode = code };
            try
            {
                // TaxCode is sent with Put. On Ok the server's bool is the result, so an Ok
                // response can still return false.
                var res = ConnectionModel.Instance.Put<FiscalCode, bool>(fc, url, showError).Result;

                if (res == null)
                    showError("Errore di connessione");
                else
                {
                    if (res.Ok)
                        return res.Data;
                    else
                        showError(res.ErrorMessage);
                }
            }
            catch (AggregateException e)
            {
                e.GetBaseException();
                showError("Errore di connessione");
            }

            return false;
        }


        public static User Login(LoginInfo info, Action<string> showError)
        {
            string url = ConfigurationHelper.LoginUrl;

            try
            {
                // On success UserLogged holds the response object itself while the caller gets a
                // Copy, so edits made by the caller leave UserLogged unchanged.
                var res = ConnectionModel.Instance.Post<LoginInfo, User>(info, url, showError).Result;

                if (res == null)
                    showError("Errore di connessione");
                else
                {
                    if (res.Ok)
                    {
                        ZenbedexAppCenter.Instance.UserLogged = res.Data;
                        // LastOrder is cleared on every successful call, including the silent
                        // re-logins done before Vote, ChangePassword, EditUser and RemoveDevice.
                        ZenbedexAppCenter.Instance.LastOrder = null;

                        var copy = new User();
                        copy.Copy(res.Data);
                        return copy;
                    }
                    else
                        showError(res.ErrorMessage);
                }
            }
            catch (AggregateException e)
            {
                e.GetBaseException();
                showError("Errore di connessione");
            }

            return null;
        }

        public static User FacebookLogin(FacebookToken info, Action<string> showError)
        {
            string url = ConfigurationHelper.FBLoginUrl;

            try
            {
                var res = ConnectionModel.Instance.Post<FacebookToken, User>(info, url, showError).Result;

                if (res == null)
                    showError("Errore di connessione");
                else
                {
                    if (res.Ok)
                    {
                        ZenbedexAppCenter.Instance.UserLogged = res.Data;
                        ZenbedexAppCenter.Instance.LastOrder = null;
                        // Unlike Login, this returns the same object stored in UserLogged, so the
                        // caller's changes to it show up there.
                        return res.Data;
                    }
                    else
                        showError(res.ErrorMessage);
                }
            }
            catch (AggregateException e)
            {
                e.GetBaseException();
                showError("Errore di connessione");
            }

            return null;
        }

        public static User SignUp(User user, Action<string> showError)
        {
            string url = ConfigurationHelper.SignUpURL;

            try
            {
                // Returns the created user but leaves UserLogged unchanged.
                var res = ConnectionModel.Instance.Post<User, User>(user, url, showError).Result;

                if (res == null)
                    showError("Errore di connessione");
                else
                {
                    if (res.Ok)
                        return res.Data;
                    else
                        showError(res.ErrorMessage);
                }
            }
            catch (AggregateException e)
            {
                e.GetBaseException();
                showError("Errore di connessione");
            }
            return null;
        }

        /// <summary>
        /// Logs in again first so the password change runs on a fresh session; on success
        /// UserLogged.Password takes the new value, so later silent logins use it.
        /// </summary>
        public static User ChangePassword(EditPassword editPassword, Action<string> showError)
        {
            // The re-login's result is ignored; the Put is sent whether or not it succeeded.
            if(ZenbedexAppCenter.Instance.UserLogged != null)
            {
                Login(new LoginInfo()
                {
                    Password = ZenbedexAppCenter.Instance.UserLogged.Password,
                    Username = ZenbedexAppCenter.Instance.UserLogged.UserName
                },
                    showError);
            }

            string url = ConfigurationHelper.EditPasswordURL;

            try
            {
                // A not-Ok response leaves UserLogged.Password at its old value, so later silent
                // logins keep using the old password.
                var res = ConnectionModel.Instance.Put<EditPassword, User>(editPassword, url, showError).Result;

                if (res == null)
                    showError("Errore di connessione");
                else
                {
                    if (res.Ok && ZenbedexAppCenter.Instance.UserLogged != null)
                        ZenbedexAppCenter.Instance.UserLogged.Password = editPassword.NewPsw;
                    if (res.Ok)
                        return res.Data;
                    else
                        showError(res.ErrorMessage);
                }
            }
            catch (AggregateException e)
            {
                e.GetBaseException();
                showError("Errore di connessione");
            }
            return null;
        }

        /// <summary>
        /// After the silent re-login, the edited user is sent with Put.
        /// </summary>
        public static User EditUser(User user, Action<string> showError)
        {
            if (ZenbedexAppCenter.Instance.UserLogged != null)
            {
                Login(new LoginInfo()
                {
                    Password = ZenbedexAppCenter.Instance.UserLogged.Password,
                    Username = ZenbedexAppCenter.Instance.UserLogged.UserName
                },
                    showError);
            }
            string url = ConfigurationHelper.EditUserURL;

            try
            {
                var res = ConnectionModel.Instance.Put<User, User>(user, url, showError).Result;

                if (res == null)
                    showError("Errore di connessione");
                else
                {
                    if (res.Ok)
                    {
                        // UserLogged becomes the response object, which the caller also receives,
                        // so later silent logins read their Password from what the server
                        // returned.
                        ZenbedexAppCenter.Instance.UserLogged = res.Data;
                        return res.Data;
                    }
                    else
                        showError(res.ErrorMessage);
                }
            }
            catch (AggregateException e)
            {
                e.GetBaseException();
                showError("Errore di connessione");
            }

            return null;
        }

        /// <summary>
        /// Unlike RemoveDevice, no re-login is done first; playerID is posted wrapped in an
        /// AddDeviceObj.
        /// </summary>
        public static User AddDevice(string playerID, Action<string> showError)
        {
            string url = ConfigurationHelper.AddDeviceURL;

            var addObj = new AddDeviceObj { PlayerId = playerID };

            try
            {
                var res = ConnectionModel.Instance.Post<AddDeviceObj, User>(addObj, url, showError).Result;

                if (res == null)
                    showError("Errore di connessione");
                else
                {
                    if (res.Ok)
                        return res.Data;
                    else
                        showError(res.ErrorMessage);
                }
            }
            catch (AggregateException e)
            {
                e.GetBaseException();
                showError("Errore di connessione");
            }

            return null;
        }

        public static User RemoveDevice(string playerID, Action<string> showError)
        {
            if (ZenbedexAppCenter.Instance.UserLogged != null)
            {
                Login(new LoginInfo()
                {
                    Password = ZenbedexAppCenter.Instance.UserLogged.Password,
                    Username = ZenbedexAppCenter.Instance.UserLogged.UserName
                },
                    showError);
            }

            string url = ConfigurationHelper.RemoveDeviceURL;

            var addObj = new AddDeviceObj { PlayerId = playerID };

            try
            {
                // The same AddDeviceObj shape is posted to RemoveDeviceURL. Here a null response
                // and an AggregateException both return null with no message; only a not-Ok
                // response reaches showError.
                var res = ConnectionModel.Instance.Post<AddDeviceObj, User>(addObj, url, showError).Result;

                if (res != null)
                {
                    if (res.Ok)
                        return res.Data;
                    else
                        showError(res.ErrorMessage);
                }
            }
            catch (AggregateException e)
            {
                e.GetBaseException();
            }

            return null;
        }

        public static ResponseModel<string> ForgotPassword(string emailtext, Action<string> showError)
        {
            string url = ConfigurationHelper.ForgotPasswordUrl;
            var emailforgot = new EmailForgot { Email = emailtext };
            // The raw response is returned for the caller to check Ok and show errors. There is no
            // catch, so an AggregateException from Result reaches the caller.
            return ConnectionModel.Instance.Post<EmailForgot, string>(emailforgot, url, showError).Result;
        }
    }

    /// <summary>
    /// Request body for AddDevice and RemoveDevice, holding the device's player id.
    /// </summary>
    public class AddDeviceObj
    {
        public string PlayerId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Request body for UpdateFiscalCode.
    /// </summary>
    public class FiscalCode
    {
        public string TaxCode { get; set; }
    }

    /// <summary>
    /// Request body for ForgotPassword.
    /// </summary>
    public class EmailForgot
    {
        public string Email { get; set; }
    }

    /// <summary>
    /// Request body for ChangePassword; on success NewPsw becomes UserLogged.Password.
    /// </summary>
    public class EditPassword
    {
        public string OldPsw { get; set; }
        public string NewPsw { get; set; }
    }
}
