using Android.OS;
using ModernHttpClient;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Threading.Tasks;

namespace Zenbedex
{
    /// <summary>
    /// One shared instance owns the HttpClient and its cookie container, so cookies the server sets
    /// are sent again on later calls that go through `client`.
    /// </summary>
    public class ConnectionModel
    {
        private static ConnectionModel _instance;               //singleton instance
        private HttpClient client;
        private CookieContainer cookies;
        private HttpClientHandler handler;
        private NativeCookieHandler nativeCookieHandler;
        private NativeMessageHandler nativeMessageHandler;

        private ConnectionModel()
        {
            cookies = new CookieContainer();
            handler = new HttpClientHandler();
            nativeCookieHandler = new NativeCookieHandler();
            nativeMessageHandler = new NativeMessageHandler(false, false, nativeCookieHandler);
            // Only requests made through `client` use this container. GetByType and
            // GetContentString build their own HttpClient, and the HttpWebRequest methods use
            // neither, so none of them send or receive these cookies.
            handler.CookieContainer = cookies;
            // Only TLS 1.2 is offered on this handler. Clients built elsewhere in this class keep
            // their default protocols.
            handler.SslProtocols = SslProtocols.Tls12;
            client = new HttpClient(handler);
        }

        public static ConnectionModel Instance
        {
            get
            {
                // The instance is created on first access.
                if (_instance == null)
                {
                    _instance = new ConnectionModel();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Checks if there is a connection the the server
        /// </summary>
        /// <returns></returns>
        public bool HasConnection()
        {
            // Send is synchronous and blocks the calling thread until the reply arrives or the
            // ping times out.
            System.Net.NetworkInformation.Ping myPing = new System.Net.NetworkInformation.Ping();
            System.Net.NetworkInformation.PingReply reply = null;
            try
            {
                reply = myPing.Send(ConfigurationHelper.BaseURL);
            }
            catch (System.Net.NetworkInformation.PingException)
            {
            }
            if(reply != null)
                return reply.Status == System.Net.NetworkInformation.IPStatus.Success;

            return false;
        }

        public async Task<string> UploadImage(string path, string filename)
        {
            string url = ConfigurationHelper.EditProfileImage;
            try
            {
                // File and path errors are not HttpRequestException, so they propagate to the caller.
                var data = File.ReadAllBytes(path);
                var content = new ByteArrayContent(data);
                content.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                {
                    FileName = filename + ".jpg"
                };

                var fullMessage = new MultipartFormDataContent("---8d0f01e6b3b5dafaaadaad");
                fullMessage.Add(content);
                HttpResponseMessage responseMessage = await client.PostAsync(url, fullMessage);

                // On success only the envelope's Data is returned. A non-success status gives
                // null.
                return responseMessage.IsSuccessStatusCode? JsonConvert.DeserializeObject<ResponseModel<string>>(await responseMessage.Content.ReadAsStringAsync()).Data: null;
            }
            catch (HttpRequestException)
            {
                return null;
            }

        }

        /// <summary>
        /// Sends a POST HTTP request.
        /// </summary>
        /// <typeparam name="T">The type of data that getr sended with the POST.</typeparam>
        /// <typeparam name="Z">The type to use for the received Data</typeparam>
        /// <param name="data">The data that U want to send with the request</param>
        /// <param name="URL">The URL of the server U want to send the request to</param>
        /// <returns> Return A Task with ResponseModel that contains the data sanitized with the Data Parametrics, it Returns null if there's a problem</returns>
        public async Task<ResponseModel<Z>> Post<T, Z>(T data, string URL, Action<string> showError) where T : class where Z : class
        {

            try
            {
                HttpContent content = new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync(URL, content);
                // A non-success status returns null without calling showError. The callback runs
                // only when an exception is thrown, including malformed JSON.
                if (response != null && response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    return (ResponseModel<Z>)JsonConvert.DeserializeObject(responseString, typeof(ResponseModel<Z>));
                }

                return null;
            }
            catch (Exception)
            {
                showError("Errore di comunicazione col server");
                return null;
            }
        }


        public async Task<ResponseModel<Z>> PostWithoutData<Z>(string URL, Action<string> showError)
        {

            try
            {
                // A fixed JSON body is always sent, whatever Z is.
                HttpContent content = new StringContent("{\"test\": 1}", System.Text.Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync(URL, content);
                if (response != null && response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    return (ResponseModel<Z>)JsonConvert.DeserializeObject(responseString, typeof(ResponseModel<Z>));
                }

                return null;
            }
            catch (Exception)
            {
                showError("Errore di comunicazione col server");
                return null;
            }
        }

        /// <summary>
        /// Sends a DELETE HTTP request
        /// </summary>
        /// <typeparam name="T">The type of data that get sended with the DELETE, in this case not used</typeparam>
        /// <typeparam name="Z">The type to use for the received Data</typeparam>
        /// <param name="URL">The URL of the server U want to send the request to</param>
        /// <returns> Return A Task with ResponseModel that contains the data sanitized with the Data Parametrics, it Returns null if there's a problem</returns>
        public async Task<ResponseModel<Z>> Delete<T, Z>(string URL, Action<string> showError)
        {
            try
            {
                HttpResponseMessage response = await client.DeleteAsync(URL);

                if (response != null && response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    return (ResponseModel<Z>)JsonConvert.DeserializeObject(responseString, typeof(ResponseModel<Z>));
                }

                return null;
            }
            catch (Exception)
            {
                showError("Errore di comunicazione col server");
                return null;
            }
        }

        /// <summary>
        /// Sends a GET HTTP request.
        /// </summary>
        /// <typeparam name="T">The type of data that getr sended with the GET, in this case not used</typeparam>
        /// <param name="URL">The URL of the server U want to send the request to</param>
        /// <returns> Return A Task with ResponseModel that contains the data sanitized with the Data Parametrics, it Returns null if there's a problem</returns>
        public async Task<ResponseModel<T>> Get<T>(string URL, Action<string> showError, int tryValue = 0)
        {
            var settings = new JsonSerializerSettings();

            // These headers belong to the shared client, so the JSON Accept header also applies to
            // every later request through it. Clearing first stops repeated calls from adding
            // duplicate entries.
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            try
            {
                // A relative or malformed URL throws here and is reported through showError.
                var uri = new Uri(URL);


                HttpResponseMessage response = await client.GetAsync(uri);


                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    return (ResponseModel<T>)JsonConvert.DeserializeObject(responseString, typeof(ResponseModel<T>), settings);
                }

                return null;
            }
            catch (Exception)
            {
                showError("Errore di comunicazione col server");
                return null;
            }
        }


        public async Task<ResponseModel<Z>> Put<T, Z>(T data, string URL, Action<string> showError)
        {
            try
            {
                HttpContent content = new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json");

                HttpResponseMessage response = await client.PutAsync(URL, content);

                if (response != null && response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    return (ResponseModel<Z>)JsonConvert.DeserializeObject(responseString, typeof(ResponseModel<Z>));
                }

                return null;
            }
            catch (Exception)
            {
                showError("Errore di comunicazione col server");
                return null;
            }

        }



        /// <summary>
        /// Despite being async this awaits nothing. It runs synchronously and blocks the calling
        /// thread until the server answers.
        /// </summary>
        public async Task<ResponseModel<Z>> PutUrlEncoded<T, Z>(T data, String URL, string sendData, Action<string> showError)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
            HttpWebResponse response;
            var rc = new ResponseModel<Z>();
            request.Accept = "application/json";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "PUT";
            // The request stream is opened outside the try, so a connection failure here
            // propagates without calling showError.
            using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                streamWriter.Write(sendData);
                streamWriter.Flush();
                streamWriter.Close();
            }

            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                showError("Errore di comunicazione col server");
                response = (HttpWebResponse)e.Response;
            }

            if (response == null)
                return rc;

            // The numeric HTTP status is stored, for example NotFound becomes 404.
            rc.Code = Convert.ToInt32(response.StatusCode);
            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
            {
                // The raw response body lands in ErrorMessage on success as well as on failure.
                // Data is never filled.
                rc.ErrorMessage = sr.ReadToEnd();
            }

            return rc;

        }

