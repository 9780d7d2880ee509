/*
 * Drives a purchase history page: the user picks a time interval, the matching orders are fetched
 * from ShoppingFactory into PurchaseList, and tapping an order opens a detail or tracking page.
 * The constructor builds the interval choices once, from today's date and the user's first order
 * date. Picking an interval with both dates set reloads the list at once, and RefreshCommand
 * reloads it on demand. GetPurchaseList and OpenOrderDetail share the IsLoading flag, so while one
 * runs the other returns without doing anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.ViewModels.Interfaces;
using App2_2019.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace App2_2019.ViewModels
{
    public class PurchaseHistoryViewModel : BaseViewModel
    {
        /// <summary>
        /// Supplies the cancellation token passed to each history request.
        /// </summary>
        private readonly ICancellationTokenSource TokenSource;
        public PurchaseHistoryViewModel(ICancellationTokenSource tokenSource)
        {
            TokenSource = tokenSource;
            // Built once here, so the date ranges stay fixed to the day this view model was
            // created.
            IntervalTypes = GetIntervalTypes();
            // FilterCommand only sets IsRefreshing to true; the list itself is loaded through
            // RefreshCommand or by selecting an interval.
            FilterCommand = new Command(() => { IsRefreshing = true; });
            RefreshCommand = new Command(GetPurchaseList);
            PurchaseList = new ObservableCollection<OrderDetailViewModel>();
            Title = StartupResources.PurchaseHistoryPageTitle;
        }

        private bool isLoading;
        private bool isCustomIntervalType;
        private int intervalType;
        private IntervalType selectedIntervalType;
        private bool isRefreshing;
        private bool isEmpty;
        private DateTime? startDate;
        private DateTime? endDate;
        private OrderDetailViewModel selectedItem;

        #region Properties
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public bool IsCustomIntervalType
        {
            get { return isCustomIntervalType; }
            set
            {
                isCustomIntervalType = value;
                OnPropertyChanged(nameof(IsCustomIntervalType));
            }
        }

        public int IntervalType
        {
            get { return intervalType; }
            set
            {
                intervalType = value;
                OnPropertyChanged(nameof(IntervalType));
            }
        }

        /// <summary>
        /// Copies the chosen entry's IntervalValue into IntervalType and treats value 1 as the
        /// custom range. A null value leaves IntervalType unchanged but clears
        /// IsCustomIntervalType. For example, picking the six-month entry sets IntervalType to 3
        /// and IsCustomIntervalType to false, and because both of its dates are set, the list
        /// loads.
        /// </summary>
        public IntervalType SelectedIntervalType
        {
            get { return selectedIntervalType; }
            set
            {
                selectedIntervalType = value;
                if (value != null)
                {
                    IntervalType = value.IntervalValue;
                }

                IsCustomIntervalType = value != null && value.IntervalValue == 1;
                OnPropertyChanged(nameof(SelectedIntervalType));
                // Both dates must differ from DateTime.MinValue before the list is loaded; the &
                // operator evaluates both comparisons.
                if(SelectedIntervalType != null && (SelectedIntervalType.DateFrom != DateTime.MinValue & SelectedIntervalType.DateTo != DateTime.MinValue))
                {
                    GetPurchaseList();
                }
                    
            }
        }

        public ICollection<IntervalType> IntervalTypes { get; set; }

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        public bool IsEmpty
        {
            get { return isEmpty; }
            set
            {
                isEmpty = value;
                OnPropertyChanged(nameof(IsEmpty));
            }
        }

        public DateTime? StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                OnPropertyChanged(nameof(StartDate));
            }
        }

        public DateTime? EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                OnPropertyChanged(nameof(EndDate));
            }
        }

        public ObservableCollection<OrderDetailViewModel> PurchaseList { get; }

        /// <summary>
        /// A non-null selection opens the order. OpenOrderDetail later sets this back to null,
        /// which re-enters the setter without opening anything and clears the list selection.
        /// </summary>
        public OrderDetailViewModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
                if (value != null)
                {
                    OpenOrderDetail();
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns at once while a load is in progress, and in that case the selection stays set.
        /// </summary>
        private async void OpenOrderDetail()
        {
            if (IsLoading) { return; }
            try
            {
                IsLoading = true;

                if (SelectedItem != null)
                {
                    // An order whose status text contains either word first gets a detail page
                    // bound to the listed item. The lookup below still runs afterwards, and its
                    // own detail page push is skipped because one is then already on the stack.
                    if (SelectedItem.Status.ToLower().Contains("cancelada") || SelectedItem.Status.ToLower().Contains("entregada"))
                    {
                        // Each push first checks the navigation stack for a page of the same type,
                        // so repeated taps do not stack duplicates.
                        if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(OrderDetailPage)))
                        {
                            await App.Navigation.PushAsync(new OrderDetailPage
                            {
                                BindingContext = SelectedItem
                            });
                        }
                    }

                    // int.Parse throws if OrderId is not numeric; the catch below handles it, and
                    // IsLoading is still reset by finally.
                    var orderTrackable = await ShoppingFactory.GetOrderById(int.Parse(SelectedItem.OrderId));

                    // A trackable order goes to a delivery or pickup timeline depending on
                    // IsDelivery; any other order gets a detail page built from the fetched data.
                    if (orderTrackable != null && orderTrackable.CanTrackOrder == true)
                    {
                        if (orderTrackable.IsDelivery == true)
                        {
                            if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(DeliveryTimelinePage)))
                            {
                                await App.Navigation.PushAsync(new DeliveryTimelinePage(orderTrackable));
                            }
                        }
                        else
                        {
                            if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(PickupTimelinePage)))
                            {
                                await App.Navigation.PushAsync(new PickupTimelinePage(orderTrackable));
                            }
                        }
                    }
                    else
                    {
                        if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(OrderDetailPage)))
                        {
                            await App.Navigation.PushAsync(new OrderDetailPage
                            {
                                BindingContext = OrderDetailViewModel.GetOrderFromData(orderTrackable)
                            });
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
            finally
            {
                IsLoading = false;
            }

            // Runs after the try, catch and finally, so the selection is cleared both on success
            // and after a handled error.
            SelectedItem = null;
        }

        /// <summary>
        /// Loads orders for the DateFrom and DateTo of SelectedIntervalType, not for StartDate or
        /// EndDate. When the filters are invalid, the list is emptied and the validation messages
        /// are shown. The finally block updates IsEmpty on every path, including the early return
        /// while a load is already running.
        /// </summary>
        public async void GetPurchaseList()
        {
            try
            {
                if (IsLoading) { return; }

                if (ValidateFilters())
                {
                    IsLoading = true;
                    var token = TokenSource.GetCancellationToken();
                    // Each returned record is copied field by field into a new
                    // OrderDetailViewModel; the branch name and id come from the Sucursal fields.
                    var list = await ShoppingFactory.GetShoppingHistory(SelectedIntervalType.DateFrom, SelectedIntervalType.DateTo, token);
                    PurchaseList.Clear();
                    
                    foreach(var item in list)
                    {
                        var order = new OrderDetailViewModel()
                        {
                            Date = item.Date,
                            IsDelivery = item.IsDelivery,
                            Discounts = item.Discounts,
                            OrderId = item.OrderId,
                            Itbis = item.Itbis,
                            Status = item.Status,
                            BranchName = item.Sucursal,
                            BranchId = item.SucursalId,
                            Total = item.Total,
                            AlreTiaPoints = item.AlreTiaPoints,
                            Subtotal = item.Subtotal
                        };
                        // OrderItems always starts as an empty collection, so an order without
                        // detail lines still has a non-null list.
                        order.OrderItems = new ObservableCollection<OrderItem>();

                        if (item.Detail != null && item.Detail.Any())
                        {
                            item.Detail.ForEach(x => order.OrderItems.Add(x));
                        }

                        PurchaseList.Add(order);
                    }
                    IsRefreshing = false;
                    IsLoading = false;
                }
                else
                {
                    PurchaseList.Clear();
                    IsRefreshing = false;
                    DisplayValidationMessage();
                }
            }
            catch (Exception ex)
            {
                // Both flags are reset here because the success path resets them only after the
                // loop completes.
                IsLoading = false;
                IsRefreshing = false;
                await App.HandleConnectionException(ex);
            }
            finally
            {
                IsEmpty = PurchaseList == null || !PurchaseList.Any();
            }
        }

        /// <summary>
        /// Rebuilds Errors from scratch. A null interval adds both messages, a value of 0 or less
        /// adds the first, and a DateFrom later than DateTo adds the second. Returns true only when
        /// no message was added.
        /// </summary>
        private bool ValidateFilters()
        {
            Errors.Clear();
            if (SelectedIntervalType == null || SelectedIntervalType.IntervalValue <= 0)
            {
                Errors.Add("Debe seleccionar un filtro válido.");
            }
            if(SelectedIntervalType == null || SelectedIntervalType.DateFrom > SelectedIntervalType.DateTo)
            {
                Errors.Add("La fecha inicial no debe ser mayor a la fecha final.");
            }
            return !Errors.Any();
        }

        public Command FilterCommand { get; set; }
        public Command RefreshCommand { get; set; }
        /// <summary>
        /// Starts with four fixed entries numbered 1 to 4: a custom range defaulting to the last 30
        /// days, the last 30 days, the last 180 days, and the current year to date named after that
        /// year. It then adds one full-year entry for each earlier year back to the year of the
        /// first order, numbered Count + 1. For example, if the first order was two years ago, last
        /// year and the year before get values 5 and 6. With no first order date, nothing is added.
        /// </summary>
        public List<IntervalType> GetIntervalTypes()
        {
            List<IntervalType> customIntervals = new List<IntervalType>
            {
                new IntervalType{IntervalValue=1,DisplayName="Rango Personalizado", DateFrom = DateTime.Today.AddDays(-30), DateTo = DateTime.Today.Date},
                new IntervalType{IntervalValue=2,DisplayName="Ultimos 30 días", DateFrom = DateTime.Today.AddDays(-30), DateTo = DateTime.Today.Date},
                new IntervalType{IntervalValue=3,DisplayName="6 Meses", DateFrom = DateTime.Today.AddDays(-180), DateTo = DateTime.Today.Date},
                new IntervalType{IntervalValue=4,DisplayName=$"{DateTime.Today.Year}", DateFrom = new DateTime(DateTime.Today.Year, 1, 1), DateTo = DateTime.Today.Date},
            };
            var firstOrderDate = App.Instance.UserInfo.FirstOrderDate;

            if (firstOrderDate != null)
            {
                var yearDifference = DateTime.Today.Year - firstOrderDate.Value.Year;

                for(var i = 1; i <= yearDifference; i++)
                {
                    var yearName = (DateTime.Today.Year - i).ToString();
                    DateTime dateFrom = new DateTime(DateTime.Today.Year-i, 1, 1);
                    DateTime dateTo = new DateTime(DateTime.Today.Year-i, 12, 31);
                    customIntervals.Add(new IntervalType { IntervalValue = customIntervals.Count + 1, DisplayName = yearName, DateFrom = dateFrom, DateTo = dateTo});
                }

            }

            return customIntervals;
        }
    }

    /// <summary>
    /// One selectable interval; IntervalValue 1 marks the custom range, and the date pair bounds
    /// the history query.
    /// </summary>
    public class IntervalType
    {
        public int IntervalValue { get; set; }
        public string DisplayName { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }
}
