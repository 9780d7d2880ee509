using Xamarin.Forms;

namespace App2_2019
{
    public partial class App : Application
    {
    }
}
