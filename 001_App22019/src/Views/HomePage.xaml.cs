/*
 * Builds the home screen: one view model is shared by a carousel and a menu component added below
 * the XAML layout. On every appearance the page refreshes the cart count and in-progress orders.
 * Static flags, set true by the constructor, gate one-time loads (welcome message, version,
 * survey) and a reload of carousel images and menu items; setting RefreshMenu true again forces
 * that reload on the next appearance. AddMessage appends a centered label unless one with the same
 * text exists.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using App2_2019.Helpers;
using App2_2019.ViewModels;
using App2_2019.ViewModels.Components;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    [DesignTimeVisible(false)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Static, so shared by every HomePage instance; each new page resets both flags to true.
        /// </summary>
        internal static bool FirstTime;
        internal static bool RefreshMenu;

        public HomePage()
        {
            InitializeComponent();

            FirstTime = true;
            RefreshMenu = true;

            // Both components below wrap this same view model instance.
            BindingContext = new HomeViewModel();

            layout.Children.Add(new CarouselComponentView
            {
                BindingContext = new CarouselComponent((HomeViewModel)BindingContext)
            });

            layout.Children.Add(new TelbelorMenuComponentView
            {
                BindingContext = new TelbelorMenuComponent((HomeViewModel)BindingContext)
            });
        }

        protected override void OnAppearing()
        {
            try
            {
                ((HomeViewModel)BindingContext).HomeNavbar.GetCartCount();

                // Cleared after running, so these loads happen once per constructed page.
                if (FirstTime)
                {
                    ((HomeViewModel)BindingContext).GetWelcomeMessage();

                    ((HomeViewModel)BindingContext).GetAppVersion();

                    ((HomeViewModel)BindingContext).GetActiveSurvey();

                    FirstTime = false;
                }

                if (RefreshMenu)
                {
                    // Components are found by binding context type, not by view type.
                    foreach (View v in layout.Children)
                    {
                        if (v.BindingContext is TelbelorMenuComponent hol)
                        {
                            hol.LoadItems();
                        }

                        if (v.BindingContext is CarouselComponent ca)
                        {
                            ca.LoadImages();
                        }
                    }

                    RefreshMenu = false;
                }

                ((HomeViewModel)BindingContext).GetInProgressOrders();
            }
            catch(Exception ex)
            {
                // A failure anywhere above skips the remaining steps and goes to the app handler
                // rather than escaping OnAppearing.
                App.Instance.HandleException(ex);
            }
        }

        public void AddMessage(string message)
        {
            Device.BeginInvokeOnMainThread(() => 
            {
                // Exact text match, so adding the same message twice shows a single label.
                if (!layout.Children.OfType<Label>().Where(c=>c.Text == message).Any())
                {
                    var l = new Label
                    {
                        Text = message,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.Start
                    };

                    layout.Children.Add(l);
                }
            });
        }
    }
}
