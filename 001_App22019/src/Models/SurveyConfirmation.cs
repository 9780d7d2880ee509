// DTO: the page shown after a survey is sent.
namespace App2_2019.Models
{
    public class SurveyConfirmation
    {
        public string Url { get; set; }
        public string Html { get; set; }
    }
}
