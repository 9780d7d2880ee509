// Binding context of the web page that shows the Ayudamed site (menu tile and carolapp://ayudamed).
namespace App2_2019.ViewModels
{
    public class AyudamedViewModel : BaseViewModel
    {
        public string SourceUrl { get; set; }

        public AyudamedViewModel()
        {
            Title = "Ayudamed";
            SourceUrl = "https://ayudamed.example/";
        }
    }
}
