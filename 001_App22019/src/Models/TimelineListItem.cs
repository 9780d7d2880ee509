// DTO: one row of a status timeline list.
namespace App2_2019.Models
{
    public class TimelineListItem
    {
        public string StatusDate { get; set; }
        public string StatusDescription { get; set; }
        public bool LastItem { get; set; }
    }
}
