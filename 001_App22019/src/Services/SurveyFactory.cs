// Survey calls of the API: the user's pending survey and its answers.
using App2_2019.Models;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace App2_2019.Services
{
    /// <summary>
    /// GET and POST share the api/survey path: the GET fetches the pending Survey, and the POST
    /// sends a Survey back and returns a SurveyConfirmation.
    /// </summary>
    public class SurveyFactory : BaseFactory
    {
        internal static async Task<Survey> GetActiveSurvey()
        {
            var json = await GetWebRequest("api/survey", AppHttpMethod.GET);

            return JsonConvert.DeserializeObject<Survey>(json);
        }

        internal static async Task<SurveyConfirmation> UpdateSurvey(Survey survey)
        {
            // The survey as the user has changed it is posted whole as the JSON body.
            var json = await GetWebRequest("api/survey", AppHttpMethod.POST, survey);

            return JsonConvert.DeserializeObject<SurveyConfirmation>(json);
        }
    }
}
