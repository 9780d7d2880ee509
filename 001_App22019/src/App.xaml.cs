/*
 * Holds the signed-in session and drives startup. OnStart reads hub registration and saved login
 * data, prepares the cart, sets a NavigationPage rooted at HomePage, creates checkout and alarm
 * helpers, then handles any start URL. Login data is a SetupInfo stored as JSON: in SecureStorage
 * on Android and in a documents-folder file elsewhere. SaveSetupInfo writes it and copies its
 * values onto the instance, and Logout removes it. Static helpers reach the app through Instance,
 * set in the constructor, and alerts need MainPage to exist.
 */
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.ViewModels.Interfaces;
using App2_2019.Views;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019
{
    public partial class App : Application
    {
        private string accessToken;
        private TokenInfo tokenInfo;
        public static App Instance { get; set; }
        public static INavigation Navigation { get; set; }

        public static AppCheckout Checkout { get; set; }

        public static HomePage Home { get; set; }
        private string StartPageUrl { get; set; }

        /// <summary>
        /// Setting a different token flags the home menu for a rebuild. IsAuthenticated then
        /// follows whether the new value is non-blank, so assigning an empty string marks the user
        /// signed out.
        /// </summary>
        public string AccessToken
        {
            get => accessToken;

            set
            {
                if (this.accessToken != value)
                {
                    HomePage.RefreshMenu = true;
                }
                this.accessToken = value;
                this.IsAuthenticated = !string.IsNullOrWhiteSpace(value);
            }
        }
        

        /// <summary>
        /// Stops Logout from running twice while its dialog or unregister call is still pending;
        /// Logout resets it in its finally block.
        /// </summary>
        private static bool LogingOut { get; set; }
        public User UserInfo { get; set; }

        /// <summary>
        /// Recomputes both auth flags; a null object or blank tokens give false. AccessToken's
        /// setter also writes IsAuthenticated, so whichever is assigned last decides it.
        /// </summary>
        public TokenInfo TokenInfo
        {
            get => tokenInfo;

            set
            {
                this.tokenInfo = value;
                this.IsAuthenticated = tokenInfo != null && !string.IsNullOrWhiteSpace(this.tokenInfo.Access_Token);
                this.IsFacebookAuthenticated = tokenInfo != null && !string.IsNullOrWhiteSpace(this.tokenInfo.Facebook_Access_Token);
            }
        }
        public bool CheckoutNewFeaturesShowed { get; set; }

        public bool CreditCardNewFeaturesShowed { get; set; }
        public HubRegistrationInfo HubRegistration { get; set; }
        public bool IsAuthenticated { get; set; }
        public bool IsFacebookAuthenticated { get; set; }

        /// <summary>
        /// The URL is kept until OnStart, which handles it once the home page exists and then
        /// clears it.
        /// </summary>
        public App(string pageUrl = "")
        {
            InitializeComponent();
            Instance = this;
            StartPageUrl = pageUrl;
        }

        /// <summary>
        /// User and token are first reset to empty objects, so they are not null when nothing is
        /// stored. Saved values are then laid over them. Read or parse errors go to HandleException
        /// and leave those defaults.
        /// </summary>
        private void LoadAccessToken()
        {
            try
            {
                UserInfo = new User();
                TokenInfo = new TokenInfo();

                // Goes through the setter, so IsAuthenticated starts false before any saved token
                // is applied.
                this.AccessToken = "";
                SetupInfo setupInfo = GetSetupInfoFromFile();

                if (setupInfo.TokenInfo != null)
                {
                    this.TokenInfo = setupInfo.TokenInfo;
                    // Set after TokenInfo, so the access token string gives the final
                    // IsAuthenticated value.
                    this.AccessToken = setupInfo.TokenInfo.Access_Token;
                }

                if (setupInfo.UserInfo != null)
                {
                    this.UserInfo = setupInfo.UserInfo;
                }

                this.CheckoutNewFeaturesShowed = setupInfo != null ? setupInfo.CheckoutNewFeaturesShowed : false;
                this.CreditCardNewFeaturesShowed = setupInfo != null ? setupInfo.CreditCardNewFeaturesShowed : false;
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        public void SetHomePage()
        {
            try
            {
                // Replaces the whole page stack. The static Navigation is taken from this new
                // stack, which is the one Logout pops to root.
                this.MainPage = new NavigationPage(new HomePage());
                Navigation = MainPage.Navigation;
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }
        /// <summary>
        /// Saved login data loads before the cart and home page are set up, and the home page is
        /// set before the start URL is handled.
        /// </summary>
        protected override void OnStart()
        {
            GetHubRegistrationInfoFromFile(this);
            LoadAccessToken();
            AppCart.Initialize();
            SetHomePage();
            Checkout = new AppCheckout();
			AppAlarm.Initialize();
            if (!string.IsNullOrWhiteSpace(StartPageUrl))
            {
                // The en-US culture is set only on this path, before the URL is opened.
                SetCurrentCulture();
                UrlHandler.OpenUrlAsync(StartPageUrl);
                StartPageUrl = "";
            }

            if (Instance.IsAuthenticated)
            {
                // Only an authenticated session tags Firebase with the customer id loaded by
                // LoadAccessToken.
                FirebaseService.SetUserId(Instance.UserInfo.CustomerId.ToString());
            }

            Task.WaitAll();
        }

        private void SetCurrentCulture()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
        }

        protected override void OnSleep()
        {
            // On Android, going to the background schedules a platform shopping-cart job through
            // the dependency service.
            if (Device.RuntimePlatform == "Android")
            {
                DependencyService.Get<IJobSchedulerHelper>().ScheduleShoppingCartJob();
            }
        }

        /// <summary>
        /// JSON login file in the user's documents folder, used on non-Android platforms.
        /// </summary>
        internal string AccessInfoFile
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "AccessInfo.txt");
            }
        }

        internal string HubRegistrationInfoFile
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "HubRegistrationInfo2.txt");
            }
        }

        /// <summary>
        /// Returns a new empty SetupInfo when no stored data is found, otherwise the deserialized
        /// JSON. It waits on SecureStorage via Result, and read or JSON errors reach the caller.
        /// </summary>
        internal SetupInfo GetSetupInfoFromFile()
        {
            SetupInfo accessInfo = new SetupInfo();

            // On Android the login data is read from SecureStorage and on other platforms from the
            // file, as SaveSetupInfo writes it.
            if (Device.RuntimePlatform != "Android")
            {
                if (File.Exists(AccessInfoFile))
                {
                    using (StreamReader streamReader = File.OpenText(AccessInfoFile))
                    {
                        accessInfo = JsonConvert.DeserializeObject<SetupInfo>(streamReader.ReadToEnd());
                    }
                }
            }
            else
            {
                string jsonString = SecureStorage.GetAsync("AccessInfo").Result;
                if (jsonString != null)
                {
                    accessInfo = JsonConvert.DeserializeObject<SetupInfo>(jsonString);
                }
            }

            return accessInfo;
        }

        /// <summary>
        /// async void, so callers cannot await it. On Android the instance is updated only after
        /// the SecureStorage write finishes. Needs non-null TokenInfo and UserInfo; a null throws
        /// inside the try and is shown by HandleException.
        /// </summary>
        internal async void SaveSetupInfo(SetupInfo setup)
        {
            try
            {
                string json = JsonConvert.SerializeObject(setup);

                if (Device.RuntimePlatform == "Android")
                {
                    await SecureStorage.SetAsync("AccessInfo", json);
                }
                else
                {
                    File.WriteAllText(AccessInfoFile, json);
                }
                // The instance mirrors the saved values, with AccessToken set after TokenInfo so
                // the token string decides IsAuthenticated. The cart is then given the user id and
                // updated.
                Instance.TokenInfo = setup.TokenInfo;
                Instance.AccessToken = setup.TokenInfo.Access_Token;
                Instance.UserInfo = setup.UserInfo;
                this.CheckoutNewFeaturesShowed = setup.CheckoutNewFeaturesShowed;
                this.CreditCardNewFeaturesShowed = setup.CreditCardNewFeaturesShowed;
                AppCart.UserId = setup.UserInfo.UserId;
                AppCart.UpdateCart();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Only Android reads registration info. On other platforms, or when the key is missing,
        /// HubRegistration keeps its current value.
        /// </summary>
        public static void GetHubRegistrationInfoFromFile(App app)
        {
            if (Device.RuntimePlatform == "Android")
            {
                string json = SecureStorage.GetAsync("RegistrationInfo").Result;
                if (json != null)
                {
                    app.HubRegistration = new HubRegistrationInfo();
                    app.HubRegistration = JsonConvert.DeserializeObject<HubRegistrationInfo>(json);
                }
            }
        }

    /// <summary>
    /// On Android the registration is stored as JSON and then read back into App.Instance.
    /// Elsewhere nothing is written and the read-back changes nothing.
    /// </summary>
    public async void SaveHubRegistrationInfo(HubRegistrationInfo registrationInfo)
        {
            try
            {
                string json = JsonConvert.SerializeObject(registrationInfo);

                if (Device.RuntimePlatform == "Android")
                {
                     await SecureStorage.SetAsync("RegistrationInfo", json);
                }
                GetHubRegistrationInfoFromFile(App.Instance);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Cancellations are ignored. An HTTP 401 inside a WebException starts a confirmed Logout
        /// without waiting for it, because Logout is async void. Any other exception shows the
        /// generic connection alert.
        /// </summary>
        internal static async Task HandleConnectionException(Exception exception)
        {
            if (exception is OperationCanceledException)
                return;

            if (exception is WebException webException)
            {
                if (webException.Response is HttpWebResponse httpResponse)
                {
                    if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        Logout(true);
                        return;
                    }
                }
            }
            await Instance.MainPage.DisplayAlert(StartupResources.ConnectionErrorTitle, StartupResources.ConnectionErrorMessage, "OK");
        }

        /// <summary>
        /// With requiresConfirmation the user must accept a dialog, and the stack is popped to root
        /// afterwards. Without it, sign-out happens with no prompt and navigation is left alone.
        /// </summary>
        internal static async void Logout(bool requiresConfirmation = true)
        {
            //
            // Ya se esta cerrando la sesion?
            //
            if (LogingOut)
                return;

            try
            {
                LogingOut = true;

                bool confirm = true;

                if (requiresConfirmation)
                {
                    confirm = await Instance.MainPage.DisplayAlert(StartupResources.WarningMessageTitle,
                                                                       StartupResources.ClosingSessionConfirmation,
                                                                       StartupResources.AlertOkButton,
                                                                       StartupResources.AlertCancelButton);
                }

                if (confirm)
                {
                    // Both stores are cleared on every platform. The token is then blanked, which
                    // makes IsAuthenticated false and flags the menu.
                    SecureStorage.Remove("AccessInfo");
                    File.Delete(Instance.AccessInfoFile);
                    Instance.AccessToken = "";
                    await DependencyService.Get<IPushNotificationRegister>().UnRegisterUser();
                    DependencyService.Get<IFacebookLoginManager>().LogOut();
                    if (requiresConfirmation)
                    {
                        await Navigation.PopToRootAsync();
                    }
                }
            }
            catch (Exception exception)
            {
                Instance.HandleException(exception);
            }
            finally
            {
                LogingOut = false;
            }
        }

        /// <summary>
        /// An AggregateException goes to HandleConnectionException, which tests the exception
        /// object itself. Any other type shows its message in a plain error alert on MainPage.
        /// </summary>
        internal async void HandleException(Exception exception)
        {
            if (exception is System.AggregateException)
            {
                await HandleConnectionException(exception);
            }
            else
            {
                await this.MainPage.DisplayAlert("Error", exception.Message, "OK");
            }
        }

        /// <summary>
        /// Static shortcuts to MainPage alerts through Instance; the two-button overload below
        /// returns true when accept is tapped.
        /// </summary>
        internal static async Task DisplayAlert(string title, string message, string cancel)
        {
            await Instance.MainPage.DisplayAlert(title, message, cancel);
        }


        internal static async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
           return await Instance.MainPage.DisplayAlert(title, message, accept, cancel);
        }
        /// <summary>
        /// Version string from the platform's IVersionInfo, resolved again on every read.
        /// </summary>
        internal static string SystemVersion
        {
            get
            {
                return DependencyService.Get<IVersionInfo>().GetVersionNumber();
            }
        }

    }
}
