/*
 * Fetches app-level data from the backend and turns each JSON reply into model objects with
 * Newtonsoft.Json: version info, banners, branch lists, contact subject types, a welcome message
 * and menu definitions. Calls go through members inherited from BaseFactory, either GetWebRequest
 * with a POST body or the shared Client directly, with a per-request bearer Token header on the
 * endpoints that need it. When the status is not a success, the Client-based methods fall back to
 * an empty list or a fresh model, except GetPickupBranches, which throws. The version and welcome
 * calls send the same platform-and-version payload.
 */
using App2_2019.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using System.Net.Http.Headers;
using Xamarin.Forms;

namespace App2_2019.Services
{
    public class CompanyFactory : BaseFactory
    {
        /// <summary>
        /// Sends the runtime platform name (for example "Android" or "iOS") with App.SystemVersion
        /// and deserializes the reply straight into VersionInfo, with no status check of its own.
        /// </summary>
        internal static async Task<VersionInfo> GetAppVersion()
        {
            var param = new
            {
                OperatingSystem = Device.RuntimePlatform,
                VersionNumber = App.SystemVersion
            };

            var json = await GetWebRequest("/api/version", AppHttpMethod.POST, param);

            return JsonConvert.DeserializeObject<VersionInfo>(json);
           
        }

        internal static async Task<List<BannerItem>> GetBannerImages()
        {
            var url = "/Banners";

            var response = await Client.GetAsync(url);
            var result = new List<BannerItem>();

            if (response.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<List<BannerItem>>(await response.Content.ReadAsStringAsync()); ;
            }

            // Sorts ascending by Priority, so banners with priorities 3, 1, 2 come back as 1, 2,
            // 3; OrderBy is stable, so equal priorities keep the server's order, and a failed call
            // yields an empty list.
            return result.OrderBy(x => x.Priority).ToList();
        }

        internal static async Task<List<Branch>> GetBranches(string searchText = "")
        {
            var url = "/Sucursales";

            if (!string.IsNullOrEmpty(searchText))
            {
                url = url + "?SearchText=" + searchText;
            }

            var response = await Client.GetAsync(url);
            var result = new List<Branch>();

            if (response.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<List<Branch>>(await response.Content.ReadAsStringAsync());
            }

            // Filters again on the client, case-insensitively through ToUpper, so "cen" keeps
            // "Centro"; the two checks differ, so a whitespace-only search such as "  " is still
            // sent to the server but skips this filter.
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                result = result.Where(x => x.Name.ToUpper().Contains(searchText.ToUpper())).ToList();
            }

            return result;
        }

        internal static async Task<List<Branch>> GetPickupBranches(string searchText = "", double? latitude = null, double? longitude = null)
        {

            // Invariant formatting keeps a dot as the decimal separator whatever the device
            // culture, so 18.47 stays "18.47"; a null coordinate formats as nothing, giving
            // "latitude=&longitude=".
            var url = FormattableString.Invariant($"/PickupBranches?latitude={latitude}&longitude={longitude}");

            if (!string.IsNullOrEmpty(searchText))
            {
                // Escaping keeps spaces and accents from breaking the query: "San José" becomes
                // "San%20Jos%C3%A9".
                url = url + "&SearchText=" + Uri.EscapeDataString(searchText);
            }

            var response = await Client.GetAsync(url);
            var result = new List<Branch>();

            if (response.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<List<Branch>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                // Unlike the other list methods, a failed status here raises a bare Exception with
                // no message, so callers must catch it rather than test for an empty list.
                throw new Exception();
            }

            return result;
        }

        internal static async Task<List<SubjectType>> GetSubjectTypes(string searchText = "")
        {
            var url = "/contact/subjectTypesHelp";

            var response = await Client.GetAsync(url);
            var result = new List<SubjectType>();

            if (response.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<List<SubjectType>>(await response.Content.ReadAsStringAsync());
            }

            return result;
        }

        /// <summary>
        /// Serializes the contact, posts it with the bearer Token and a JSON Accept header, and
        /// returns the parsed ApiResponseMessage; a non-success status returns the empty message
        /// created here.
        /// </summary>
        internal static async Task<ApiResponseMessage> ContactHelp(ContactHelp contact)
        {

            ApiResponseMessage result = new ApiResponseMessage();

            try
            {
                var jsonContent = JsonConvert.SerializeObject(contact);

                var request = new HttpRequestMessage(HttpMethod.Post, "/api/ShippingAddress");
                request.Headers.Add("Authorization", "Bearer " + Token);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                request.Content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                var response = await Client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    var stream = await response.Content.ReadAsStreamAsync();
                    Stream receiveStream = stream;
                    StreamReader readStream = new StreamReader(receiveStream, Encoding.UTF8);
                    string contentBody = readStream.ReadToEnd();

                    result = JsonConvert.DeserializeObject<ApiResponseMessage>(contentBody);
                }

                return result;
            }
            catch (System.Net.WebException webException)
            {
                // A WebException carries the server's error response, whose body is parsed as the
                // same message type so the caller gets the server's text instead of an exception.
                StreamReader readStream = new StreamReader(webException.Response.GetResponseStream(), Encoding.UTF8);
                string contentBody = readStream.ReadToEnd();
                result = JsonConvert.DeserializeObject<ApiResponseMessage>(contentBody);
                return result;
            }
        }

        internal static async Task<WelcomeMessageModel> GetWelcomeMessage()
        {
            var param = new
            {
                OperatingSystem = Device.RuntimePlatform,
                VersionNumber = App.SystemVersion
            };

            // Posts the same platform-and-version payload as GetAppVersion and deserializes the
            // reply into WelcomeMessageModel.
            var json = await CompanyFactory.GetWebRequest("/api/salesChannels/Welcome", AppHttpMethod.POST, param);

            return JsonConvert.DeserializeObject<WelcomeMessageModel>(json);
        }

        internal static async Task<List<MenuOption>> GetMenuOptions()
        {
            // Append platform operating system
            var url = "/api/menu?OperatingSystem=" + Device.RuntimePlatform 
                + "&VersionNumber=" + App.SystemVersion;

            // Token is read as each request is built, so a changed Token applies to the next call;
            // a failed status yields an empty list.
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Add("Authorization", "Bearer " + Token);

            var response = await Client.SendAsync(request);
            var result = new List<MenuOption>();

            if (response.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<List<MenuOption>>(await response.Content.ReadAsStringAsync()); 
            }

            return result;
        }

        internal static async Task<MenuResponse> GetCategoryMenuOptions(string categoryName)
        {
            var url = "/api/CategoryMenu/" + categoryName;

            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Add("Authorization", "Bearer " + Token);
            // The app version travels in a Version header here, whereas GetMenuOptions puts it in
            // the query string.
            request.Headers.Add("Version", App.SystemVersion);


            var response = await Client.SendAsync(request);
            // A failed status returns this empty MenuResponse rather than null.
            var result = new MenuResponse();

            if (response.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<MenuResponse>(await response.Content.ReadAsStringAsync());
            }

            return result;
        }
    }
}
