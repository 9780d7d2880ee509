/*
 * Wraps a CartItem as a bindable cart row: the constructor copies its values, and every money
 * figure is computed on each read, treating SalePrice and MsrpPrice as tax-inclusive and Tax as a
 * percentage. Setting Quantity calls RefreshFields, which raises change notifications for the
 * derived values and, when a CartPage was given, for the page's totals.
 */
using App2_2019.ViewModels.Components.Commands.Cart;
using System;
using App2_2019.ViewModels.Interfaces;
using System.ComponentModel;

namespace App2_2019.ViewModels
{
    public class CartItemViewModel : NotifyPropertyChanged, IProduct
    {
        /// <summary>
        /// Writing this field directly skips all change notifications, so bound views and page
        /// totals keep stale values.
        /// </summary>
        public int quantity;

        private CartPageViewModel CartPage { get; }
        public int ItemId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal SalePrice { get; set; }
        public decimal MsrpPrice { get; set; }
        public string ImageUrl { get; set; }
        public int Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                OnPropertyChanged(nameof(Quantity));
                RefreshFields();
            }
        }
        public string DisplaySalePrice => $"{Quantity} x {SalePrice:C}";
        /// <summary>
        /// Strips tax from the unit price and rounds to cents; with SalePrice 11.00 and Tax 10 this
        /// gives 11.00 / 1.10 = 10.00.
        /// </summary>
        public decimal UnitSalePriceWithoutTax => Math.Round(SalePrice / (1 + (Tax / 100)), 2);
        public decimal TaxAmount => Quantity * (SalePrice - UnitSalePriceWithoutTax);
        /// <summary>
        /// Compares the tax-free MSRP with the rounded tax-free sale price; MsrpPrice 22.00,
        /// SalePrice 11.00 and Tax 10 give 20.00 - 10.00 = 10.00 per unit.
        /// </summary>
        public decimal Discount => Quantity * ((MsrpPrice / (1 + (Tax / 100))) - UnitSalePriceWithoutTax);
        public decimal Subtotal => Quantity * (MsrpPrice / (1 + (Tax / 100)));
        public decimal DisplaySubtotal => Quantity * (SalePrice / (1 + (Tax / 100)));
        public decimal Total => Quantity * SalePrice;
        public bool HasDiscount => Discount > 0;
        public decimal Tax { get; set; }
        public string Message { get; set; }
        public bool Validated { get; set; }
        public bool CanShowMessage => !Validated;

        /// <summary>
        /// With no page, RefreshFields raises only this item's notifications.
        /// </summary>
        public CartItemViewModel(CartItem item) : this(item, null)
        {

        }

        public IncreaseQuantityCommand IncreaseQuantity { get; } = new IncreaseQuantityCommand();

        public DecreaseQuantityCommand DecreaseQuantity { get; } = new DecreaseQuantityCommand(1);

        public CartItemViewModel(CartItem item, CartPageViewModel viewModel)
        {
            CartPage = viewModel;
            ItemId = item.ItemId;
            Name = item.Name;
            Description = item.Description;
            SalePrice = item.SalePrice;
            MsrpPrice = item.MsrpPrice;
            ImageUrl = item.ImageUrl;
            // Quantity is set before Tax, Message and Validated, so the notifications it raises
            // come before those values are copied.
            Quantity = item.Quantity;
            Tax = item.Tax;
            Message = item.Message;
            Validated = item.Validated;
        }

        /// <summary>
        /// Setters other than Quantity's raise nothing, so after changing Tax or a price directly
        /// this must be called to update bindings.
        /// </summary>
        public void RefreshFields()
        {
            OnPropertyChanged(nameof(DisplaySalePrice));
            OnPropertyChanged(nameof(TaxAmount));
            OnPropertyChanged(nameof(Discount));
            OnPropertyChanged(nameof(Subtotal));
            OnPropertyChanged(nameof(DisplaySubtotal));
            OnPropertyChanged(nameof(Total));
            OnPropertyChanged(nameof(Message));
            OnPropertyChanged(nameof(Validated));
            OnPropertyChanged(nameof(CanShowMessage));

            if (CartPage != null)
            {
                CartPage.OnPropertyChanged(nameof(CartPage.TaxAmount));
                CartPage.OnPropertyChanged(nameof(CartPage.Discount));
                CartPage.OnPropertyChanged(nameof(CartPage.HasDiscount));
                CartPage.OnPropertyChanged(nameof(CartPage.Subtotal));
                CartPage.OnPropertyChanged(nameof(CartPage.Total));
            }
        }
    }
}
