using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using App2_2019.Droid;

[assembly: ExportRenderer(typeof(App2_2019.Helpers.CustomEntry), typeof(CustomEntryRenderer))]

namespace App2_2019.Droid
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // Control is null until the native view exists. In that case the entry keeps its
            // default look.
            if (Control != null)
            {
                // Crear un fondo personalizado con bordes redondeados y borde gris claro
                var background = new GradientDrawable();
                // Radius, stroke width and padding are raw pixels, not scaled by density, so they
                // look smaller on high-density screens.
                background.SetCornerRadius(10); // Ajusta el radio de los bordes redondeados según sea necesario
                background.SetStroke(2, Android.Graphics.Color.LightGray); // Borde gris claro
                background.SetColor(Android.Graphics.Color.WhiteSmoke);

                // Establecer el fondo personalizado en el control nativo
                Control.SetBackground(background);

                // Puedes agregar padding para ajustar el espaciado dentro del campo de entrada
                Control.SetPadding(32, 16, 32, 16);
            }
        }
    }
}
