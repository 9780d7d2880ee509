/*
 * A title-only navbar; NavbarOptions stays null, so OptionsSize is 0.
 */
namespace App2_2019.ViewModels.Components
{
    public class OnlyTitleNavbarComponent : NavbarComponent
    {
        public OnlyTitleNavbarComponent(string title)
        {
            HasTitle = true;
            Title = title;
        }
    }
}
