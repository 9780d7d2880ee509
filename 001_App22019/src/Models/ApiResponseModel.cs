// DTO: the API's answer to a credit card validation request.
namespace App2_2019.Models
{
    public class ApiResponseModel
    {
        public bool IsValid { get; set; }
        public string Message { get; set; }
    }
}
