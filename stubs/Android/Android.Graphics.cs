// Stands in for Android.Graphics and Android.Graphics.Drawables of Mono.Android: colours, bitmaps and a shape drawable.
namespace Android.Graphics
{
    /// <summary>
    /// Colours wrap a packed ARGB int. DecodeResource keeps only the resource id and reads no
    /// image, and GradientDrawable just stores its settings.
    /// </summary>
    public struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));

        public static Color WhiteSmoke => new Color(unchecked((int)0xFFF5F5F5));

        public static implicit operator int(Color color) => color.argb;
    }

    public class Bitmap : Java.Lang.Object
    {
        internal int ResourceId { get; }

        internal Bitmap(int resourceId)
        {
            ResourceId = resourceId;
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            return new Bitmap(id);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class GradientDrawable : Drawable
    {
        float cornerRadius;
        int strokeWidth;
        int strokeColor;
        int color;

        public void SetCornerRadius(float radius)
        {
            cornerRadius = radius;
        }

        public void SetStroke(int width, Color color)
        {
            (strokeWidth, strokeColor) = (width, color);
        }

        public void SetColor(int argb)
        {
            color = argb;
        }
    }
}
