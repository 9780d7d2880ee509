// DTO: a key/value parameter passed to a menu command.
namespace App2_2019.Models
{
    public class MenuOptionParameter
    {
        public string Key { get; set; }
        public object Value { get; set; }
    }
}
