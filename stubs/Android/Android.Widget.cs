// Stands in for Android.Widget of Mono.Android: toasts, each shown as one printed line, and the button with its text.
namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            System.Console.Out.WriteLine("Toast: " + text);
        }
    }

    public class Button : Android.Views.View
    {
        public Button(Android.Content.Context context) : base(context)
        {
        }

        public string Text { get; set; }
    }
}
