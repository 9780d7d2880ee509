/*
 * A content view for one pickup branch whose layout comes from compiled XAML, exposing a bindable
 * IsBranchEnabled flag that pages can set or bind.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickupBranchItemView : ContentView
    {
        #region Backing Store for Model Properties
        /// <summary>
        /// Registered once per type; the flag starts true when nothing sets or binds it.
        /// </summary>
        public static BindableProperty IsBranchEnabledProperty = BindableProperty.Create("IsBranchEnabled", typeof(bool), typeof(PickupBranchItemView), true, BindingMode.Default, null, OnIsBranchEnabledPropertyChanged);

        public bool IsBranchEnabled
        {
            get { return (bool)GetValue(PickupBranchItemView.IsBranchEnabledProperty); }
            set { SetValue(PickupBranchItemView.IsBranchEnabledProperty, value); }
        }
        #endregion

        private static void OnIsBranchEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public PickupBranchItemView()
        {
            // Builds the XAML-defined children; named elements are unset before this runs.
            InitializeComponent();
        }

    }
}
