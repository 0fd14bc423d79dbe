// Stand-in for the Facebook Android SDK (Xamarin.Facebook): sign-in goes out to the "Facebook app" and back through OnActivityResult.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Org.Json;

namespace Xamarin.Facebook
{
    public static class FacebookSdk
    {
        /// <summary>
        /// Does nothing here, while the real SDK sets itself up from the application context.
        /// </summary>
        public static void SdkInitialize(Context applicationContext) { }
    }

    public class FacebookException : Java.Lang.Exception { }

    public class AccessToken : Java.Lang.Object
    {
        internal AccessToken(string token, string userId)
        {
            Token = token;
            UserId = userId;
        }

        public string Token { get; }

        public string UserId { get; }

        public static AccessToken CurrentAccessToken { get; set; }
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
        public static ICallbackManager Create() => new CallbackManager();
    }

    internal class CallbackManager : Java.Lang.Object, ICallbackManager
    {
        internal const int LoginRequestCode = 64206;
        internal const string ExtraToken = "com.facebook.access_token";
        internal const string ExtraUserId = "com.facebook.user_id";

        internal IFacebookCallback Callback;

        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode != LoginRequestCode || Callback == null)
                return requestCode == LoginRequestCode;
            // OnError is never called here, so any result other than Ok counts as a cancel; the
            // real SDK reports login failures through OnError.
            if (resultCode != (int)Result.Ok)
                Callback.OnCancel();
            else
                Callback.OnSuccess(AccessToken.CurrentAccessToken = new AccessToken(data.GetStringExtra(ExtraToken), data.GetStringExtra(ExtraUserId)));
            return true;
        }
    }

    public class GraphResponse : Java.Lang.Object { }

    public class GraphRequest : Java.Lang.Object
    {
        public interface IGraphJSONObjectCallback
        {
            void OnCompleted(JSONObject @object, GraphResponse response);
        }
    }
}

namespace Xamarin.Facebook.Login.Widget
{
    // A click asks the "Facebook app" for a result; it reaches the callback through OnActivityResult.
    public class LoginButton : Android.Views.View
    {
        internal const string LoginAction = "com.facebook.LOGIN";

        public LoginButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Click += (s, e) => ((Activity)Context).StartActivityForResult(new Intent(LoginAction), CallbackManager.LoginRequestCode);
        }

        /// <summary>
        /// The permissions are ignored, while the real button asks for them at login.
        /// </summary>
        public void SetReadPermissions(IList<string> permissions) { }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback) => ((CallbackManager)callbackManager).Callback = callback;
    }
}
