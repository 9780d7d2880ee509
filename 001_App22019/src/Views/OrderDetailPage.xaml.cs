/*
 * Code-behind for a compiled XAML content page that clears a ListView's selection as soon as an
 * item is selected.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderDetailPage : ContentPage
    {
        public OrderDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resetting SelectedItem to null means no row stays highlighted, and the same row can be
        /// selected again.
        /// </summary>
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

    }
}
