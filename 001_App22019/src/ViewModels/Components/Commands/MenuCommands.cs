/*
 * Menu commands: GoToUrlCommand opens the parameter's string form as a URL through UrlHandler.
 * GoToUserMenuCommand shows the profile page to signed-in users, or LoginPage as a modal to
 * everyone else. Exceptions from GoToUrlCommand go to HandleConnectionException, and those from
 * GoToUserMenuCommand go to HandleException.
 */
using App2_2019.Models;
using App2_2019.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components.Commands
{
    public class GoToUrlCommand : ICommand
    {
        public GoToUrlCommand()
        {
        }
        private List<MenuOptionParameter> Parameters { get; }
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter)
        {
            return parameter != null;
        }

        public async void Execute(object parameter)
        {
            try
            {
                var url = parameter.ToString();
                // A blank string ends the command without any message.
                if (string.IsNullOrWhiteSpace(url))
                    return;
                // The returned task is not awaited, so the catch below sees only errors thrown
                // before the call first yields.
                UrlHandler.OpenUrlAsync(url);
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
        }
    }
    public class GoToUserMenuCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        public GoToUserMenuCommand()
        {
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public async void Execute(object parameter)
        {
            try
            {
                if (App.Instance.IsAuthenticated)
                {
                    if(!App.Navigation.NavigationStack.Any(x=>x.GetType() ==typeof(ProfilePage)))
                    {
                        // Each push gets a new UserMenuViewModel as its binding context.
                        await App.Navigation.PushAsync(new ProfilePage { BindingContext = new UserMenuViewModel() });
                    }                    
                }
                else
                {
                    
                    // As in checkout, LoginPage is pushed only when none is already in the modal
                    // stack.
                    if(!App.Navigation.ModalStack.Any(x => x.GetType() ==typeof(LoginPage)))
                        await App.Navigation.PushModalAsync(new LoginPage());
                }
            }
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);
            }
        }
    }
}
