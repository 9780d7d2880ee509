/*
 * Supplies ready-made view models filled with fixed sample data: two products in a list, a single
 * product, a cart page and three branches. Each property builds a new object on every read. So two
 * bindings to the same property get separate instances, and changes made through one are not seen
 * by the other.
 */
using System.Collections.ObjectModel;
using App2_2019.ViewModels;

namespace App2_2019
{
    public static class ViewModelLocator
    {
        public static ProductListViewModel ProductListViewModel
        {
            get
            {
                var vm = new ProductListViewModel();
                // The sample prices give a list-price difference of 400 per unit for the first
                // product (1600 against 1200) and 300 for the second.
                vm.Products.Add(new ProductViewModel()
                {
                    Name = "ROWATINEX CAPS/TR10*****(10X10)",
                    Description = "Descripcion Producto 01",
                    ImageUrl = "https://shop.store.example/Images/Products/DefaultNoImage.png",
                    SalePrice = 1200,
                    MsrpPrice = 1600
                });
                vm.Products.Add(new ProductViewModel()
                {
                    Name = "CROSS-PVP SUSP.AL 2% 60ML.",
                    Description = "Descripcion Producto 02",
                    ImageUrl = "https://shop.store.example/Images/Products/DefaultNoImage.png",
                    SalePrice = 600,
                    MsrpPrice = 900
                });

                return vm;
            }
        }

        public static ProductViewModel ProductViewModel
        {
            get
            {
                var vm = new ProductViewModel()
                {
                    Name = "Producto 01",
                    Description = "Descripcion Producto 01",
                    ImageUrl = "https://shop.store.example/Images/Products/DefaultNoImage.png",
                    SalePrice = 1200,
                    MsrpPrice = 1600
                };
                return vm;
            }
        }

        public static CartPageViewModel CartPageViewModel
        {
            get
            {
                // No sample data is added, so the cart page is returned as its constructor sets it
                // up.
                var vm = new CartPageViewModel();
                return vm;
            }
        }

        public static BranchListViewModel BranchListViewModel
        {
            get
            {
                // Branch ids run from 1 to 3, and all three branches share one placeholder
                // address.
                return new BranchListViewModel()
                {
                    Branches = new ObservableCollection<BranchViewModel>()
                    {
                        new BranchViewModel() { BranchId = 1, Name = "Sucursal 01", Address = "Av. Avenida, Numero, Ciudad" },
                        new BranchViewModel() { BranchId = 2, Name = "Sucursal 02", Address = "Av. Avenida, Numero, Ciudad" },
                        new BranchViewModel() { BranchId = 3, Name = "Sucursal 03", Address = "Av. Avenida, Numero, Ciudad" },
                    }
                };
            }

        }

    }
}
