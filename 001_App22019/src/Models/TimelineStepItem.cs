// DTO: one step of an order's tracking bar (Status = reached).
namespace App2_2019.Models
{
    public class TimelineStepItem
    {
        public int Position { get; set; }
        public bool Status { get; set; }
    }
}
