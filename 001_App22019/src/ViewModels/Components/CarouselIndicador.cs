/*
 * One indicator dot, identified by Index. Setting IsSelected raises a change notice and swaps
 * ImageSource between the selected and unselected circle images embedded in this assembly.
 */
using System;
using System.Reflection;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class CarouselIndicador : NotifyPropertyChanged
    {
        private bool isSelected;
        public int Index { get; set; }
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
                // Runs on every set, even when the value is unchanged, so the image source is
                // rebuilt each time.
                SetImageSource();
            }
        }

        private ImageSource imageSource;

        public ImageSource ImageSource
        {
            get => imageSource;
            set
            {
                imageSource = value;
                OnPropertyChanged("ImageSource");
            }
        }

        private void SetImageSource()
        {
            if (IsSelected)
            {
                // The resource is looked up by its full embedded name in the assembly that
                // contains this class.
                ImageSource = ImageSource.FromResource("App2_2019.Resources.Drawable.selected_circle.png", typeof(CarouselIndicador).GetTypeInfo().Assembly);
            }
            else
            {
                ImageSource = ImageSource.FromResource("App2_2019.Resources.Drawable.unselected_circle.png", typeof(CarouselIndicador).GetTypeInfo().Assembly);
            }
        }
    }
}
