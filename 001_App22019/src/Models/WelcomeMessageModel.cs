// DTO: the welcome message shown on the home page.
namespace App2_2019.Models
{
    public class WelcomeMessageModel
    {
        public string Message { get; set; }
        public string MessageHtml { get; set; }
    }
}
