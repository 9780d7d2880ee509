// Base of the API factories: the shared HttpClient, the API address, the session token and the JSON request helper.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace App2_2019.Services
{
    public enum AppHttpMethod
    {
        GET,
        POST
    }

    public class BaseFactory
    {
        /// <summary>
        /// APP_API_URL, when set, replaces the configured address; it always ends with '/'.
        /// </summary>
        internal static string BaseApiUrl
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("APP_API_URL");

                if (string.IsNullOrWhiteSpace(url))
                {
                    url = AppConstants.BaseApiUrl;
                }

                return url.EndsWith("/") ? url : url + "/";
            }
        }

        protected static HttpClient Client { get; } = new HttpClient
        {
            BaseAddress = new Uri(BaseApiUrl)
        };

        protected static string Token => App.Instance.AccessToken;

        /// <summary>
        /// Sends param as a JSON body and the bearer token when signed in, and returns the body.
        /// A 4xx or 5xx status throws WebException with the HttpWebResponse, as the callers check.
        /// </summary>
        protected static async Task<string> GetWebRequest(string url, AppHttpMethod method, object param = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(BaseApiUrl), url));
            request.Method = method.ToString();
            request.Accept = "application/json";

            if (!string.IsNullOrWhiteSpace(Token))
            {
                request.Headers.Add("Authorization", "Bearer " + Token);
            }

            if (param != null)
            {
                var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(param));
                request.ContentType = "application/json; charset=utf-8";

                using (var stream = await request.GetRequestStreamAsync())
                {
                    await stream.WriteAsync(body, 0, body.Length);
                }
            }

            using (var response = (HttpWebResponse)await request.GetResponseAsync())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return await reader.ReadToEndAsync();
            }
        }
    }
}
