/*
 * Xamarin.Forms page whose constructor only builds the compiled XAML layout. It also has two
 * settable properties that this code leaves null.
 */
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App2_2019.Views.Components;
using App2_2019.Controls;


using App2_2019.Services;
using App2_2019.Models;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListPage : ContentPage
    {
        
        /// <summary>
        /// Starts null; nothing here creates or fills this collection.
        /// </summary>
        public ObservableCollection<string> Items { get; set; }
        public INavigation SourceNavigation { get; set; }

        public ProductListPage()
        {
            InitializeComponent();

        }
    }
}
