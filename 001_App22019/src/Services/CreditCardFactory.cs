/*
 * Manages the signed-in customer's saved cards against the card API: listing cards and payment
 * methods, adding and deleting a card, reading card types, requesting a validation code with the
 * card's CVV and submitting a validation code through Validate. The two list calls use
 * HttpWebRequest with App.Instance.AccessToken, DeleteCreditCard uses the shared Client, and the
 * rest go through GetWebRequest inherited from BaseFactory. Failure handling differs by method:
 * list calls keep an empty list, AddCreditCard, GetCreditCardTypes and Validate throw a bare
 * Exception on an empty reply, and DeleteCreditCard throws with the reason phrase.
 */
using App2_2019.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace App2_2019.Services
{
    public class CreditCardFactory :  BaseFactory
    {
        internal static async Task<List<CreditCard>> GetCreditCardList()
        {
            var result = new List<CreditCard>();

            string accessToken = App.Instance.AccessToken;

            var request = (HttpWebRequest)WebRequest.Create(new Uri(BaseApiUrl + "api/v2/creditCards"));
            request.PreAuthenticate = true;
            request.Headers.Add("Authorization", "Bearer " + accessToken);
            request.Accept = "application/json";

            // GetResponseAsync throws WebException for error statuses, so the empty list survives
            // only when a reply arrives with a status other than OK, such as 204; the using blocks
            // dispose the reader and response either way.
            using (var response = (HttpWebResponse)await request.GetResponseAsync())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                if(response.StatusCode == HttpStatusCode.OK)
                {
                    var listjson = await reader.ReadToEndAsync();
                    result = JsonConvert.DeserializeObject<List<CreditCard>>(listjson);
                }
            }

            return result;
        }

        internal static async Task<List<PaymentMethod>> GetPaymentMethods()
        {
            var result = new List<PaymentMethod>();

            string accessToken = App.Instance.AccessToken;

            var request = (HttpWebRequest)WebRequest.Create(new Uri(BaseApiUrl + "/api/PaymentMethods"));
            request.PreAuthenticate = true;
            request.Headers.Add("Authorization", "Bearer " + accessToken);
            request.Accept = "application/json";

            using (var response = (HttpWebResponse)await request.GetResponseAsync())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var listjson = await reader.ReadToEndAsync();
                    result = JsonConvert.DeserializeObject<List<PaymentMethod>>(listjson);
                }
            }

            return result;
        }

        internal static async Task<string> AddCreditCard(CreditCard creditCard)
        {
            string result = string.Empty;
            
            // The card number loses its spaces and the owner name its outer whitespace, so "1234
            // 5678" is sent as "12345678"; CustomerId comes from App.Instance.UserInfo, which must
            // already be set.
            var param = new
            {
                CustomerId = App.Instance.UserInfo.CustomerId,
                OwnerName = creditCard.OwnerName.Trim(),
                ExpirationMonth = creditCard.ExpirationMonth,
                ExpirationYear = creditCard.ExpirationYear,
                CardNumber = creditCard.CardNumber.Replace(" ", string.Empty),
                CardTypeId = creditCard.CardTypeId
            };

            var json = await GetWebRequest("api/v2/creditCards/", AppHttpMethod.POST, param);

            if (!string.IsNullOrEmpty(json))
            {
                // Only the Id of the card the server returns is kept; a null or empty reply throws
                // instead.
                result = JsonConvert.DeserializeObject<CreditCard>(json).Id;
            }
            else
            {
                throw new Exception();
            }

            return result;
        }

        internal static async Task<IList<CreditCardType>> GetCreditCardTypes()
        {
            var result = new List<CreditCardType>();
            var json = await GetWebRequest("api/v2/creditCards/types", AppHttpMethod.GET);

            if (!string.IsNullOrEmpty(json))
            {
                result = JsonConvert.DeserializeObject<List<CreditCardType>>(json);
            }
            else
            {
                throw new Exception();
            }

            return result;
        }

        /// <summary>
        /// Returns true or throws with the server's ReasonPhrase; it never returns false.
        /// </summary>
        internal static async Task<bool> DeleteCreditCard(string creditCardId)
        {
            var request = new HttpRequestMessage(HttpMethod.Delete, "api/v2/creditCards/" + creditCardId);
            // Both headers go on this request alone; the shared client's defaults stay unchanged.
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            request.Headers.Add("Authorization", "Bearer " + App.Instance.AccessToken);

            var response = await Client.SendAsync(request);

            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(response.ReasonPhrase);
            }

            return true;

        }

        internal static async Task<ApiResponseModel> RequestValidationCode(string creditCardId, string cvv)
        {
            var result = new ApiResponseModel();

            var param = new
            {
                CreditCardId = creditCardId,
                Cvv = Convert.ToInt32(cvv)
            };

            var json = await GetWebRequest("api/v2/creditCards/RequestValidationCode", AppHttpMethod.POST, param);

            // This check also rejects whitespace, and a blank reply returns the empty model made
            // above rather than throwing as Validate does.
            if (!string.IsNullOrWhiteSpace(json))
            {
                result = JsonConvert.DeserializeObject<ApiResponseModel>(json);
            }

            return result;
        }

        /// <summary>
        /// Takes customerId from the caller instead of App.Instance.UserInfo, and throws on a null
        /// or empty reply before deserializing.
        /// </summary>
        internal static async Task<ApiResponseModel> Validate(string creditCardId, string validationCode, int customerId)
        {
            var url = "api/v2/creditCards/validate";

            var param = new
            {
                CreditCardId = creditCardId,
                ValidationCode = validationCode,
                CustomerId = customerId
            };

            var json = await GetWebRequest(url, AppHttpMethod.POST, param);

            if(string.IsNullOrEmpty(json))
            {
                throw new Exception();
            }

            return JsonConvert.DeserializeObject<ApiResponseModel>(json);
        }
    }
}
