// DTO: an item attached to an analytics event.
namespace App2_2019.Models
{
    public class FirebaseItem
    {
        public string ItemName { get; set; }
    }
}
