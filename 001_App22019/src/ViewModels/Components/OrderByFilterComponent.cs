/*
 * Lets the user choose a sort order from options fetched through ProductFactory. The constructor
 * starts GetOrderOptions without waiting for it, and when the list arrives, the option with Id 1
 * becomes the default. LookupCommand opens an action sheet of option descriptions. The picked
 * description becomes Subtitle, and its Id, as a string, becomes Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class OrderByFilterComponent : PagePropertyBaseComponent
    {
        public List<OrderByOptionModel> OrderOptions = new List<OrderByOptionModel>();
        string propertyValue;

        public OrderByFilterComponent()
        {
            Title = StartupResources.OrderByTitle;
            LookupCommand = new Command(OpenOptions);

            // GetOrderOptions is async void, so the constructor returns before the options arrive,
            // and Subtitle and Value stay empty until then.
            GetOrderOptions();

            isExecuting = false;
        }

        #region Properties

        public Command LookupCommand { get; set; }

        public string Value
        {
            get => propertyValue;
            set
            {
                propertyValue = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        #endregion

        /// <summary>
        /// Prevents a second action sheet from opening while one is already open.
        /// </summary>
        bool isExecuting;

        public async void OpenOptions()
        {
            if (isExecuting)
            {
                return;
            }

            isExecuting = true;

            var options = new List<string>();

            // OrderOptions stays empty until the options load, so opening before then offers
            // only Cancelar.
            for (int i = 0; i < OrderOptions.Count(); i++)
            {
                options.Add(OrderOptions[i].Description);
            }

            // Open options list
            var selectedOption = await App.Instance.MainPage.DisplayActionSheet(Title, "Cancelar", null, options.ToArray());

            string action = selectedOption;

            // A null result, or any text containing the cancel label in any case, leaves the
            // current choice unchanged.
            if (action != null && !action.ToLower().Contains("cancelar"))
            {
                Subtitle = action;
                // Maps the description back to its option while ignoring case; if two options
                // share a description, the first wins.
                Value = OrderOptions.FirstOrDefault(x => x.Description.Equals(action, StringComparison.OrdinalIgnoreCase)).Id.ToString();
            }

            isExecuting = false;
        }

        public async void GetOrderOptions()
        {
            try
            {
                var options = await ProductFactory.GetOrderByOptions();

                // An empty result keeps the current list and selection.
                if (options.Any())
                {
                    OrderOptions = options;
                    SetDefaultValueOption();
                }
            }
            catch (Exception e)
            {
                await App.HandleConnectionException(e);
            }
        }

        public void SetDefaultValueOption()
        {
            var defaultOption = OrderOptions.FirstOrDefault(x => x.Id == 1);

            Subtitle = defaultOption.Description;
            Value = defaultOption.Id.ToString();
        }
    }
}
