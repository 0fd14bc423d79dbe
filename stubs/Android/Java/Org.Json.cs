// Stand-in for Org.Json.JSONObject (Mono.Android): only named by the Facebook graph callback.
namespace Org.Json
{
    public class JSONObject : Java.Lang.Object { }
}
