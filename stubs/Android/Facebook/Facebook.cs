// Stand-in for the Facebook Android SDK (Xamarin.Facebook): sign-in goes out to the "Facebook app" and back through OnActivityResult.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Org.Json;

namespace Xamarin.Facebook
{
    public static class FacebookSdk
    {
        public static bool IsInitialized { get; private set; }

        public static void SdkInitialize(Context applicationContext)
        {
            IsInitialized = true;
        }
    }

    public class FacebookException : Java.Lang.Exception
    {
        public FacebookException()
        {
        }

        public FacebookException(string message) : base(message)
        {
        }
    }

    public class AccessToken : Java.Lang.Object
    {
        static AccessToken current;
        static readonly object sync = new object();

        public AccessToken(string token, string userId)
        {
            Token = token;
            UserId = userId;
        }

        public string Token { get; private set; }

        public string UserId { get; private set; }

        public static AccessToken CurrentAccessToken
        {
            get { lock (sync) return current; }
            set { lock (sync) current = value; }
        }
    }

    public interface IFacebookCallback
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public interface ICallbackManager
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create()
        {
            return new CallbackManager();
        }
    }

    /// <summary>
    /// Turns the answer of the Facebook login activity into the registered callback's call.
    /// </summary>
    internal class CallbackManager : Java.Lang.Object, ICallbackManager
    {
        internal const int LoginRequestCode = 64206;
        internal const string ExtraToken = "com.facebook.access_token";
        internal const string ExtraUserId = "com.facebook.user_id";

        IFacebookCallback callback;

        internal void Register(IFacebookCallback callback)
        {
            this.callback = callback;
        }

        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode != LoginRequestCode)
                return false;
            if (callback == null)
                return true;
            if (resultCode != (int)Result.Ok)
            {
                callback.OnCancel();
                return true;
            }
            string token = data == null ? null : data.GetStringExtra(ExtraToken);
            if (string.IsNullOrEmpty(token))
            {
                callback.OnError(new FacebookException("Login failed: no access token"));
                return true;
            }
            var accessToken = new AccessToken(token, data.GetStringExtra(ExtraUserId));
            AccessToken.CurrentAccessToken = accessToken;
            callback.OnSuccess(new Login.LoginResult(accessToken));
            return true;
        }
    }

    public class GraphResponse : Java.Lang.Object
    {
    }

    public class GraphRequest : Java.Lang.Object
    {
        public interface IGraphJSONObjectCallback
        {
            void OnCompleted(JSONObject @object, GraphResponse response);
        }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        public LoginResult(AccessToken accessToken)
        {
            AccessToken = accessToken;
        }

        public AccessToken AccessToken { get; private set; }
    }
}

namespace Xamarin.Facebook.Login.Widget
{
    /// <summary>
    /// A click starts the Facebook login activity (action "com.facebook.LOGIN") for a result;
    /// the answer reaches the callback through the activity's OnActivityResult and the
    /// callback manager.
    /// </summary>
    public class LoginButton : Android.Views.View
    {
        internal const string LoginAction = "com.facebook.LOGIN";

        IList<string> permissions = new List<string>();

        public LoginButton(Context context) : base(context)
        {
            Click += (s, e) => StartLogin();
        }

        public LoginButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Click += (s, e) => StartLogin();
        }

        public void SetReadPermissions(IList<string> permissions)
        {
            this.permissions = new List<string>(permissions);
        }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            var manager = callbackManager as CallbackManager;
            if (manager == null)
                throw new FacebookException("Unexpected CallbackManager");
            manager.Register(callback);
        }

        void StartLogin()
        {
            var activity = Context as Activity;
            if (activity == null)
                throw new FacebookException("LoginButton needs an Activity context");
            var intent = new Intent(LoginAction);
            intent.PutExtra("permissions", string.Join(",", permissions));
            activity.StartActivityForResult(intent, CallbackManager.LoginRequestCode);
        }
    }
}
