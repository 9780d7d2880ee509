/*
 * Backs the home screen. It wires the navigation commands, tracks loading and error flags for the
 * page, and runs one-off calls that fetch in-progress orders, an active survey, a welcome message
 * and the app version from the service factories. GetInProgressOrders stores OrdersCount and
 * CurrentOrderId, and GoToOrdersPage later reads them to choose between one order's timeline or
 * detail page and the purchase history. IsLoading starts true and is cleared only once both
 * IsLoadingCarousel and IsLoadingMenu are false; while it is true, GoToOrdersPage does nothing.
 * The fetch methods are async void, catch their own exceptions and pass most of them to
 * App.HandleConnectionException.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Text;
using System.Threading.Tasks;
using App2_2019.ViewModels.Components;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.Services;
using App2_2019.Models;
using App2_2019.Views;
using App2_2019.Resources;
using Xamarin.Essentials;

namespace App2_2019.ViewModels
{
    /// <summary>
    /// Clase que contiene los datos de página principal 
    /// </summary>
    public class HomeViewModel : NotifyPropertyChanged
    {
        #region Private Members
        /// <summary>
        /// Backing field for CanShowOrdersCount; GetInProgressOrders sets it true when at least one
        /// in-progress order comes back and false when none do.
        /// </summary>
        private bool canShowOrdersCount;
        /// <summary>
        /// Mensaje a mostrar en la pantalla principal musetra la cantida de pedido y el estado
        /// </summary>
        private string ordersCountMessage;
        /// <summary>
        /// Backing field for HasError. HandleException reads the field directly, so once it is
        /// true, later exceptions are no longer reported.
        /// </summary>
        public bool hasError;
        private bool isLoading;
        /// <summary>
        /// This flag and isLoadingMenu both start true in the constructor; SetIsLoading clears
        /// isLoading only after both have become false.
        /// </summary>
        private bool isLoadingCarousel;
        private bool isLoadingMenu;
        private string errorTitle;
        private string errorMessage;
        #endregion

        #region Constructor
        public HomeViewModel()
        {

            HomeNavbar = new HomeNavbarComponent();
            GoToUrlCommand = new GoToUrlCommand();
            // Retry hands the whole reload to App.Instance.SetHomePage instead of re-running the
            // fetch methods here.
            RetryCommand = new Command(() => { App.Instance.SetHomePage(); });
            AboutCommand = new Command(GoToAboutPageAsync);
            UserMenuCommand = new GoToUserMenuCommand();
            CartCommand = new GoToCartCommand();
            // Set before the two part flags. Setting IsLoadingCarousel and IsLoadingMenu to true
            // calls SetIsLoading, which leaves IsLoading untouched because it can only clear it.
            IsLoading = true;
            IsLoadingCarousel = true;
            IsLoadingMenu = true;
            GoToOrdersPageCommand = new Command(GoToOrdersPage);
        }

        /// <summary>
        /// Pushes the about page unless an AboutUsPage is already on the navigation stack, so a
        /// second tap while it is open does not push a second copy.
        /// </summary>
        public async void GoToAboutPageAsync()
        {
            if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(AboutUsPage)) == false)
            {
                await App.Navigation.PushAsync(new AboutUsPage());
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// propiedad que indica si se debe mostrar el message de la cantidad de ordenes en la pantalla principal
        /// </summary>
        public bool CanShowOrdersCount
        {
            get
            {
                return this.canShowOrdersCount;
            }
            set
            {
                this.canShowOrdersCount = value;
                this.OnPropertyChanged("CanShowOrdersCount");
            }
        }

        /// <summary>
        /// propiedad que indica el mensaje de la cantidad de ordenes en la pantalla principal
        /// </summary>
        public string OrdersCountMessage
        {
            get
            {
                return this.ordersCountMessage;
            }
            set
            {
                this.ordersCountMessage = value;
                this.OnPropertyChanged("OrdersCountMessage");
            }
        }

        /// <summary>
        /// Runs GoToOrdersPage, which returns at once while IsLoading is true.
        /// </summary>
        public Command GoToOrdersPageCommand
        {
            get;
        }
        
        /// <summary>
        /// Chooses a destination from OrdersCount, which GetInProgressOrders fills. With one order
        /// it loads that order twice: once through GetOrder into a view model, and once by id into
        /// an OrderDetail. It then opens the delivery or pickup timeline when the order can be
        /// tracked, or the detail page otherwise. With more than one order it opens the purchase
        /// history; with zero it opens nothing.
        /// </summary>
        private async void GoToOrdersPage()
        {
            try
            {
                // Siempre que este la pagin de carga se seguira mostrando por mas que el usuario se este moviendo
                if (IsLoading)
                {
                    // This also ignores taps until the carousel and the menu have both finished
                    // loading, because IsLoading starts true.
                    return;
                }

                // Raised so further taps are ignored while the order lookups are awaited; it is
                // cleared at the end of the try and in the catch.
                IsLoading = true;
                OrderDetailViewModel order = new OrderDetailViewModel();
                // GetOrder fetches CurrentOrderId and throws when the service returns null; that
                // exception lands in the catch below.
                if (OrdersCount == 1)
                {
                    order = await GetOrder();
                }

                // When order.OrderId is null, no page is pushed and the method only clears
                // IsLoading.
                if (OrdersCount == 1 && order.OrderId != null)
                {
                    // No page is pushed when the matching timeline page is already on the stack.
                    Page page = null;
                    // Second request, this time using the id parsed from order.OrderId. int.Parse
                    // throws on a non-numeric id, and that exception goes to
                    // HandleConnectionException in the catch.
                    OrderDetail detalleOrden = await ShoppingFactory.GetOrderById(int.Parse(order.OrderId));

                    if (detalleOrden != null)
                    {
                        // Trackable orders get a timeline page chosen by IsDelivery; other orders
                        // get OrderDetailPage, bound to the view model built by GetOrder.
                        if (detalleOrden.CanTrackOrder)
                        {

                            if (detalleOrden.IsDelivery)
                            {
                                if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(DeliveryTimelinePage)) == false)
                                {
                                    page = new DeliveryTimelinePage(detalleOrden);
                                }
                            }
                            else
                            {
                                if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(PickupTimelinePage)) == false)
                                {
                                    page = new PickupTimelinePage(detalleOrden);
                                }
                            }
                            if (page != null)
                            {
                                await App.Navigation.PushAsync(page);
                            }
                        }
                        else
                        {
                            if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(OrderDetailPage)) == false)
                            {
                                await App.Navigation.PushAsync(new OrderDetailPage() { BindingContext = order });
                            }
                        }
                    }
                }
                else if (OrdersCount > 1)
                {
                    // With several orders, the history page opens without being given any of the
                    // fetched data.
                    if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(PurchaseHistoryPage)) == false)
                    {
                        await App.Navigation.PushAsync(new PurchaseHistoryPage());
                    }
                }
                // Reached on every path that does not throw, including a null OrderDetail and zero
                // orders.
                IsLoading = false;
            }
            catch (Exception ex)
            {
                IsLoading = false;
                await App.HandleConnectionException(ex);
            }
        }

        /// <summary>
        /// Maps the order with id CurrentOrderId into an OrderDetailViewModel and copies its line
        /// items into a new ObservableCollection. A null reply is turned into an exception, so
        /// callers never get a null result, and any failure is rethrown to the caller.
        /// </summary>
        private async Task<OrderDetailViewModel> GetOrder()
        {
            var response = new OrderDetailViewModel();

            try
            {
                var detalleOrden = await ShoppingFactory.GetOrderById(CurrentOrderId);

                if (detalleOrden != null)
                {
                    response = new OrderDetailViewModel()
                    {
                        Date = detalleOrden.Date,
                        IsDelivery = detalleOrden.IsDelivery,
                        Discounts = detalleOrden.Discounts,
                        OrderId = detalleOrden.OrderId,
                        Itbis = detalleOrden.Itbis,
                        Status = detalleOrden.Status,
                        BranchName = detalleOrden.Sucursal,
                        BranchId = detalleOrden.SucursalId,
                        Total = detalleOrden.Total,
                        AlreTiaPoints = detalleOrden.AlreTiaPoints,
                        Subtotal = detalleOrden.Subtotal,
                        AuthorizationCode = detalleOrden.AuthorizationCode,
                        PickupVehicle = detalleOrden.PickupVehicle,
                        PickupNotes = detalleOrden.PickupNotes,
                        IsParkingPickup = detalleOrden.IsParkingPickup,
                        CustomerArrived = detalleOrden.CustomerArrived
                    };

                    // Always created, so OrderItems is non-null but empty when Detail is null or
                    // has no entries.
                    response.OrderItems = new System.Collections.ObjectModel.ObservableCollection<OrderItem>();

                    if (detalleOrden.Detail != null && detalleOrden.Detail.Any())
                    {
                        detalleOrden.Detail.ForEach(x =>
                        {
                            response.OrderItems.Add(x);
                        });
                    }
                }
                else
                {
                    response = null;
                    throw new Exception();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return response;
        }

        /// <summary>
        /// Runs only for an authenticated user, and only when the service returns a survey with a
        /// positive SurveyId. It builds a SurveyViewModel with one question view model per question
        /// and shows SurveyPage modally. Unlike the other fetchers, it shows errors as a plain
        /// alert with the exception message.
        /// </summary>
        public async void GetActiveSurvey()
        {
            try
            {
                if (App.Instance.IsAuthenticated)
                {
                    var result = await SurveyFactory.GetActiveSurvey();
                    if (result != null && result.SurveyId > 0)
                    {
                        SurveyViewModel survey = new SurveyViewModel()
                        {
                            SurveyId = result.SurveyId,
                            Title = result.Title,
                            CreatedDate = result.CreatedDate,
                            Commentary = result.Commentary,
                            CustomerId = result.CustomerId,
                            Status = result.Status
                        };

                        survey.SurveyQuestions = new System.Collections.ObjectModel.ObservableCollection<SurveyQuestionViewModel>();
                        foreach (SurveyQuestion question in result.SurveyQuestions)
                        {
                            // Each question is given its parent survey. Question number 1 uses the
                            // cart icon, and every other number uses the bag icon.
                            survey.SurveyQuestions.Add(new SurveyQuestionViewModel(survey)
                            {
                                SurveyId = result.SurveyId,
                                Answer = question.Answer,
                                IsAnswered = question.IsAnswered,
                                Icon = question.QuestionNumber == 1 ? "SurveyCart.png" : "SurveyBag.png",
                                QuestionDescription = question.QuestionDescription,
                                QuestionNumber = question.QuestionNumber
                            });
                        }

                        await App.Navigation.PushModalAsync(new SurveyPage() { BindingContext = survey});
                    }
                }
            }
            catch (Exception ex)
            {
                await App.DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Shows the welcome message in one of two forms. A non-blank MessageHtml opens
        /// WelcomeMessagePage modally, with the HTML in a web view source; only when that is blank
        /// is a non-blank plain Message shown as an alert. When both are blank, nothing is shown.
        /// </summary>
        public async void GetWelcomeMessage()
        {
            try
            {
                var message = await CompanyFactory.GetWelcomeMessage();

                if (!string.IsNullOrWhiteSpace(message.MessageHtml))
                {
                    var source = new HtmlWebViewSource()
                    {
                        Html = message.MessageHtml
                    };

                    if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(WelcomeMessagePage)))
                    {
                        await App.Navigation.PushModalAsync(new WelcomeMessagePage()
                        {
                            BindingContext = new WelcomeMessageViewModel { Source = source }
                        });
                    }
                }
                else if (!string.IsNullOrWhiteSpace(message.Message))
                {
                    await App.Instance.MainPage.DisplayAlert("TelbelorApp", message.Message, "OK");
                }
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
        }

        /// <summary>
        /// Asks the service whether a newer app version exists and, if so, offers to open
        /// UpdateUrl; answering "No" does nothing further. new Uri throws on a malformed UpdateUrl,
        /// and the catch handles that exception.
        /// </summary>
        public async void GetAppVersion()
        {
            try
            {
                var  versionInfo = await CompanyFactory.GetAppVersion();

                if(versionInfo.NewVersion)
                {
                    bool answer = await App.Instance.MainPage.DisplayAlert(StartupResources.VersionUpdateTitle, StartupResources.VersionUpdateMessage, "Si", "No");
                    if (answer)
                    {
                        await Launcher.OpenAsync(new Uri(versionInfo.UpdateUrl));
                    }
                }
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
        }

        /// <summary>
        /// Set only when exactly one order is in progress; GetOrder reads it.
        /// </summary>
        private int CurrentOrderId { get; set; }
        /// <summary>
        /// Holds the count from the last GetInProgressOrders call. It stays 0 until that call
        /// completes, so GoToOrdersPage opens nothing before then.
        /// </summary>
        private int OrdersCount { get; set; }

        /// <summary>
        /// Builds the banner text for the in-progress orders. Example: with three orders, the text
        /// is two bullet lines such as "• Orden no. 12   -   status", followed by "Ver más...".
        /// With zero orders, CanShowOrdersCount becomes false and OrdersCountMessage keeps its
        /// previous value.
        /// </summary>
        public async void GetInProgressOrders()
        {
            try
            {
                if (App.Instance.IsAuthenticated)
                {
                    var response = await ShoppingFactory.GetInProgressOrders();
                    CanShowOrdersCount = response.Any();
                    OrdersCount = response.Count;

                    if (OrdersCount == 1)
                    {
                        // int.Parse throws on a non-numeric OrderId. The catch hands that
                        // exception to HandleConnectionException, and by then OrdersCount has
                        // already been set to 1.
                        CurrentOrderId = int.Parse(response[0].OrderId);
                        // A single order is shown on one line without a bullet; two or more orders
                        // use bullet lines separated by "\n".
                        OrdersCountMessage = "Orden no. " + response[0].OrderId + "   -   " + response[0].Status;
                    }
                    else if (OrdersCount == 2)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("• Orden no. " + response[0].OrderId + "   -   " + response[0].Status + "\n");
                        sb.Append("• Orden no. " + response[1].OrderId + "   -   " + response[1].Status);
                        this.OrdersCountMessage = sb.ToString();
                    }
                    else if (OrdersCount > 2)
                    {
                        // Only the first two orders are listed. The rest are summed up by the
                        // trailing line, and a tap then opens the full history through
                        // GoToOrdersPage.
                        StringBuilder sb = new StringBuilder();
                        sb.Append("• Orden no. " + response[0].OrderId + "   -   " + response[0].Status + "\n");
                        sb.Append("• Orden no. " + response[1].OrderId + "   -   " + response[1].Status + "\n");
                        sb.Append("    Ver más...");
                        this.OrdersCountMessage = sb.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
        }

        /// <summary>
        /// Comadno para recargar la página
        /// </summary>
        public Command RetryCommand { get; }
        /// <summary>
        /// Acceso a comando de AboutUs
        /// </summary>
        public Command AboutCommand { get; }
        /// <summary>
        /// Saltar la página UserMenuPage
        /// </summary>
        public GoToUserMenuCommand UserMenuCommand { get; }
        /// <summary>
        /// Saltar a la pantalla del carrito de compras
        /// </summary>
        public GoToCartCommand CartCommand { get; }

        /// <summary>
        /// Arcihovo modulo barra de navegaión HomeNavbarComponet
        /// </summary>
        public HomeNavbarComponent HomeNavbar
        {
            get;
            set;
        }

        /// <summary>
        /// Comando para saltar a una página web
        /// </summary>
        public GoToUrlCommand GoToUrlCommand
        {
            get;
            set;
        }

        
        public bool HasError
        {
            get
            {
                return hasError;
            }
            set
            {
                hasError = value;
                OnPropertyChanged("HasError");
            }
        }

        /// <summary>
        /// Propiedad que indica si la página se está mostrando en general
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return this.isLoading;
            }
            set
            {
                this.isLoading = value;
                this.OnPropertyChanged("IsLoading");
            }
        }

        /// <summary>
        /// Each set re-evaluates IsLoading through SetIsLoading.
        /// </summary>
        public bool IsLoadingCarousel
        {
            get
            {
                return isLoadingCarousel;
            }
            set
            {
                isLoadingCarousel = value;
                this.OnPropertyChanged("IsLoadingCarousel");
                // Called after the new value is stored, so SetIsLoading sees it.
                SetIsLoading();
            }
        }

        public bool IsLoadingMenu
        {
            get
            {
                return this.isLoadingMenu;
            }
            set
            {
                this.isLoadingMenu = value;
                this.OnPropertyChanged("IsLoadingMenu");
                SetIsLoading();
            }
        }

        /// <summary>
        /// Establece el valor de IsLoading en base a IsLoadingMenu e IsLoadinCarousel
        /// </summary>
        private void SetIsLoading()
        {
            //Vuelvo a validar que la página se muestre...
            if (!IsLoadingCarousel && !IsLoadingMenu)
            {
                // This only ever clears the flag; setting either part flag back to true does not
                // raise IsLoading again. Example: carousel false with menu still true leaves
                // IsLoading true; when the menu then becomes false, IsLoading becomes false.
                IsLoading = false;
            }
        }


        /// <summary>
        /// Titulo de mensaje de error
        /// </summary>
        public string ErrorTitle
        {
            get
            {
                return errorTitle;
            }
            set
            {
                errorTitle = value;
                OnPropertyChanged("ErrorTitle");
            }
        }

        /// <summary>
        /// Contenido del mensaje de error
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Muestra un mensaje de error a la hora de cargar la pagina
        /// </summary>
        /// <param name="ex">Excepciones.</param>
        public async Task HandleException(Exception ex)
        {
            // Only the first exception is reported. HasError stays true, so later failures are
            // dropped until something sets it back to false.
            if (!hasError)
            {
                HasError = true;
                await App.HandleConnectionException(ex);
            }
        }

        #endregion
        
    }
}
