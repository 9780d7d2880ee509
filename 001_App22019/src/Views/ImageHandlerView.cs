// Photo field: the chosen image, and buttons to pick it from the gallery or take it with the camera.
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.Views
{
    /// <summary>
    /// Shows an optional image above a row of two buttons, gallery and camera. Six bindable
    /// properties each push their value into a child control from their change callback:
    /// ImageSource and HasImage go into the Image, and the commands and parameters go into the
    /// matching Button. The view runs no logic of its own, so taps go straight to the bound
    /// commands.
    /// </summary>
    public class ImageHandlerView : ContentView
    {
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ImageHandlerView),
            propertyChanged: (bindable, oldValue, newValue) => ((ImageHandlerView)bindable).image.Source = (ImageSource)newValue);

        /// <summary>
        /// HasImage alone shows or hides the image, and setting ImageSource leaves the image
        /// hidden, so callers must set both. The default false matches the Image's starting
        /// IsVisible, and a callback fires only on a real change, so setting false first does
        /// nothing.
        /// </summary>
        public static readonly BindableProperty HasImageProperty = BindableProperty.Create(nameof(HasImage), typeof(bool), typeof(ImageHandlerView), false,
            propertyChanged: (bindable, oldValue, newValue) => ((ImageHandlerView)bindable).image.IsVisible = (bool)newValue);

        /// <summary>
        /// A null command clears the button's Command. A non-null one also drives the button's
        /// IsEnabled through CanExecute, as Xamarin.Forms buttons do.
        /// </summary>
        public static readonly BindableProperty GalleryCommandProperty = BindableProperty.Create(nameof(GalleryCommand), typeof(ICommand), typeof(ImageHandlerView),
            propertyChanged: (bindable, oldValue, newValue) => ((ImageHandlerView)bindable).galleryButton.Command = (ICommand)newValue);

        public static readonly BindableProperty CameraCommandProperty = BindableProperty.Create(nameof(CameraCommand), typeof(ICommand), typeof(ImageHandlerView),
            propertyChanged: (bindable, oldValue, newValue) => ((ImageHandlerView)bindable).cameraButton.Command = (ICommand)newValue);

        /// <summary>
        /// Forwarded unchanged as the button's CommandParameter, which the command receives in both
        /// Execute and CanExecute.
        /// </summary>
        public static readonly BindableProperty GalleryParameterProperty = BindableProperty.Create(nameof(GalleryParameter), typeof(object), typeof(ImageHandlerView),
            propertyChanged: (bindable, oldValue, newValue) => ((ImageHandlerView)bindable).galleryButton.CommandParameter = newValue);

        public static readonly BindableProperty CameraParameterProperty = BindableProperty.Create(nameof(CameraParameter), typeof(object), typeof(ImageHandlerView),
            propertyChanged: (bindable, oldValue, newValue) => ((ImageHandlerView)bindable).cameraButton.CommandParameter = newValue);

        /// <summary>
        /// AspectFit scales the whole picture into the 150-unit height without cropping, leaving
        /// empty bands where the aspect ratios differ.
        /// </summary>
        readonly Image image = new Image { IsVisible = false, HeightRequest = 150, Aspect = Aspect.AspectFit };
        /// <summary>
        /// FillAndExpand on both buttons makes them share the row's spare width.
        /// </summary>
        readonly Button galleryButton = new Button { Text = "Galería", HorizontalOptions = LayoutOptions.FillAndExpand };
        readonly Button cameraButton = new Button { Text = "Cámara", HorizontalOptions = LayoutOptions.FillAndExpand };

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public bool HasImage
        {
            get { return (bool)GetValue(HasImageProperty); }
            set { SetValue(HasImageProperty, value); }
        }

        public ICommand GalleryCommand
        {
            get { return (ICommand)GetValue(GalleryCommandProperty); }
            set { SetValue(GalleryCommandProperty, value); }
        }

        public ICommand CameraCommand
        {
            get { return (ICommand)GetValue(CameraCommandProperty); }
            set { SetValue(CameraCommandProperty, value); }
        }

        public object GalleryParameter
        {
            get { return GetValue(GalleryParameterProperty); }
            set { SetValue(GalleryParameterProperty, value); }
        }

        public object CameraParameter
        {
            get { return GetValue(CameraParameterProperty); }
            set { SetValue(CameraParameterProperty, value); }
        }

        public ImageHandlerView()
        {
            Content = new StackLayout
            {
                Children =
                {
                    image,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { galleryButton, cameraButton }
                    }
                }
            };
        }
    }
}
