// Entry that the platform renderers draw in the app's own look.
using Xamarin.Forms;

namespace App2_2019.Helpers
{
    public class CustomEntry : Entry
    {
    }
}
