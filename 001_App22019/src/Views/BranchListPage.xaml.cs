// Code-behind of the branch list: creates the BranchListViewModel and loads the branches once.
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BranchListPage : ContentPage
    {
        public BranchListPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only the first appearance creates the view model and loads the list; returning from
            // a branch or the map keeps it.
            if (BindingContext == null)
            {
                BindingContext = new BranchListViewModel();
                ((BranchListViewModel)BindingContext).GetBranches();
            }
        }
    }
}
