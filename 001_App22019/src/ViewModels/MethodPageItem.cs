// One tab of DeliveryMethodPage and PaymentMethodPage: its header (icon, title, styles) and its content.
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class MethodPageItem
    {
        public string ViewTitle { get; set; }
        public string Icon { get; set; }
        public Color IconTextColor { get; set; }
        public Style HeaderLabelStyle { get; set; }
        public Style HeaderStackLayoutStyle { get; set; }
        public View Content { get; set; }
    }
}
