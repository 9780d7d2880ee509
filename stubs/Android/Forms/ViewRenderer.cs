// Stands in for the Forms Android ViewRenderer and the platform's renderer lookup: a view with an exported renderer gets it, and the renderer puts its native control on screen.
using System;
using System.Runtime.CompilerServices;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer
    {
        // The native view on screen.
        global::Android.Views.View View { get; }

        void SetElement(VisualElement element);
    }

    public class ViewRenderer<TView, TNativeView> : IVisualElementRenderer where TView : View where TNativeView : global::Android.Views.View
    {
        public ViewRenderer(Context context)
        {
            Context = context;
        }

        protected Context Context { get; }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        global::Android.Views.View IVisualElementRenderer.View => Control;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }
    }

    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        // The element's renderer, made the first time the element is shown; null when no renderer of this kind is exported for it.
        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            if (!renderers.TryGetValue(element, out var renderer))
            {
                var type = Registrar.Registered.GetHandlerType(element.GetType());
                if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
                {
                    return null;
                }
                renderer = (IVisualElementRenderer)Activator.CreateInstance(type, Forms.Context);
                renderer.SetElement(element);
                renderers.Add(element, renderer);
            }
            return renderer;
        }
    }
}
