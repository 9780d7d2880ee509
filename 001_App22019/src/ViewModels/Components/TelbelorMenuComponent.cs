/*
 * Loads the home page's main menu and turns each fetched menu option into a bindable
 * TelbelorMenuOptionComponent. LoadItems fetches the options, rebuilds Options through
 * RefreshMenuAsync, and then tells the owning HomeViewModel that menu loading is done. It also
 * does this on failure, where the error goes to the home's handler. Each command type is found by
 * name among this assembly's component types and built by reflection.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin;
using Xamarin.Forms;
using static Xamarin.Forms.Application;

namespace App2_2019.ViewModels.Components
{
    public class TelbelorMenuComponent : BaseViewModel, IPageComponent
    {
        public TelbelorMenuComponent(HomeViewModel home)
        {
            Home = home;
            ComponentType = ComponentType.TelbelorMenu;
            Options = new ObservableCollection<TelbelorMenuOptionComponent>();
        }

        public int OrderNumber { get; set; }
        public string Name { get; set; }
        public ComponentType ComponentType { get; }
        private readonly HomeViewModel Home;
        public ObservableCollection<TelbelorMenuOptionComponent> Options { get; }

        /// <summary>
        /// Because this is async void, callers cannot await it. Completion shows only as
        /// Home.IsLoadingMenu turning false.
        /// </summary>
        public async void LoadItems()
        {
            try
            {
                var menuSetup = await CompanyFactory.GetMenuOptions();

                await RefreshMenuAsync(menuSetup);

                Home.IsLoadingMenu = false;
            }
            catch (Exception e)
            {
                Home.IsLoadingMenu = false;
                await Home.HandleException(e);
            }

        }

        /// <summary>
        /// Does all its work synchronously and returns a completed task, so Options is fully
        /// rebuilt before LoadItems clears IsLoadingMenu.
        /// </summary>
        private Task RefreshMenuAsync(List<MenuOption> menuOptions)
        {
            var componentsAssembly = Assembly.GetExecutingAssembly();
            var genericIconUrl = "App2_2019.Resources.Drawable.";
            var imagesDir = AppConstants.ApiImagesUrl;

            Options.Clear();
            // Options are added in ascending Position order. OrderBy is stable, so equal positions
            // keep the order in which they were fetched.
            foreach (var menuOption in menuOptions.OrderBy(x => x.Position))
            {
                //If the command exists, is valid to add to the options.
                var commandType = componentsAssembly.GetType("App2_2019.ViewModels.Components." + menuOption.Command);
                // A command name that matches no type, or a type with no constructor that takes the
                // option's parameter list, drops that option without an error.
                if (commandType != null && commandType.GetConstructor(new[] { menuOption.Parameters.GetType() }) != null)
                {
                    var parameters = menuOption.Parameters;
                    // Changes the option's own parameter list in place, so the command constructor
                    // sees the fetched parameters with a Navigation entry appended last.
                    parameters.Add(new MenuOptionParameter { Key = "Navigation", Value = App.Navigation });

                    //Check if the image url is local or not.
                    var isLocalIcon = componentsAssembly.GetManifestResourceNames()
                        .Contains(genericIconUrl + menuOption.IconUrl);
                    var imageUrl = menuOption.IconUrl;
                    if (!isLocalIcon)
                    {
                        imageUrl = imagesDir + menuOption.IconUrl;
                    }

                    // A "TextColor" parameter with value "#ff0000" overrides this default because
                    // keys are compared after lowercasing. A blank value keeps the default.
                    string textColor = "#4cc285";
                    if (parameters.Any(x => x.Key.ToLower().Equals("textcolor")))
                    {
                        var color = (string)parameters.FirstOrDefault(x => x.Key.ToLower().Equals("textcolor")).Value;
                        textColor = String.IsNullOrWhiteSpace(color) ? textColor : color; 
                    }

                    // The parameter list is the single constructor argument, which matches the
                    // signature that GetConstructor confirmed.
                    Options.Add(new TelbelorMenuOptionComponent
                    {
                        Display = menuOption.Display,
                        IconUrl = imageUrl,
                        TextColor = textColor,
                        Command = (ICommand)Activator.CreateInstance(commandType, parameters),
                    });
                }
            }

            return Task.CompletedTask;
        }
    }
}
