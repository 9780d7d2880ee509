// Stands in for Android.Views.View of Mono.Android: a native view's background, padding and click.
namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        int paddingLeft, paddingTop, paddingRight, paddingBottom;

        public View(Android.Content.Context context)
        {
        }

        public Android.Graphics.Drawables.Drawable Background { get; set; }

        public event System.EventHandler Click;

        // A finger on the view: its click handlers run.
        public bool PerformClick()
        {
            Click?.Invoke(this, System.EventArgs.Empty);
            return Click != null;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            (paddingLeft, paddingTop, paddingRight, paddingBottom) = (left, top, right, bottom);
        }
    }
}
