// DTO: a message sent from the contact form.
namespace App2_2019.Models
{
    public class ContactHelp
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Comment { get; set; }
        public int SubjectType { get; set; }
    }
}
