// Tabs of DeliveryMethodPage and PaymentMethodPage: the pages, the current one and whether its add button shows.
using System.Collections.Generic;

namespace App2_2019.ViewModels
{
    /// <summary>
    /// Base of the tabbed method pages: a subclass passes its tab list and the index of the one tab
    /// that shows the add button, and choosing a tab through CurrentPage updates Position and
    /// IsVisible together.
    /// </summary>
    public abstract class MethodPagesViewModel : BaseViewModel
    {
        #region properties
        /// <summary>
        /// Index into Pages of the tab with the add button, fixed at construction;
        /// PaymentMethodPageViewModel passes 1, the "Tarjeta" tab.
        /// </summary>
        private readonly int addPosition;
        private MethodPageItem currentPage;
        private int position;
        private bool isVisible;
        #endregion

        protected MethodPagesViewModel(IList<MethodPageItem> pages, int addPosition)
        {
            // The list passed in is stored as is, so its order sets the index each tab gets.
            Pages = pages;
            this.addPosition = addPosition;
        }

        #region encapsulation
        public IList<MethodPageItem> Pages { get; }
        public MethodPageItem CurrentPage
        {
            get => currentPage;
            set
            {
                currentPage = value;
                OnPropertyChanged(nameof(CurrentPage));
                // A page not found in Pages gives -1, which hides the add button for any
                // non-negative addPosition. For example, choosing "Tarjeta" gives Position 1 and
                // shows the button, while "Efectivo" gives 0 and hides it.
                Position = Pages.IndexOf(value);
                // The add button only makes sense on its own tab.
                IsVisible = Position == addPosition;
            }
        }
        /// <summary>
        /// Setting Position alone leaves CurrentPage and IsVisible as they were; only the
        /// CurrentPage setter keeps the three in step.
        /// </summary>
        public int Position
        {
            get => position;
            set
            {
                position = value;
                OnPropertyChanged(nameof(Position));
            }
        }
        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }
        #endregion
    }
}
