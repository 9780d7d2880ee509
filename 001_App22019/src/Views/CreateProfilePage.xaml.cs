/*
 * Code-behind for a two-tab profile page: a carousel holds the pages, and two headers show which
 * page is active by switching between the ActiveTabHeader and InactiveTabHeader styles from the
 * application resources. Swiping the carousel restyles the headers by position, while tapping a
 * header first asks the view model to change position and only scrolls and restyles when it
 * agrees.
 */
using System;
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateProfilePage : ContentPage
    {
        public CreateProfilePage()
        {
            InitializeComponent();            
        }

        private void carousel_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            // Only position 0 marks the first header active; any other position marks the second.
            if (e.CurrentPosition == 0)
            {
               header1.Style = (Style)Application.Current.Resources["ActiveTabHeader"];
               header2.Style = (Style)Application.Current.Resources["InactiveTabHeader"];
            }
            else
            {

                header1.Style = (Style)Application.Current.Resources["InactiveTabHeader"];
                header2.Style = (Style)Application.Current.Resources["ActiveTabHeader"];
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The cast throws unless BindingContext is a CreateUserProfileViewModel; a false
            // result leaves carousel and headers unchanged.
            if (((CreateUserProfileViewModel)BindingContext).ChangePosition(0))
            {
                // Scrolls to item 0 without animation.
                carousel.ScrollTo(0, -1, ScrollToPosition.MakeVisible, false);
                
                header1.Style = (Style)Application.Current.Resources["ActiveTabHeader"];
                header2.Style = (Style)Application.Current.Resources["InactiveTabHeader"];
            }
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            if (((CreateUserProfileViewModel)BindingContext).ChangePosition(1))
            {
                // Mirrors the first tap handler, moving the carousel to item 1 and marking the
                // second header active.
                carousel.ScrollTo(1, -1, ScrollToPosition.MakeVisible, false);
                header1.Style = (Style)Application.Current.Resources["InactiveTabHeader"];
                header2.Style = (Style)Application.Current.Resources["ActiveTabHeader"];

            }
        }
    }
}
