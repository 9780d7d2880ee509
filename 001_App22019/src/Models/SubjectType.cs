// DTO: a subject of the contact form.
namespace App2_2019.Models
{
    public class SubjectType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
