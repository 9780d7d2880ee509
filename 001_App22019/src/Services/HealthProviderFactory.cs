/*
 * Queries the health-directory endpoints for doctors or hospitals, specialties and cities, using
 * relative paths against BaseFactory.BaseApiUrl. Each method issues one GET and, on a success
 * status, deserializes the JSON body with Newtonsoft.Json. Otherwise it falls back to an empty
 * list or an error-coded response. Exceptions thrown by GetAsync itself are not caught here.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using App2_2019.Models;
using Newtonsoft.Json;

namespace App2_2019.Services
{
    public class HealthProviderFactory
    {
        /// <summary>
        /// Expression-bodied, so every read builds a new HttpClient; each request in this class
        /// uses its own client with the current BaseApiUrl.
        /// </summary>
        private static HttpClient Client => new HttpClient()
        {
            BaseAddress = new Uri(BaseFactory.BaseApiUrl)
        };

        /// <summary>
        /// Empty filter arguments still appear in the query string as empty values, e.g.
        /// "SpecialtyId=&amp;CityId=&amp;Name=". searchText is URL-encoded, so spaces or '&amp;' in
        /// it stay part of the name.
        /// </summary>
        internal async static Task<ApiResponseData<List<HealthProvider>>> GetHealthProviders(HealthProviderType type, string specialtyId = "", string cityId = "", string searchText = "")
        {
            var uri = "/Doctors/DoctorInfo?SpecialtyId=" + specialtyId + "&CityId=" + cityId + "&Name=" + HttpUtility.UrlEncode(searchText);

            // Hospitals switch only the path; the query string is built the same way as for
            // doctors. E.g. type Hospital with cityId "3" and defaults elsewhere requests
            // "/Clinicas/ClinicasInfo?SpecialtyId=&CityId=3&Name=".
            if (type == HealthProviderType.Hospital)
            {
                uri = "/Clinicas/ClinicasInfo?SpecialtyId=" + specialtyId + "&CityId=" + cityId + "&Name=" + HttpUtility.UrlEncode(searchText);
            }

            var response = await Client.GetAsync(uri);

            var result = new ApiResponseData<List<HealthProvider>>();

            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                var providers = JsonConvert.DeserializeObject<List<HealthProvider>>(content);

                result.Data = providers;
            }
            else
            {
                // Any non-success status, not just a not-found, replaces the result with Code 1
                // and a no-results message and leaves Data unset.
                result = new ApiResponseData<List<HealthProvider>>
                {
                    Code = 1,
                    Message = "No se encontró ningún resultado para los filtros aplicados a la busqueda"
                };
            }


            // Awaiting Task.FromResult just yields result; no further asynchronous work happens.
            return await Task.FromResult(result);
        }

        internal async static Task<List<Specialty>> GetSpecialties()
        {
            var uri = "/Speciality/SpecialityInfo";

            var response = await Client.GetAsync(uri);

            // Returned as is when the status is not successful, so callers get an empty list
            // rather than an error.
            var result = new List<Specialty>();

            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<List<Specialty>>(content);
            }


            return await Task.FromResult(result);
        }


        internal async static Task<List<City>> GetCities()
        {
            var uri = "/Cities/CitiesInfo";

            var response = await Client.GetAsync(uri);

            // Same fallback as GetSpecialties: an empty list on any non-success status.
            var result = new List<City>();

            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<List<City>>(content);
            }


            return await Task.FromResult(result);
        }

    }
}
