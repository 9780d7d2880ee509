/*
 * Code-behind for a page whose layout comes from compiled XAML; it refills a time-interval entry
 * with "1" whenever its text is cleared or left as whitespace only.
 */
using App2_2019.Controls;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddAlarmPage : ContentPage
    {
        public AddAlarmPage()
        {
            InitializeComponent();
        }

        private void txtTimeInterval_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text to "1" raises TextChanged again, but "1" fails this check, so the
            // handler does not loop.
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                ((Helpers.CustomEntry)sender).Text = "1";
            }
        }
    }
}
