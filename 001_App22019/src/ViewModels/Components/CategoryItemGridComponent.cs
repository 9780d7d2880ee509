/*
 * Builds a grid of menu options for one product category. The parameterized constructor reads
 * Title and CategoryName from its parameter list, takes the cart count, and then starts GetItems.
 * GetItems fetches the category's menu, shows the top and bottom disclaimers when their messages
 * are not blank, and turns each option into a TelbelorMenuOptionComponent. Each option's command
 * is created by reflection from its command name. It ends with an optional popup and clears
 * IsLoading on both success and failure.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;
using static Xamarin.Forms.Application;

namespace App2_2019.ViewModels.Components
{
    public class CategoryItemGridComponent : BaseViewModel, IPageComponent
    {
        private ICancellationTokenSource TokenSource;
        private string topDisclaimerMessage;
        private string bottomDisclaimerMessage;
        private bool isTopVisible;
        private bool isBottomVisible;
        private int cartCount;
        private bool isLoading;
        public int OrderNumber { get; set; }
        public string Name { get; set; }
        public ComponentType ComponentType { get; }

        public ICollection<MenuOptionParameter> Parameters { get; set; }

        /// <summary>
        /// Only sets the component type. The parameterized constructor chains to this one, then
        /// creates Options and loads items.
        /// </summary>
        public CategoryItemGridComponent()
        {
            ComponentType = ComponentType.FeaturedItemGrid;
        }

        private string CategoryName { get; }

        public CategoryItemGridComponent(ICollection<MenuOptionParameter> parameters) : this()
        {
            Parameters = parameters;
            Options = new ObservableCollection<TelbelorMenuOptionComponent>();

            // When several Title entries exist, the first one wins.
            if (Parameters.Any(x => x.Key == "Title"))
            {
                Title = Parameters.FirstOrDefault(x => x.Key == "Title").Value.ToString();
            }
            // A missing CategoryName gives an empty string, which is still passed to
            // GetCategoryMenuOptions.
            CategoryName = Parameters.Any(x => x.Key == "CategoryName") ? Parameters.First(x => x.Key == "CategoryName").Value.ToString() : "";
            CartCommand = new GoToCartCommand();
            GetCartCount();
            // GetItems is async void, so the constructor returns before the menu arrives, and
            // Options stays empty until then.
            GetItems();
        }

        public GoToCartCommand CartCommand { get; }

        /// <summary>
        /// Reads the shared cart's count once. The value changes only when this is called again.
        /// </summary>
        public void GetCartCount()
        {
            CartCount = AppCart.CartItems.Count;
        }

        public string TopDisclaimerMessage
        {
            get => topDisclaimerMessage;
            set
            {
                topDisclaimerMessage = value;
                OnPropertyChanged(nameof(TopDisclaimerMessage));
            }
        }

        public string BottomDisclaimerMessage
        {
            get => bottomDisclaimerMessage;
            set
            {
                bottomDisclaimerMessage = value;
                OnPropertyChanged(nameof(BottomDisclaimerMessage));
            }
        }

        public bool IsTopVisible
        {
            get => isTopVisible;
            set
            {
                isTopVisible = value;
                OnPropertyChanged(nameof(IsTopVisible));
            }
        }

        public bool IsBottomVisible
        {
            get => isBottomVisible;
            set
            {
                isBottomVisible = value;
                OnPropertyChanged(nameof(IsBottomVisible));
            }
        }

        public ObservableCollection<TelbelorMenuOptionComponent> Options { get; }

        public int CartCount
        {
            get => cartCount;
            set
            {
                cartCount = value;
                OnPropertyChanged(nameof(CartCount));
            }
        }

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private async void GetItems()
        {
            try
            {
                // A second call while a fetch is in progress returns at once.
                if (IsLoading)
                {
                    return;
                }

                IsLoading = true;
                var menuResponse = await CompanyFactory.GetCategoryMenuOptions(CategoryName);
                var componentsAssembly = Assembly.GetExecutingAssembly();

                // A disclaimer's flag changes only when that disclaimer is present, so a response
                // without one keeps the earlier message and visibility.
                if (menuResponse.Disclaimers != null && menuResponse.Disclaimers.Top != null)
                {
                    TopDisclaimerMessage = menuResponse.Disclaimers.Top.Message;
                    IsTopVisible = !string.IsNullOrWhiteSpace(TopDisclaimerMessage);
                }

                if (menuResponse.Disclaimers != null && menuResponse.Disclaimers.Bottom != null)
                {
                    BottomDisclaimerMessage = menuResponse.Disclaimers.Bottom.Message;
                    IsBottomVisible = !string.IsNullOrWhiteSpace(BottomDisclaimerMessage);
                }

                // Cleared only after the fetch has returned, so a fetch that throws keeps the
                // previous options.
                Options.Clear();

                // Prefix of embedded resource names. IconUrl "cart.png" counts as local when
                // "App2_2019.Resources.Drawable.cart.png" is a manifest resource.
                var genericIconUrl = "App2_2019.Resources.Drawable.";
                var imagesDir = AppConstants.ApiImagesUrl;

                foreach (var menuOption in menuResponse.Options)
                {
                    //If the command exists, is valid to add to the options.
                    var commandType = componentsAssembly.GetType("App2_2019.ViewModels.Components." + menuOption.Command);
                    // A type with no constructor that takes the option's parameter list is left out
                    // too, as in the home menu.
                    if (commandType != null && commandType.GetConstructor(new[] { menuOption.Parameters.GetType() }) != null)
                    {
                        var parameters = menuOption.Parameters;
                        // Adds a Navigation entry to the option's own parameter list, in place, so
                        // the command's constructor gets the app navigation along with the fetched
                        // parameters.
                        parameters.Add(new MenuOptionParameter { Key = "Navigation", Value = App.Navigation });


                        //Check if the image url is local or not.
                        var isLocalIcon = componentsAssembly.GetManifestResourceNames()
                            .Contains(genericIconUrl + menuOption.IconUrl);
                        var imageUrl = menuOption.IconUrl;
                        if (!isLocalIcon)
                        {
                            // A non-local icon becomes ApiImagesUrl followed directly by IconUrl,
                            // with no separator added.
                            imageUrl = imagesDir + menuOption.IconUrl;
                        }

                        // This default applies when no key equals "textcolor" after lowercasing,
                        // or when its value is null or whitespace.
                        string textColor = "#4cc285";
                        if (parameters.Any(x => x.Key.ToLower().Equals("textcolor")))
                        {
                            var color = (string)parameters.FirstOrDefault(x => x.Key.ToLower().Equals("textcolor")).Value;
                            textColor = String.IsNullOrWhiteSpace(color) ? textColor : color;
                        }

                        // Activator passes the whole parameter list as the single constructor
                        // argument, which is the signature checked by GetConstructor above.
                        Options.Add(new TelbelorMenuOptionComponent
                        {
                            Display = menuOption.Display,
                            IconUrl = imageUrl,
                            TextColor = textColor,
                            Command = (ICommand)Activator.CreateInstance(commandType, parameters),
                        });
                    }
                }

                if (menuResponse.Disclaimers != null && menuResponse.Disclaimers.Popup != null)
                {
                    // The alert is awaited, so IsLoading is cleared only after the user dismisses
                    // it.
                    await App.DisplayAlert("Información", menuResponse.Disclaimers.Popup.Message, "OK");
                }

                IsLoading = false;
            }
            catch (Exception e)
            {
                IsLoading = false;
                // Errors from the fetch or from building a command end loading, and any options
                // added before the error stay in the list.
                App.Instance.HandleException(e);
            }
        }
    }
}
