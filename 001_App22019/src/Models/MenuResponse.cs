// DTO: the options and notices of a category menu.
using System.Collections.Generic;

namespace App2_2019.Models
{
    public class MenuResponse
    {
        public List<MenuOption> Options { get; set; }
        public MenuDisclaimers Disclaimers { get; set; }
    }
}
