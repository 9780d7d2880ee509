// DTO: a result code and message wrapped around returned data (0 = success).
namespace App2_2019.Models
{
    public class ApiResponseData<T>
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
    }
}
