// DTO: a home page carousel banner.
namespace App2_2019.Models
{
    public class BannerItem
    {
        public string Banner_Image { get; set; }
        public string Page_Url { get; set; }
        public int Priority { get; set; }
    }
}
