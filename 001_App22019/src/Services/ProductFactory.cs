/*
 * Fetches catalogue data from the API behind BaseFactory: product pages, categories, sort options,
 * brands, laboratories, single products and suggestions. Most methods build a relative URI, send a
 * GET through the inherited Client and deserialize the JSON body with Newtonsoft.Json. On a
 * non-success status they return an empty list or empty object. Brands and laboratories are paged
 * through an X-Pagination response header, whose NextPageLink can be passed back as nextPageUrl on
 * the next call. The barcode lookup goes through GetWebRequest instead and throws when it gets no
 * content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using App2_2019.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App2_2019.Services
{
    public class ProductFactory : BaseFactory
    {
        #region Get
        internal async static Task<List<Item>> GetItems(int pageNumber, int pageSize, string searchText = "", string categoryId = "", string brandId = "", string laboratoryId = "", string orderBy = "", bool? isDeal = null, bool? allowSale = null)
        {
            // PageNumber, PageSize and Name are always present, and only searchText is escaped.
            // E.g. page 2, size 20, searchText "a b" and isDeal true give
            // "/products?PageNumber=2&PageSize=20&Name=a%20b&promocion=True".
            var uri = $"/products?PageNumber={pageNumber}&PageSize={pageSize}&Name={Uri.EscapeDataString(searchText ?? "")}";

            // categoryId, brandId and orderBy are appended unescaped, and only when not blank.
            if (!string.IsNullOrWhiteSpace(categoryId))
            {
                uri += "&CategoryId=" + categoryId;
            }

            if (!string.IsNullOrWhiteSpace(brandId))
            {
                uri += "&BrandId=" + brandId;
            }

            if (!string.IsNullOrWhiteSpace(orderBy))
            {
                uri += "&OrderBy=" + orderBy;
            }

            // A nullable bool's ToString gives "True" or "False", so the server receives
            // capitalized values; null leaves the filter out entirely.
            if (isDeal.HasValue)
            {
                uri += "&promocion=" + isDeal.ToString();
            }

            if (allowSale.HasValue)
            {
                uri += "&allowSale=" + allowSale.ToString();
            }

            var response = await Client.GetAsync(uri);

            var result = new List<Item>();

            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<List<Item>>(content);
            }


            return await Task.FromResult(result);
        }

        internal async static Task<List<ProductCategory>> GetCategories(string name = "")
        {
            // A null name is sent as an empty Name filter.
            var uri = $"/categories?Name={Uri.EscapeDataString(name ?? "")}";

            var response = await Client.GetAsync(uri);

            var result = new List<ProductCategory>();


            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<List<ProductCategory>>(content);

                return await Task.FromResult(result);
            }

            return await Task.FromResult(result);
        }

        internal async static Task<List<OrderByOptionModel>> GetOrderByOptions()
        {
            var uri = $"/api/GetProductFilterOrderOptions";

            var response = await Client.GetAsync(uri);

            var result = new List<OrderByOptionModel>();


            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<List<OrderByOptionModel>>(content);
            }

            return await Task.FromResult(result);
        }

        internal async static Task<Tuple<List<ProductBrand>, string>> GetBrands(string name = "", string nextPageUrl = "")
        {
            var uri = $"/brands?Name={Uri.EscapeDataString(name ?? "")}";

            // A non-blank nextPageUrl replaces the whole URI, so name is ignored and the link is
            // requested exactly as given.
            if (!string.IsNullOrWhiteSpace(nextPageUrl))
            {
                uri = nextPageUrl;
            }

            var response = await Client.GetAsync(uri);

            var result = new List<ProductBrand>();
            var nextPageUrlResult = "";

            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<List<ProductBrand>>(content);

                if (response.Headers.TryGetValues("X-Pagination", out var value))
                {
                    // Only the first X-Pagination value is parsed as JSON. A missing header leaves
                    // "", while a header without NextPageLink yields null, so both mean no next
                    // page was reported.
                    var headerData = JObject.Parse(value.ToList()[0]);
                    nextPageUrlResult = headerData.Value<string>("NextPageLink");
                }
            }

            return Tuple.Create(result, nextPageUrlResult);
        }


        internal async static Task<Tuple<List<ProductLaboratory>, string>> GetLaboratories(string name = "", string nextPageUrl = "")
        {
            // name is inserted without escaping, unlike in GetBrands.
            var uri = $"/laboratories?Name={name}";

            if (!string.IsNullOrWhiteSpace(nextPageUrl))
            {
                uri = nextPageUrl;
            }

            var response = await Client.GetAsync(uri);

            var result = new List<ProductLaboratory>();
            var nextPageUrlResult = "";

            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<List<ProductLaboratory>>(content);

                if (response.Headers.TryGetValues("X-Pagination", out var value))
                {
                    var headerData = JObject.Parse(value.ToList()[0]);
                    nextPageUrlResult = headerData.Value<string>("NextPageLink");
                }
            }

            return Tuple.Create(result, nextPageUrlResult);
        }

        internal async static Task<Item> GetItemByBarCode(string barCode = "")
        {
            // The path has no leading slash and barCode is not escaped.
            var response = await GetWebRequest("productbarcode/" + barCode, AppHttpMethod.GET);


            if (!string.IsNullOrWhiteSpace(response))
            {
                var products = JsonConvert.DeserializeObject<List<Item>>(response);

                // Only the first match is returned; an empty JSON array makes the index throw
                // ArgumentOutOfRangeException.
                return products[0];
            }
            else
            {
                // A null or blank response becomes a generic Exception carrying a user-facing
                // message.
                throw new Exception("Hubo un error al buscar el artículo.");
            }
        }

        internal async static Task<ItemDetail> GetItemById(int itemId)
        {
            var uri = $"/api/product/{itemId}";

            var response = await Client.GetAsync(uri);

            // On a failed status callers get a default ItemDetail, not null.
            var result = new ItemDetail();

            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<ItemDetail>(content);
            }

            return await Task.FromResult(result);
        }

        internal async static Task<List<Item>> GetSuggestedProducts(int itemId)
        {
            var uri = $"/api/suggestedproducts/{itemId}";

            var response = await Client.GetAsync(uri);

            var result = new List<Item>();

            if (response.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<List<Item>>(await response.Content.ReadAsStringAsync());
            }

            return result;
        }

        internal async static Task<List<Item>> GetProductsByList(CancellationToken cancellationToken, string listName, int pageNumber, int pageSize, string searchText = "")
        {
            // The token is checked before building the URI, before sending and before
            // deserializing. It is not passed to GetAsync, so a request already sent runs to
            // completion.
            cancellationToken.ThrowIfCancellationRequested();

            // listName and searchText are escaped, and allowSale=true is always appended; the
            // relative path has no leading slash.
            var uri = $"api/ProductsByList/{Uri.EscapeDataString(listName)}?PageNumber={pageNumber}&PageSize={pageSize}&Name={Uri.EscapeDataString(searchText ?? "")}&allowSale=true";

            cancellationToken.ThrowIfCancellationRequested();

            var response = await Client.GetAsync(uri);

            var result = new List<Item>();

            if (response.IsSuccessStatusCode)
            {
                cancellationToken.ThrowIfCancellationRequested();
                result = JsonConvert.DeserializeObject<List<Item>>(await response.Content.ReadAsStringAsync());
            }

            return result;
        }
        #endregion
    }
}
