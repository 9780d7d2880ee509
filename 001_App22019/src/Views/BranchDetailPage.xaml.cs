/*
 * Code-behind for a page whose construction only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App2_2019.Controls;

namespace App2_2019.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BranchDetailPage : ContentPage
	{
		public BranchDetailPage()
		{
			// Named XAML elements stay null until this call builds them.
			InitializeComponent();
		}
	}
}
