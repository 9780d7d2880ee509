// Code-behind of the branch map: puts a pin on the map for each branch of the BranchListViewModel.
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BranchMapPage : ContentPage
    {
        /// <summary>
        /// The caller sets the BindingContext to its BranchListViewModel.
        /// </summary>
        public BranchMapPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var viewModel = BindingContext as BranchListViewModel;
            if (viewModel == null || viewModel.Branches == null)
                return;

            branchMap.Pins.Clear();
            foreach (var branch in viewModel.Branches)
            {
                branchMap.Pins.Add(new Pin
                {
                    Type = PinType.Place,
                    Label = branch.Name,
                    Address = branch.Address,
                    Position = branch.Position
                });
            }

            // The map opens on the first branch.
            if (viewModel.Branches.Count > 0)
            {
                branchMap.MoveToRegion(MapSpan.FromCenterAndRadius(viewModel.Branches[0].Position, Distance.FromMeters(10000)));
            }
        }
    }
}