        /// <summary>
        /// This overload differs from the JSON Post only by its parameters. It sends no body and
        /// returns status and raw body, as PutUrlEncoded does.
        /// </summary>
        public async Task<ResponseModel<Z>> Post<T, Z>(String URL, Action<string> showError)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
            HttpWebResponse response;
            var rc = new ResponseModel<Z>();
            request.ContentType = "application/json";
            request.Method = "POST";

            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                showError("Errore di comunicazione col server");
                response = (HttpWebResponse)e.Response;
            }

            if (response == null)
                return rc;

            rc.Code = Convert.ToInt32(response.StatusCode);
            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
            {
                rc.ErrorMessage = sr.ReadToEnd();
            }
            return rc;
        }


        /// <summary>
        /// Sends a GET HTTP request.
        /// </summary>
        /// <typeparam name="T">The type of data that getr sended with the GET, in this case not used</typeparam>
        /// <param name="URL">The URL of the server U want to send the request to</param>
        /// <returns> Return A Task with ResponseModel that contains the data sanitized with the Data Parametrics, it Returns null if there's a problem</returns>
        public async Task<T> GetByType<T>(string URL, Action<string> showError)
        {
            // This is a new client, so it has no shared cookies and no TLS restriction.
            HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            try
            {
                var uri = new Uri(URL);

                HttpResponseMessage response = await client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // The body is read as T directly, not unwrapped from ResponseModel.
                    return JsonConvert.DeserializeObject<T>(responseString);
                }

                // For value types default(T) is zero, so a failure looks the same as a real zero
                // result.
                return default(T);
            }
            catch (Exception)
            {
                showError("Errore di comunicazione col server");
                return default(T);
            }
        }


        public async Task<string> GetContentString(string URL, Type type, Action<string> showError)
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            try
            {
                var uri = new Uri(URL);

                HttpResponseMessage response = await client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    // The raw body is returned unparsed.
                    return await response.Content.ReadAsStringAsync();

                }
                return null;
            }
            catch (Exception)
            {
                showError("Errore di comunicazione col server");
                return null;
            }
        }
    }
}
