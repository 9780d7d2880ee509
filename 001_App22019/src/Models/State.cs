// DTO: a state (province) for addresses.
namespace App2_2019.Models
{
    public class State
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int StateId { get; set; }
        public string StateName { get; set; }
    }
}
