/*
 * Opens a link. URLs with the carolapp scheme are routed inside the app to a navigation command
 * chosen by their host name, and any other URL is passed to the system launcher. Every failure,
 * from a malformed URL to an unknown host or a failing command, is caught and passed to the app's
 * exception handler. Because the method is async void, callers cannot await the launch.
 */
using System;
using System.Windows.Input;
using App2_2019.Models;
using App2_2019.ViewModels.Components;
using Xamarin.Essentials;

namespace App2_2019
{
    public class UrlHandler
    {
        public async static void OpenUrlAsync(string url)
        {

            try
            {
                var uri = new Uri(url);
                if(uri.Scheme == "carolapp")
                {
                    var parameters = new System.Collections.Generic.List<MenuOptionParameter>();
                    // The host is upper-cased and parsed as a Pages name; an unknown host makes
                    // Enum.Parse throw, and the exception is shown as an error.
                    if (Enum.Parse(typeof(Pages), uri.Host.ToUpper()) is Pages pagesEnum)
                        switch (pagesEnum)
                        {
                            // A parsed name with no case below does nothing.
                            case Pages.AYUDAMED:
                                ((ICommand)new AyudamedCommand()).Execute(null);
                                break;
                            case Pages.BARCODEREADER:
                                ((ICommand)new BarcodeScannerCommand()).Execute(null);
                                break;
                            case Pages.BRANCHES:
                                ((ICommand)new BranchListCommand()).Execute(null);
                                break;
                            case Pages.CAROLLEAL:
                                ((ICommand)new QuadeRixCommand()).Execute(null);
                                break;
                            case Pages.PRODUCTS:
                                parameters.Clear();
                                parameters.Add(new MenuOptionParameter { Key = "CollectionType", Value = "Products" });
                                parameters.Add(new MenuOptionParameter { Key = "Title", Value = "Productos" });
                                ((ICommand)new ItemsCommand(parameters)).Execute(null);
                                break;
                            case Pages.SALES:
                                parameters.Clear();
                                parameters.Add(new MenuOptionParameter { Key = "CollectionType", Value = "Deals" });
                                parameters.Add(new MenuOptionParameter { Key = "Title", Value = "Ofertas" });
                                ((ICommand)new ItemsCommand(parameters)).Execute(null);
                                break;
                            case Pages.STORE:
                                parameters.Clear();
                                parameters.Add(new MenuOptionParameter { Key = "CollectionType", Value = "Store" });
                                parameters.Add(new MenuOptionParameter { Key = "Title", Value = "Tienda" });
                                ((ICommand)new ItemsCommand(parameters)).Execute(null);
                                break;
                            case Pages.ORDERDETAIL:
                                var index = uri.AbsolutePath.Replace("/", "");
                                ((ICommand)new OrderDetailCommand()).Execute(index);
                                break;
                        }
                }
                else
                {
                    // Any other scheme, such as https, is handed to the platform to open with the
                    // app registered for it.
                    await Launcher.OpenAsync(url);
                }

            }
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);
            }
        }
    }
}
