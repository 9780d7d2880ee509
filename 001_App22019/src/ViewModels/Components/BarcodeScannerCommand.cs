/*
 * Implements a menu command that scans a barcode and shows the matching product. Execute pushes a
 * ZXing scanner page limited to four formats. When a code is read, the handler stops scanning and,
 * on the main thread, GetItemByBarcode looks up the trimmed text through ProductFactory, builds a
 * ProductViewModel and replaces the scanner with ProductDetailPage. Empty codes and missing items
 * raise a not-found alert, and web errors are sorted by HTTP status before reaching the app's
 * exception handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.Views;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace App2_2019.ViewModels.Components
{
    public class BarcodeScannerCommand : ICommand
    {
        #region Properties

        public INavigation Navigation { get; set; }

        public ICollection<MenuOptionParameter> Parameters { get; set; }

        #endregion

        #region Constructors

        public BarcodeScannerCommand()
        {
        }

        public BarcodeScannerCommand(ICollection<MenuOptionParameter> parameters)
        {
            Parameters = parameters;
            // The collection must hold an entry keyed "Navigation" whose value is an INavigation;
            // scanning itself goes through App.Navigation.
            Navigation = (INavigation)Parameters.FirstOrDefault(x => x.Key == "Navigation").Value;
        }

        #endregion

        #region Events

        public event EventHandler CanExecuteChanged;

        #endregion

        #region Methods

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            // Only building and pushing the scanner is covered here. The lookup runs later from
            // the scan handler and catches its own errors.
            try
            {
                //Set the formats the scanner accepts
                var options = new MobileBarcodeScanningOptions
                {
                    PossibleFormats = new List<BarcodeFormat>
                    {
                        BarcodeFormat.QR_CODE,
                        BarcodeFormat.CODE_128,
                        BarcodeFormat.EAN_13,
                        BarcodeFormat.UPC_A
                    }
                };

                //Tell our scanner to use the default overlay
                var scanner = new ZXingScannerPage(options)
                {
                    Title = "Lector de Precios"
                };

                //Tell our scanner to give you the result when you are done scanning.
                scanner.OnScanResult += (result) =>
                {
                    // Stop scanning
                    scanner.IsScanning = false;

                    // use the UI thread to send the request
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        GetItemByBarcode(result);
                    });
                };

                await App.Navigation.PushAsync(scanner);
            }
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);
            }
        }

        private async void GetItemByBarcode(Result result)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(result.Text))
                {
                    await Application.Current.MainPage.DisplayAlert("No encontrado", "No hay resultados para este codigo", "Ok");
                    return;
                }

                var item = await ProductFactory.GetItemByBarCode(result.Text.Trim());

                if (item != null)
                {
                    // BarCode comes from long.Parse, so a non-numeric code such as QR text throws
                    // FormatException and lands in the general catch. A UPC-A code like
                    // 012345678905 is stored as 12345678905, losing its leading zero. A missing
                    // retail price becomes 0, and quantity starts at 1.
                    var product = new ProductViewModel
                    {
                        BarCode = long.Parse(result.Text.Trim()),
                        ImageUrl = GetImageLink(item.ImageLink),
                        IsSaleable = item.AllowSale,
                        Description = item.Detail,
                        ItemId = item.Id,
                        MsrpPrice = item.RetailPrice ?? 0.00M,
                        Name = item.Name,
                        Quantity = 1,
                        SalePrice = item.Price,
                        Tax = item.Tax,
                        OnSale = item.OnSale,
                        Disclaimer = item.Disclaimer
                    };

                    // Show product
                    if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(ProductDetailPage)))
                    {
                        // The pop removes the page currently on top, which after a scan is the
                        // scanner, so going back from the detail page skips it. This happens only
                        // when no ProductDetailPage is already on the stack.
                        await App.Navigation.PopAsync();
                        await App.Navigation.PushAsync(new ProductDetailPage(product));
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("No encontrado", "No hay resultados para este codigo", "Ok");
                }
            }
            catch (System.Net.WebException webEx)
            {
                // A WebException without a response, such as a connection failure, skips the
                // status checks. When a response is present, it is cast to HttpWebResponse, and a
                // 404 becomes a not-found message.
                if (webEx.Response != null)
                {
                    if (((HttpWebResponse)webEx.Response).StatusCode == HttpStatusCode.NotFound)
                    {
                        App.Instance.HandleException(new Exception("Artículo no encontrado"));
                        return;
                    }

                    // Handle Unauthorized
                    if (((HttpWebResponse)webEx.Response).StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // Replacing MainPage with LoginPage drops the current navigation rather
                        // than pushing onto it.
                        App.Instance.MainPage = new LoginPage();
                        return;
                    }

                    App.Instance.HandleException(webEx);
                } else
                {
                    App.Instance.HandleException(webEx);
                }
            }
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);
            }
        }

        private string GetImageLink(string imageUrl)
        {
            // A blank link falls back to this default path. Either path is appended after a slash
            // to the fixed shop address, so Images/x.png becomes that address followed by
            // /Images/x.png.
            var defaultImage = "Images/Products/DefaultNoImage.png";
            if (!string.IsNullOrWhiteSpace(imageUrl))
            {
                defaultImage = imageUrl;
            }

            return string.Format("https://tienda.shop.example/{0}", defaultImage);
        }

        #endregion
    }
}
