// Strongly typed access to StartupResources.resx, in the form the resx designer generates.
namespace App2_2019.Resources
{
    using System;


    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StartupResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StartupResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("App2_2019.Resources.StartupResources", typeof(StartupResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Acerca de.
        /// </summary>
        internal static string AboutUsPageTitle
        {
            get
            {
                return ResourceManager.GetString("AboutUsPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Agregar Tarjeta.
        /// </summary>
        internal static string AddCreditCardPageTitle
        {
            get
            {
                return ResourceManager.GetString("AddCreditCardPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Agregar Seguro.
        /// </summary>
        internal static string AddInsurancePageTitle
        {
            get
            {
                return ResourceManager.GetString("AddInsurancePageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Direcciones.
        /// </summary>
        internal static string AddressListPageTitle
        {
            get
            {
                return ResourceManager.GetString("AddressListPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancelar.
        /// </summary>
        internal static string AlertCancelButton
        {
            get
            {
                return ResourceManager.GetString("AlertCancelButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Aceptar.
        /// </summary>
        internal static string AlertOkButton
        {
            get
            {
                return ResourceManager.GetString("AlertOkButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sucursales.
        /// </summary>
        internal static string BranchListPageTitle
        {
            get
            {
                return ResourceManager.GetString("BranchListPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Marcas.
        /// </summary>
        internal static string BrandsTitle
        {
            get
            {
                return ResourceManager.GetString("BrandsTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Algunos productos de tu carrito no pueden pagarse con seguro médico..
        /// </summary>
        internal static string CanPayInsuranceDisclaymer
        {
            get
            {
                return ResourceManager.GetString("CanPayInsuranceDisclaymer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Carrito.
        /// </summary>
        internal static string CartPageTitle
        {
            get
            {
                return ResourceManager.GetString("CartPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Categorías.
        /// </summary>
        internal static string CategoriesTitle
        {
            get
            {
                return ResourceManager.GetString("CategoriesTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cambiar Contraseña.
        /// </summary>
        internal static string ChangePasswordPageTitle
        {
            get
            {
                return ResourceManager.GetString("ChangePasswordPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Resumen de la Orden.
        /// </summary>
        internal static string CheckoutSummaryPageTitle
        {
            get
            {
                return ResourceManager.GetString("CheckoutSummaryPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Procesar Orden.
        /// </summary>
        internal static string CheckoutTitle
        {
            get
            {
                return ResourceManager.GetString("CheckoutTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ¿Desea cerrar la sesión?.
        /// </summary>
        internal static string ClosingSessionConfirmation
        {
            get
            {
                return ResourceManager.GetString("ClosingSessionConfirmation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Verificar Tarjeta.
        /// </summary>
        internal static string CofirmCreditCardPageTitle
        {
            get
            {
                return ResourceManager.GetString("CofirmCreditCardPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No se pudo conectar con el servidor. Verifique su conexión e intente nuevamente..
        /// </summary>
        internal static string ConnectionErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ConnectionErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error de conexión.
        /// </summary>
        internal static string ConnectionErrorTitle
        {
            get
            {
                return ResourceManager.GetString("ConnectionErrorTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Contáctanos.
        /// </summary>
        internal static string ContactPageTitle
        {
            get
            {
                return ResourceManager.GetString("ContactPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Crear Cuenta.
        /// </summary>
        internal static string CreateUserPageTitle
        {
            get
            {
                return ResourceManager.GetString("CreateUserPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tarjetas.
        /// </summary>
        internal static string CreditCardListPageTitle
        {
            get
            {
                return ResourceManager.GetString("CreditCardListPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ofertas.
        /// </summary>
        internal static string DealsTitle
        {
            get
            {
                return ResourceManager.GetString("DealsTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Forma de Entrega.
        /// </summary>
        internal static string DeliveryMethodTitle
        {
            get
            {
                return ResourceManager.GetString("DeliveryMethodTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Seguimiento de Orden.
        /// </summary>
        internal static string DeliveryTimelinePageTitle
        {
            get
            {
                return ResourceManager.GetString("DeliveryTimelinePageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Editar Seguro.
        /// </summary>
        internal static string EditInsurancePageTitle
        {
            get
            {
                return ResourceManager.GetString("EditInsurancePageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Editar Perfil.
        /// </summary>
        internal static string EditUserProfilePageTitle
        {
            get
            {
                return ResourceManager.GetString("EditUserProfilePageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Directorio Médico.
        /// </summary>
        internal static string HealthProviderPageTitle
        {
            get
            {
                return ResourceManager.GetString("HealthProviderPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Usuario o contraseña incorrectos..
        /// </summary>
        internal static string IncorrectUserMessage
        {
            get
            {
                return ResourceManager.GetString("IncorrectUserMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Los descuentos no aplican al pagar con seguro médico..
        /// </summary>
        internal static string InsuranceDiscountDisclaymer
        {
            get
            {
                return ResourceManager.GetString("InsuranceDiscountDisclaymer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Agregar seguro médico.
        /// </summary>
        internal static string InsuranceListAddItemDescription
        {
            get
            {
                return ResourceManager.GetString("InsuranceListAddItemDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Seguros.
        /// </summary>
        internal static string InsuranceListPageTitle
        {
            get
            {
                return ResourceManager.GetString("InsuranceListPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Seguro Médico.
        /// </summary>
        internal static string InsuranceTitle
        {
            get
            {
                return ResourceManager.GetString("InsuranceTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to El campo {0} no es válido..
        /// </summary>
        internal static string InvalidCreditCardErrorMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidCreditCardErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to El campo {0} no es un correo electrónico válido..
        /// </summary>
        internal static string InvalidEmailErrorMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidEmailErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to El campo {0} tiene un formato inválido..
        /// </summary>
        internal static string InvalidFormatErrorMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidFormatErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to El campo {0} no es un número de teléfono válido..
        /// </summary>
        internal static string InvalidPhoneErrorMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidPhoneErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Iniciar Sesión.
        /// </summary>
        internal static string LoginPageTitle
        {
            get
            {
                return ResourceManager.GetString("LoginPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Las contraseñas no coinciden..
        /// </summary>
        internal static string NoMatchingPasswordErrorMessage
        {
            get
            {
                return ResourceManager.GetString("NoMatchingPasswordErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Debe seleccionar {0}..
        /// </summary>
        internal static string NoSelectedPropertyErrorMessage
        {
            get
            {
                return ResourceManager.GetString("NoSelectedPropertyErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to El campo {0} es requerido..
        /// </summary>
        internal static string NullOrWhiteSpaceErrorMessage
        {
            get
            {
                return ResourceManager.GetString("NullOrWhiteSpaceErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to En Descuento.
        /// </summary>
        internal static string OnSaleTitle
        {
            get
            {
                return ResourceManager.GetString("OnSaleTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ordenar por.
        /// </summary>
        internal static string OrderByTitle
        {
            get
            {
                return ResourceManager.GetString("OrderByTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Detalle de Orden.
        /// </summary>
        internal static string OrderDetailPageTitle
        {
            get
            {
                return ResourceManager.GetString("OrderDetailPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Artículos.
        /// </summary>
        internal static string OrderItemsTitle
        {
            get
            {
                return ResourceManager.GetString("OrderItemsTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Recogida en Parqueo.
        /// </summary>
        internal static string ParkingPickupPageTitle
        {
            get
            {
                return ResourceManager.GetString("ParkingPickupPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Método de Pago.
        /// </summary>
        internal static string PaymentMethodPageTitle
        {
            get
            {
                return ResourceManager.GetString("PaymentMethodPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Selecciona la hora en que recogerás tu orden..
        /// </summary>
        internal static string PickUpPageHeaderMessage
        {
            get
            {
                return ResourceManager.GetString("PickUpPageHeaderMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Detalle de Producto.
        /// </summary>
        internal static string ProductDetailPageTitle
        {
            get
            {
                return ResourceManager.GetString("ProductDetailPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Historial de Compra.
        /// </summary>
        internal static string PurchaseHistoryPageTitle
        {
            get
            {
                return ResourceManager.GetString("PurchaseHistoryPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Detalle de Factura.
        /// </summary>
        internal static string QuadeRixDetailPageTitle
        {
            get
            {
                return ResourceManager.GetString("QuadeRixDetailPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to QuadeRix.
        /// </summary>
        internal static string QuadeRixPageTitle
        {
            get
            {
                return ResourceManager.GetString("QuadeRixPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to logo_high_res.jpg.
        /// </summary>
        internal static string TelbelorHighResLogo
        {
            get
            {
                return ResourceManager.GetString("TelbelorHighResLogo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to (809) 555-0100.
        /// </summary>
        internal static string TelbelorPhoneNumber
        {
            get
            {
                return ResourceManager.GetString("TelbelorPhoneNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to https://www.sampleshop.example/.
        /// </summary>
        internal static string TelbelorWebSiteUrl
        {
            get
            {
                return ResourceManager.GetString("TelbelorWebSiteUrl", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mi Perfil.
        /// </summary>
        internal static string UserMenuPageTitle
        {
            get
            {
                return ResourceManager.GetString("UserMenuPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hay una nueva versión disponible. ¿Desea actualizarla ahora?.
        /// </summary>
        internal static string VersionUpdateMessage
        {
            get
            {
                return ResourceManager.GetString("VersionUpdateMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Actualización disponible.
        /// </summary>
        internal static string VersionUpdateTitle
        {
            get
            {
                return ResourceManager.GetString("VersionUpdateTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Advertencia.
        /// </summary>
        internal static string WarningMessageTitle
        {
            get
            {
                return ResourceManager.GetString("WarningMessageTitle", resourceCulture);
            }
        }
    }
}
