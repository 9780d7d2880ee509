// DTO: one notice shown with a category menu.
namespace App2_2019.Models
{
    public class MenuDisclaimer
    {
        public string Message { get; set; }
    }
}
