// Address calls of the API: the user's shipping addresses and the state, city and sector lookups.
using App2_2019.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace App2_2019.Services
{
    /// <summary>
    /// Each method builds a path under api/ and sends it through the inherited GetWebRequest, which
    /// adds the bearer token when signed in; nothing here catches, so the WebException that
    /// GetWebRequest throws on an error status reaches the caller.
    /// </summary>
    public class AddressFactory : BaseFactory
    {
        internal static async Task<List<Address>> GetShippingAddressList()
        {
            // Starts empty so that a blank or whitespace-only reply body still yields an empty
            // list for the caller.
            var result = new List<Address>();
            var json = await GetWebRequest("api/ShippingAddress", AppHttpMethod.GET);

            if (!string.IsNullOrWhiteSpace(json))
            {
                result = JsonConvert.DeserializeObject<List<Address>>(json);
            }

            return result;
        }

        internal static async Task PostAddress(Address address)
        {
            await GetWebRequest("api/ShippingAddress", AppHttpMethod.POST, address);
        }

        internal static async Task UpdateAddress(Address address)
        {
            // The id in the path selects the address to change, and the same Address is also sent
            // whole as the JSON body, with the POST verb just as for creation.
            await GetWebRequest("api/ShippingAddress/" + address.ShippingAddressId, AppHttpMethod.POST, address);
        }

        internal static async Task DeleteShippingAddress(int shippingAddressId)
        {
            // The id travels twice: in the path and as the ShippingAddressId field of an anonymous
            // JSON body.
            await GetWebRequest("api/ShippingAddress/" + shippingAddressId + "/delete", AppHttpMethod.POST, new { ShippingAddressId = shippingAddressId });
        }

        internal static async Task<List<State>> GetStates(string searchText)
        {
            var result = new List<State>();
            // searchText goes into the query string as given; a null interpolates as an empty
            // string, giving "Name=".
            var json = await GetWebRequest($"api/states?Name={searchText}", AppHttpMethod.GET);

            if (!string.IsNullOrWhiteSpace(json))
            {
                result = JsonConvert.DeserializeObject<List<State>>(json);
            }

            return result;
        }

        internal static async Task<List<City>> GetCities(string stateId, string searchText)
        {
            var result = new List<City>();
            // Cities are nested under a state, and GetNeighborhoods below nests one level deeper,
            // so the state id is needed before cities and both ids before sectors.
            var json = await GetWebRequest($"api/states/{stateId}/cities?Name={searchText}", AppHttpMethod.GET);

            if (!string.IsNullOrWhiteSpace(json))
            {
                result = JsonConvert.DeserializeObject<List<City>>(json);
            }

            return result;
        }

        internal static async Task<List<Neighborhood>> GetNeighborhoods(string stateId, string cityId, string searchText)
        {
            var result = new List<Neighborhood>();
            var json = await GetWebRequest($"api/states/{stateId}/cities/{cityId}/sectors?Name={searchText}", AppHttpMethod.GET);

            if (!string.IsNullOrWhiteSpace(json))
            {
                result = JsonConvert.DeserializeObject<List<Neighborhood>>(json);
            }

            return result;
        }
    }
}
