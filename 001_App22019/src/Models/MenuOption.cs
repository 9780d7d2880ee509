// DTO: a home or category menu entry and the command it runs.
using System.Collections.Generic;

namespace App2_2019.Models
{
    public class MenuOption
    {
        public string Command { get; set; }
        public string Display { get; set; }
        public string IconUrl { get; set; }
        public int Position { get; set; }
        public ICollection<MenuOptionParameter> Parameters { get; set; }
    }
}
