// Stand-in for ModernHttpClient (NativeCookieHandler, NativeMessageHandler): the managed HttpClientHandler.
using System;
using System.Net;
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeCookieHandler
    {
        internal readonly CookieContainer Cookies = new CookieContainer();

        public NativeCookieHandler()
        {
        }
    }

    public class NativeMessageHandler : HttpClientHandler
    {
        /// <summary>
        /// Both flags are ignored here, unlike in ModernHttpClient.
        /// </summary>
        public NativeMessageHandler(bool throwOnCaptiveNetwork, bool customSSLVerification, NativeCookieHandler cookieHandler = null)
        {
            if (cookieHandler != null)
                CookieContainer = cookieHandler.Cookies;
        }
    }
}
