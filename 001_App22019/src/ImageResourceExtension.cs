/*
 * A XAML markup extension that turns its Source text, which is the content property, into an
 * ImageSource for an embedded resource in the assembly that defines this class.
 */
using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019
{

    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            try
            {
                if (Source == null)
                {
                    return null;
                }
                return ImageSource.FromResource(Source, typeof(ImageResourceExtension).GetTypeInfo().Assembly);
            }
            catch (Exception)
            {
                // When loading fails, the app's exception handler receives the resource name
                // appended to the message, and no image is returned. A null Source also returns no
                // image.
                App.Instance.HandleException(new Exception("El error esta en este icono" + Source));
                return null;
            }
        }
    }
}
