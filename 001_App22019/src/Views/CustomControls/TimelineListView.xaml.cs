/*
 * Shows a bindable collection in the inner list view timelineListView. Each value assigned to
 * SourceList is copied into that list's ItemsSource from the property's validation callback, so
 * binding a new collection replaces the rows shown.
 */
using System.Collections;
using System.ComponentModel.Design.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using App2_2019.Models;
using App2_2019.Helpers;

namespace App2_2019.Views.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimelineListView : ContentView
    {
        public static readonly BindableProperty SourceListProperty = BindableProperty.Create
          (propertyName: "SourceList",
          returnType: typeof(IEnumerable),
          declaringType: typeof(TimelineListView),
          defaultValue: default(IEnumerable),
          validateValue: OnSourceListPropertyChanged);

        public IEnumerable SourceList
        {
            get { return (IEnumerable)GetValue(SourceListProperty); }
            set { SetValue(SourceListProperty, value); }
        }

        public TimelineListView()
        {
            InitializeComponent();
            // Starts the inner list with an empty list of TimelineListItem until SourceList is
            // set.
            timelineListView.ItemsSource = new List<TimelineListItem>();
        }

        async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Runs as the validation callback, before the value is stored, and returns true so no
        /// value is rejected.
        /// </summary>
        static bool OnSourceListPropertyChanged(BindableObject bindable,
                            object value)
        {
            var control = (TimelineListView)bindable;
            var newValue = (IEnumerable)value;
            control.timelineListView.ItemsSource = newValue;

            return true;
        }
    }
}
