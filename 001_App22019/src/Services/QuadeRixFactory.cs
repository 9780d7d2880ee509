// Loyalty calls of the API: the user's points balance and last invoice.
using App2_2019.Models;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace App2_2019.Services
{
    /// <summary>
    /// Both calls GET a single JSON object and hand the body straight to the deserializer; an error
    /// status surfaces as the WebException from GetWebRequest.
    /// </summary>
    public class QuadeRixFactory : BaseFactory
    {
        internal static async Task<QuadeRixInfo> GetQuadeRixInfo()
        {
            var json = await GetWebRequest("api/quaderix", AppHttpMethod.GET);

            return JsonConvert.DeserializeObject<QuadeRixInfo>(json);
        }

        internal static async Task<OrderDetail> GetLastInvoiceInfo()
        {
            // The last invoice comes back in the same OrderDetail shape that the order calls of
            // ShoppingFactory return.
            var json = await GetWebRequest("api/quaderix/lastinvoice", AppHttpMethod.GET);

            return JsonConvert.DeserializeObject<OrderDetail>(json);
        }
    }
}
