// Stands in for the Forms Android EntryRenderer and the helpers a custom renderer calls; no renderer is ever made, so Control stays null.
using System;
using Android.Content;
using Android.Graphics.Drawables;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; private set; }

        public TElement NewElement { get; private set; }
    }

    public class EntryRenderer
    {
        public EntryRenderer(Context context)
        {
        }

        public global::Android.Views.View Control { get; protected set; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
        }
    }

    public static class ViewExtensions
    {
        public static void SetBackground(this global::Android.Views.View view, Drawable drawable)
        {
            view.Background = drawable;
        }
    }
}
