// DTO: the code and message the API answers to a write request.
namespace App2_2019.Models
{
    public class ApiResponseMessage
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }
}
