/*
 * Manages the user's insurance records and coverage against the API reached through BaseFactory.
 * Coverage, insurer and list reads use the inherited Client and GetWebRequest helpers. Save,
 * update and remove each build their own HttpClient, with a bearer token from
 * App.Instance.AccessToken and a JSON Accept header. Save and update send the same multipart form
 * of three text fields and two photo streams; they differ only in POST versus PUT and the target
 * path. The write methods deserialize the body as ApiResponseMessage without checking the status
 * code, so failure messages reach the caller the same way as success.
 */
using App2_2019.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App2_2019.Services
{
    public class InsuranceFactory : BaseFactory
    {
        internal async static Task<string> GetCoveragePercent()
        {
            var uri = "/orders/cart/calculateInsuranceCoverage";

            // Posts an empty string body; the request carries no data of its own.
            var response = await Client.PostAsync(uri, new StringContent(""));

            var result = new JObject();

            if (response.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<JObject>(response.Content.ReadAsStringAsync().Result);
            }

            // Returns the "coveredAmount" field as a string. After a failed status the JObject is
            // empty, so Value<string> finds no key and returns null.
            return result.Value<string>("coveredAmount");
        }

        internal async static Task<List<Insurer>> GetInsurers()
        {
            var uri = "/insurances";

            var response = await Client.GetAsync(uri);

            var result = new List<Insurer>();

            if (response.IsSuccessStatusCode)
            {
                // On a non-success status the empty list above is returned.
                result = JsonConvert.DeserializeObject<List<Insurer>>(response.Content.ReadAsStringAsync().Result);
            }

            return result;
        }

        internal async static Task<List<Insurance>> GetInsuranceList()
        {
            try
            {
                var result = new List<Insurance>();
            
                var response = await GetWebRequest("/account/ars", AppHttpMethod.GET);

                // A null, empty or whitespace response from GetWebRequest yields an empty list
                // without calling the deserializer.
                if (!string.IsNullOrWhiteSpace(response))
                {
                    result = JsonConvert.DeserializeObject<List<Insurance>>(response);
                }

                return result;
            }
            catch (Exception)
            {
                // The bare throw rethrows with the original stack trace, so exceptions from
                // GetWebRequest or JsonConvert reach callers unchanged.
                throw;
            }
           
        }

        

        internal async static Task<ApiResponseMessage> SaveInsurance(Insurance insurance)
        {
            // new Byte[n].Length is just n, so each StreamContent gets a buffer as long as its
            // stream. The photo streams must be non-null and report a Length, and a zero-length
            // stream makes StreamContent throw because its buffer size must be positive. A null
            // InsuranceNumber or IdentityNumber makes StringContent throw.
            var formData = new MultipartFormDataContent
            {
                {new StringContent(insurance.InsuranceNumber, Encoding.UTF8), "InsuranceNumber"},
                {new StringContent(insurance.InsuranceId.ToString(), Encoding.UTF8), "InsuranceId"},
                {new StringContent(insurance.IdentityNumber, Encoding.UTF8), "IdentityNumber"},
                {new StreamContent(insurance.DocumentPhoto, new Byte[insurance.DocumentPhoto.Length].Length),"DocumentPhoto",insurance.DocumentPhotoFileName},
                {new StreamContent(insurance.CarnetPhoto, new Byte[insurance.CarnetPhoto.Length].Length),"CarnetPhoto",insurance.CarnetPhotoFileName}
            };

            var accessToken = App.Instance.AccessToken;

            var httpClientHandler = new HttpClientHandler
            {
                PreAuthenticate = true
            };

            using (var httpClient = new HttpClient(httpClientHandler))
            {
                httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + accessToken);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // BaseApiUrl is joined with no separator, so it must already end with a slash for
                // the path to be account/ars under it.
                var uri = new Uri(BaseApiUrl + "account/ars");

                var response = await httpClient.PostAsync(uri, formData);

                // The body is read whatever the status code; an empty body deserializes to null,
                // and non-JSON text makes DeserializeObject throw.
                var responseStream = new StreamReader(await response.Content.ReadAsStreamAsync());

                var result = JsonConvert.DeserializeObject<ApiResponseMessage>(await responseStream.ReadToEndAsync());

                return result;
            }
        }

        internal async static Task<ApiResponseMessage> UpdateInsurance(Insurance insurance)
        {
            var formData = new MultipartFormDataContent
            {
                {new StringContent(insurance.InsuranceNumber, Encoding.UTF8), "InsuranceNumber"},
                {new StringContent(insurance.InsuranceId.ToString(), Encoding.UTF8), "InsuranceId"},
                {new StringContent(insurance.IdentityNumber, Encoding.UTF8), "IdentityNumber"},
                {new StreamContent(insurance.DocumentPhoto, new Byte[insurance.DocumentPhoto.Length].Length),"DocumentPhoto",insurance.DocumentPhotoFileName},
                {new StreamContent(insurance.CarnetPhoto, new Byte[insurance.CarnetPhoto.Length].Length),"CarnetPhoto",insurance.CarnetPhotoFileName}
            };

            var accessToken = App.Instance.AccessToken;

            var httpClientHandler = new HttpClientHandler
            {
                PreAuthenticate = true
            };

            using (var httpClient = new HttpClient(httpClientHandler))
            {
                httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + accessToken);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // InsuranceId and InsuranceNumber are placed in the path unescaped; e.g. id 4 and
                // number "A1" give "account/ars/4/A1".
                var uri = new Uri(BaseApiUrl + "account/ars/" + insurance.InsuranceId +"/" + insurance.InsuranceNumber );

                var response = await httpClient.PutAsync(uri, formData);

                return await GetMessage(response);
            }
        }

        /// <summary>
        /// Reads the whole body with a synchronous ReadToEnd and deserializes it regardless of
        /// response.StatusCode.
        /// </summary>
        private async static Task<ApiResponseMessage> GetMessage(HttpResponseMessage response)
        {
            var responseStream = new StreamReader(await response.Content.ReadAsStreamAsync());

            var result = JsonConvert.DeserializeObject<ApiResponseMessage>(responseStream.ReadToEnd());

            return result;
        }

        internal async static Task<ApiResponseMessage> RemoveInsurance(string insuranceNumber)
        {
            var accessToken = App.Instance.AccessToken;

            var httpClientHandler = new HttpClientHandler
            {
                PreAuthenticate = true
            };

            using (var httpClient = new HttpClient(httpClientHandler))
            {
                httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + accessToken);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                
                // Only insuranceNumber goes in the path here, whereas UpdateInsurance also
                // includes the insurer id.
                var response = await httpClient.DeleteAsync(new Uri(BaseApiUrl + "account/ars/" + insuranceNumber));
                
                var responseStream = new StreamReader(await response.Content.ReadAsStreamAsync());

                var result = JsonConvert.DeserializeObject<ApiResponseMessage>(await responseStream.ReadToEndAsync());

                return result;
            }
        }
    }
}
