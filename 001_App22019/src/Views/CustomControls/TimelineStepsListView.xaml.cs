/*
 * Wraps a list control named StepsList so that two bindable properties drive it: setting
 * SourceList replaces its items, and setting ItemsCount sets the span of its grid layout. Each
 * pushes its value from the validation callback, which runs before the property's stored value
 * changes and always accepts the value.
 */
using App2_2019.Models;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimelineStepsListView : ContentView
    {
        public static readonly BindableProperty SourceListProperty = BindableProperty.Create(
        "SourceList",
        typeof(IEnumerable),
        typeof(TimelineStepsListView),
         defaultValue: null, validateValue: OnSourceListPropertyChanged);

        public static readonly BindableProperty ItemsCountProperty = BindableProperty.Create(
        "ItemsCount",
        typeof(int),
        typeof(TimelineStepsListView),
         defaultValue: null, validateValue: OnItemsCountPropertyChanged);
        public IEnumerable SourceList
        {
            get { return (IEnumerable)GetValue(SourceListProperty); }
            set { SetValue(SourceListProperty, value); }
        }
        public int ItemsCount
        {
            get { return (int)GetValue(ItemsCountProperty); }
            set { SetValue(ItemsCountProperty, value); }
        }

        public TimelineStepsListView()
        {
            InitializeComponent();
            // An empty list gives StepsList an items source before any SourceList value is set.
            StepsList.ItemsSource = new List<TimelineStepItem>();
        }

        static bool OnSourceListPropertyChanged(BindableObject bindable, object value)
        {
            var control = (TimelineStepsListView)bindable;
            var source = (IEnumerable)value;
            control.StepsList.ItemsSource = source;
            return true;
        }

        static bool OnItemsCountPropertyChanged(BindableObject bindable, object value)
        {
            var controll = (TimelineStepsListView)bindable;
            // A count of 0 becomes a span of 1, while a value of 3 gives a span of 3; other
            // values, negative included, pass through unchanged.
            var count = (int)value == 0 ? 1 : (int)value;
            ((GridItemsLayout)controll.StepsList.ItemsLayout).Span = count;
            return true;
        }
    }
}
