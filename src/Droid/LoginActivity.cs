/*
 * Runs the app's launch screen, where a user signs in with username and password, signs in through
 * Facebook, goes on as a guest, opens sign-up or asks for a password reset. Touch handlers restyle
 * their button on finger down and act on finger up. Each action calls RegionModel.Get and
 * CategoryModel.GetAll, then does its server work on a ThreadPool thread and updates the UI
 * through RunOnUiThread. A successful login stores a copy of the user through RealmUserModel,
 * finishes this activity and starts MainActivity. The Facebook path only works if OnActivityResult
 * forwards results to callbackManager.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Com.OneSignal;
using Xamarin.Facebook;
using Xamarin.Facebook.Login.Widget;
using Zenbedex.Droid.DialogFragments;
using Zenbedex.Helpers;
using Org.Json;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Zenbedex.Droid
{
    /// <summary>
    /// MainLauncher makes this the activity started from the launcher icon, and it is fixed to
    /// portrait.
    /// </summary>
    [Activity(Label = "", Theme = "@style/LoginTheme", ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = true)]
    public class LoginActivity : Activity, IFacebookCallback, GraphRequest.IGraphJSONObjectCallback
    {
        TextView txtLogin, txtSkip, txtForgottenPassword, txtSignUp;
        EditText txtUsername, txtPassword;
        /// <summary>
        /// Progress overlay for the main screen. It is shown when a login or skip starts and hidden
        /// again on empty input or a login error.
        /// </summary>
        LinearLayout llLoader;
        // The forgotten-password dialog's own loader, hidden by ManageForgotPasswordErrors.
        LinearLayout llDialogLoader;

        /// <summary>
        /// Collects the Facebook LoginButton results. It only sees them when OnActivityResult
        /// passes them on.
        /// </summary>
        ICallbackManager callbackManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Initializes the Facebook SDK before SetContentView inflates the layout that holds
            // the LoginButton.
            FacebookSdk.SdkInitialize(Application.Context);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.LogInSingUpActivity);

            // Window.SetStatusBarColor exists only from Lollipop (API 21), so older devices keep
            // the theme's status bar.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.SetStatusBarColor(Resources.GetColor(Resource.Color.orange));
            }


            callbackManager = CallbackManagerFactory.Create();

            var loginButton = FindViewById<LoginButton>(Resource.Id.button);
            loginButton.SetReadPermissions(new List<string>() { "public_profile", "user_friends", "email" });
            // Passing this registers the activity's OnSuccess, OnCancel and OnError as the
            // handlers for the button's login flow.
            loginButton.RegisterCallback(callbackManager, this);

            txtLogin = FindViewById<TextView>(Resource.Id.txtLogin);
            txtSkip = FindViewById<TextView>(Resource.Id.txtSkip);
            txtForgottenPassword = FindViewById<TextView>(Resource.Id.txtForgottenPassword);
            txtUsername = FindViewById<EditText>(Resource.Id.txtUsername);
            txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
            txtSignUp = FindViewById<TextView>(Resource.Id.txtSignUp);
            llLoader = FindViewById<LinearLayout>(Resource.Id.llLoader);
            llLoader.Visibility = ViewStates.Invisible;

            txtLogin.Touch += LoginTouch;
            txtSkip.Touch += SkipTouch;
            txtSignUp.Touch += SignUpTouch;

            PreferenceManager.GetDefaultSharedPreferences(this);
            // Pre-fills the username from the stored user, if one was saved by an earlier login.
            // The password field stays empty.
            var user = RealmUserModel.GetUser();
            if (user != null)
                txtUsername.Text = user.UserName;

            txtForgottenPassword.Click += (s, e) =>
            {
                // A new dialog and view are built on every click, so each dialog has its own send
                // button, email field and loader.
                var view = LayoutInflater.Inflate(Resource.Layout.ForgottenPasswordFragment, null);
                AlertDialog dialog = new AlertDialog.Builder(this).Create();
                dialog.SetView(view);
                dialog.SetCanceledOnTouchOutside(true);
                Button send = view.FindViewById<Button>(Resource.Id.btnSend);
                // The loader is kept both locally and in the llDialogLoader field.
                // ManageForgotPasswordErrors can only reach it through the field, which always
                // points at the most recently opened dialog.
                LinearLayout loader = llDialogLoader = view.FindViewById<LinearLayout>(Resource.Id.llLoader);
                EditText txtEmail = view.FindViewById<EditText>(Resource.Id.txtEmail);
                send.Click += delegate
                {
                    if (!string.IsNullOrEmpty(txtEmail.Text))
                    {
                        loader.Visibility = ViewStates.Visible;
                        ThreadPool.QueueUserWorkItem(o =>
                        {
                            RegionModel.Get(ManageErrors);
                            CategoryModel.GetAll(ManageErrors);
                            // A null result takes neither branch below, so the loader stays
                            // visible unless the error callback has already hidden it.
                            var res = UserModel.ForgotPassword(txtEmail.Text, ManageForgotPasswordErrors);
                            // A refusal has no Data: the server's message is shown and the dialog
                            // stays open.
                            if (res != null && !res.Ok)
                            {
                                ManageForgotPasswordErrors(res.ErrorMessage);
                            }
                            else if (res != null)
                            {
                                // On success the dialog is closed first, so the server's Data text
                                // is shown on the main screen's resultLayout rather than inside
                                // the dialog.
                                RunOnUiThread(() =>
                                {
                                    loader.Visibility = ViewStates.Invisible;
                                    dialog.Cancel();
                                    Snackbar.Make(FindViewById<RelativeLayout>(Resource.Id.resultLayout), res.Data.ToString(), Snackbar.LengthLong).SetAction("OK", (v) => { }).Show();
                                });
                            }
                        });
                    }
                    else
                    {
                        // An empty email is refused here and no request is sent. The message is
                        // anchored to the dialog's own view.
                        Snackbar.Make(view, "Completare tutti i campi", Snackbar.LengthLong).Show();
                    }
                };
                dialog.Show();
            };
        }

        /// <summary>
        /// Hides the keyboard of whichever view has focus. If nothing is focused, nothing happens.
        /// </summary>
        void HideSoftKeyboard()
        {
            var view = CurrentFocus;
            if (view != null)
            {
                var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
            }
        }


        /// <summary>
        /// Only Down and Up are handled; other motion events such as Move fall through the switch
        /// unchanged.
        /// </summary>
        void LoginTouch(object sender, View.TouchEventArgs touchEventArgs)
        {
            switch (touchEventArgs.Event.Action)
            {
                case MotionEventActions.Down:
                    txtLogin.SetBackgroundResource(Resource.Drawable.shape);
                    txtLogin.SetTextColor(Resources.GetColor(Resource.Color.white));
                    break;
                case MotionEventActions.Up:
                    // The loader is shown before the fields are checked, so the empty-field branch
                    // must hide it again.
                    llLoader.Visibility = ViewStates.Visible;
                    HideSoftKeyboard();
                    txtLogin.SetBackgroundResource(Resource.Drawable.shape_orange);
                    txtLogin.SetTextColor(Resources.GetColor(Resource.Color.whiteTransparent));
                    if (string.IsNullOrEmpty(txtUsername.Text) || string.IsNullOrEmpty(txtPassword.Text))
                    {
                        llLoader.Visibility = ViewStates.Invisible;
                        Snackbar.Make(FindViewById<RelativeLayout>(Resource.Id.resultLayout), "Dati login non validi", Snackbar.LengthLong).SetAction("OK", (v) => { }).Show();
                    }
                    else
                    {
                        ThreadPool.QueueUserWorkItem(o =>
                        {
                            LoginInfo infoLogin = new LoginInfo();
                            // The username is trimmed for the request, but the stored copy below
                            // keeps the text exactly as typed.
                            infoLogin.Username = txtUsername.Text.Trim(); infoLogin.Password = txtPassword.Text;
                            RegionModel.Get(ManageErrors);
                            CategoryModel.GetAll(ManageErrors);
                            // A null user means the login failed. ManageLoginErrors is then the
                            // only thing that hides the loader and reports the message.
                            var user = UserModel.Login(infoLogin, ManageLoginErrors);
                            if (user != null)
                            {
                                // Only an encrypted form of the password is kept in the stored
                                // user.
                                user.UserName = txtUsername.Text; user.Password = Encryption.EncryptRijndael(txtPassword.Text);
                                RealmUserModel.PutUser(RealmUser.Copy(user));

                                Intent i = new Intent(this, typeof(MainActivity));
                                i.AddFlags(ActivityFlags.ClearTask | ActivityFlags.ClearTop);

                                // Finishing before starting MainActivity means Back from the main
                                // screen does not return to the login screen.
                                Finish();

                                StartActivity(i);
                            }
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Down and Up apply the same styling. On Up, SignUpActivity is opened without finishing
        /// this activity, so Back comes back here.
        /// </summary>
        void SignUpTouch(object sender, View.TouchEventArgs touchEventArgs)
        {
            switch (touchEventArgs.Event.Action)
            {
                case MotionEventActions.Down:
                    txtSignUp.SetBackgroundResource(Resource.Drawable.shape);
                    txtSignUp.SetTextColor(Resources.GetColor(Resource.Color.white));
                    break;
                case MotionEventActions.Up:
                    txtSignUp.SetBackgroundResource(Resource.Drawable.shape);
                    txtSignUp.SetTextColor(Resources.GetColor(Resource.Color.white));
                    StartActivity(new Intent(this, typeof(SignUpActivity)));
                    break;
            }
        }

        /// <summary>
        /// Messages from region and category loading are dropped. A failure there never shows an
        /// error or stops the login that follows.
        /// </summary>
        void ManageErrors(string message)
        {
        }

        /// <summary>
        /// Works on the loader of the latest forgotten-password dialog and reports on the main
        /// screen's resultLayout.
        /// </summary>
        void ManageForgotPasswordErrors(string message)
        {
            RunOnUiThread(() =>
            {
                llDialogLoader.Visibility = ViewStates.Invisible;
                Snackbar.Make(FindViewById<RelativeLayout>(Resource.Id.resultLayout), message, Snackbar.LengthLong).SetAction("OK", (v) => { }).Show();
            });
        }

        void ManageLoginErrors(string message)
        {
            RunOnUiThread(() =>
            {
                llLoader.Visibility = ViewStates.Invisible;
                Snackbar.Make(FindViewById<RelativeLayout>(Resource.Id.resultLayout), message, Snackbar.LengthLong).SetAction("OK", (v) => { }).Show();
            });
        }

        /// <summary>
        /// Without this forwarding, the LoginButton's result never reaches OnSuccess or OnError.
        /// The Result enum is converted to the int the callback manager takes.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            callbackManager.OnActivityResult(requestCode, Convert.ToInt32(resultCode), data);
        }

        /// <summary>
        /// This is the guest path. Regions and categories are loaded first, then any stored user is
        /// deleted before MainActivity opens. This activity is not finished, so Back returns to it.
        /// </summary>
        void SkipTouch(object sender, View.TouchEventArgs touchEventArgs)
        {
            switch (touchEventArgs.Event.Action)
            {
                case MotionEventActions.Down:
                    txtSkip.SetBackgroundResource(Resource.Drawable.shape_orange);
                    txtSkip.SetTextColor(Resources.GetColor(Resource.Color.whiteTransparent));
                    break;
                case MotionEventActions.Up:
                    txtSkip.SetBackgroundResource(Resource.Drawable.shape);
                    txtSkip.SetTextColor(Resources.GetColor(Resource.Color.white));
                    llLoader.Visibility = ViewStates.Visible;
                    ThreadPool.QueueUserWorkItem(o =>
                    {
                        RegionModel.Get(ManageErrors);
                        CategoryModel.GetAll(ManageErrors);
                        RunOnUiThread(() =>
                        {
                            // Deleting the stored users means MainActivity starts without a saved
                            // login, and the username field is not pre-filled next time.
                            RealmUserModel.DeleteAllUser();
                            llLoader.Visibility = ViewStates.Invisible;
                            StartActivity(new Intent(this, typeof(MainActivity)));
                        });
                    });
                    break;
            }
        }

        public void OnCompleted(JSONObject @object, GraphResponse response)
        {
        }

        /// <summary>
        /// Cancelling the Facebook login leaves the screen as it is, with no message.
        /// </summary>
        public void OnCancel()
        {

        }

        /// <summary>
        /// Any Facebook error gets the same fixed message, whatever the exception holds.
        /// </summary>
        public void OnError(FacebookException error)
        {
            RunOnUiThread(() =>
            {
                Snackbar.Make(FindViewById<RelativeLayout>(Resource.Id.resultLayout), "Errore durante l'ottenimento del profilo di Facebook", Snackbar.LengthLong).SetAction("OK", (v) => { }).Show();
            });
        }

        /// <summary>
        /// Passed to UserModel.FacebookLogin as its error callback. Unlike the other reporters, its
        /// snackbar has no OK action.
        /// </summary>
        void ShowError(string message)
        {
            RunOnUiThread(() =>
            {
                Snackbar.Make(FindViewById<RelativeLayout>(Resource.Id.resultLayout), message, Snackbar.LengthLong).Show();
            });
        }

        /// <summary>
        /// Exchanges the Facebook access token for an app user. Here the region and category loads
        /// run after the login call, but both finish before the UI step.
        /// </summary>
        void FbSignUp(string token)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                FacebookToken facebookToken = new FacebookToken(); facebookToken.Token = token;
                var result = UserModel.FacebookLogin(facebookToken, ShowError);
                RegionModel.Get(ManageErrors);
                CategoryModel.GetAll(ManageErrors);
                RunOnUiThread(() =>
                {
                    if (result != null)
                    {
                        // The Facebook token string is what gets stored in FacebookId.
                        result.FacebookId = token;
                        RealmUserModel.PutUser(RealmUser.Copy(result));
                        Intent i = new Intent(this, typeof(MainActivity));
                        i.AddFlags(ActivityFlags.ClearTask | ActivityFlags.ClearTop);
                        this.Finish();
                        this.StartActivity(i);
                    }
                    else
                    {
                        // Clearing the current access token drops the failed Facebook session, so
                        // the next LoginButton press starts a fresh login.
                        AccessToken.CurrentAccessToken = null;
                    }
                });
            });
        }

        /// <summary>
        /// The token is read from AccessToken.CurrentAccessToken, not from result. FbSignUp queues
        /// its own work item, so the call from this queued item only hands the work on.
        /// </summary>
        public void OnSuccess(Java.Lang.Object result)
        {
            Console.WriteLine(AccessToken.CurrentAccessToken.UserId);
            ThreadPool.QueueUserWorkItem(o =>
            {
                FbSignUp(AccessToken.CurrentAccessToken.Token);
            });
        }
    }
}
