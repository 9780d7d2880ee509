// DTO: the notices shown above, below and as a popup of a category menu.
namespace App2_2019.Models
{
    public class MenuDisclaimers
    {
        public MenuDisclaimer Top { get; set; }
        public MenuDisclaimer Bottom { get; set; }
        public MenuDisclaimer Popup { get; set; }
    }
}
