/*
 * Drives the sign-in page, which offers three routes: email and password, Facebook, and Sign in
 * with Apple on iOS. Each route authenticates through AccountFactory, sets IsLoading while
 * waiting, and closes the login modal when the backend accepts the user. A Facebook or Apple
 * account the backend refuses is handed on instead. Facebook profiles open the profile-creation
 * page prefilled through CreateNewUser, while Apple accounts are registered directly. Errors go to
 * the app's shared exception handler.
 */
using System;
using System.Linq;
using System.Windows.Input;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.ViewModels.Interfaces;
using Xamarin.Forms;
using App2_2019.Models;
using App2_2019.Views;

namespace App2_2019.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private readonly IAppleSignInService AppleSignInService;

        public Command AppleLoginCommand { get; }

        /// <summary>
        /// True only on iOS, so the Apple button can be shown on that platform alone.
        /// </summary>
        public bool HasAppleLogin
        {
            get
            {
                return Device.RuntimePlatform == Device.iOS;
            }
        }

        /// <summary>
        /// The alert task is not awaited; the method returns as soon as the alert is requested.
        /// </summary>
        private void DisplayAlert(string title, string msg) => ((App)Application.Current).MainPage.DisplayAlert(title, msg, "OK");
        public ICommand OnFacebookLoginSuccessCmd { get; }
        public ICommand OnFacebookLoginErrorCmd { get; }
        public ICommand OnFacebookLoginCancelCmd { get; }

        async void OnSuccessFbLogin(string token)
        {
            try
            {
                IsLoading = true;
                // The empty string fills the authorization-code argument, which the Apple flow
                // fills with a real code.
                var isValidUser = await AccountFactory.AuthenticateThirdParty(token, AccountType.Facebook, string.Empty);
                if (isValidUser)
                {
                    await App.Navigation.PopModalAsync();
                }
                else
                {
                    var userInfo = await AccountFactory.GetFacebookUserInfo(token);
                    // A false result is treated as an unknown account: the Facebook profile is
                    // tagged with account type 1 and the token, so profile creation can link it.
                    userInfo.SocialAccountType = 1;
                    userInfo.SocialAccountToken = token;
                    CreateNewUser(userInfo);
                    IsLoading = false;
                }
            }
            catch (Exception ex)
            {
                IsLoading = false;
                App.Instance.HandleException(ex);
            }
        }

        string email;
        bool isLoading;
        string password;

        public LoginViewModel()
        {
            // CanLogin gates LoginCommand, and the Email and Password setters call
            // ChangeCanExecute so the gate is re-checked on every change.
            LoginCommand = new Command(Login, CanLogin);
            DismissCommand = new Command(() => 
            {
                App.Navigation.PopModalAsync();
            });
            Title = StartupResources.LoginPageTitle;
            NewUserCommand = new Command<User>(CreateNewUser);
            ForgotPasswordCommand = new Command(ForgotPassword);
            OnFacebookLoginSuccessCmd = new Command<string>(OnSuccessFbLogin);
            OnFacebookLoginErrorCmd = new Command<string>((err) =>
            {
                DisplayAlert("Error", "Authentication failed: " + err);
            });

            OnFacebookLoginCancelCmd = new Command(() =>
            {
                DisplayAlert("Cancel", "Authentication cancelled by the user.");
            });

            AppleSignInService = DependencyService.Get<IAppleSignInService>();
            AppleLoginCommand = new Command(AppleSignInRequest);
        }

        private async void AppleSignInRequest()
        {
            try
            {
                // A failure of the platform sign-in is swallowed by the outer catch, and a null
                // account ends the method without contacting the backend.
                var account = await AppleSignInService.SignInAsync();

                if (account != null)
                {
                    try
                    {
                        IsLoading = true;
                        var isValidUser = await AccountFactory.AuthenticateThirdParty(account.Token, AccountType.Apple, account.AuthorizationCode);

                        // An unknown Apple account is registered with the email, names and codes
                        // from the sign-in result; in both cases the login modal is then closed.
                        if (!isValidUser)
                        {
                            await AccountFactory.RegisterAppleUser(new Models.User
                            {
                                UserName = account.Email,
                                FirstName = account.FirstName,
                                LastName = account.LastName,
                                SocialAccountToken = account.Token,
                                SocialAuthorizationCode = account.AuthorizationCode
                            });

                            IsLoading = false;
                        }

                        await App.Navigation.PopModalAsync();
                    }
                    catch (Exception ex)
                    {
                        IsLoading = false;
                        App.Instance.HandleException(ex);
                    }
                }
            }
            catch (Exception)
            {
                IsLoading = false;
            }

        }

        public String Email
        {
            get { return email; }
            // The cast relies on LoginCommand holding a Xamarin.Forms Command, as the constructor
            // assigns.
            set { email = value; OnPropertyChanged("Email"); ((Command)LoginCommand).ChangeCanExecute(); }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; OnPropertyChanged("IsLoading"); }
        }

        public string Password
        {
            get { return password; }
            set { password = value; OnPropertyChanged("Password"); ((Command)LoginCommand).ChangeCanExecute(); }
        }

        public ICommand LoginCommand { get; set; }
        public ICommand DismissCommand { get; set; }
        public ICommand NewUserCommand { get; set; }
        public ICommand ForgotPasswordCommand { get; set; }

        /// <summary>
        /// All three conditions must hold: Email is non-blank, Email passes IsValidEmail, and
        /// Password is non-blank.
        /// </summary>
        private bool CanLogin() {
            if(String.IsNullOrWhiteSpace(Email)) {
                return false;
            }
            if(!IsValidEmail(Email)) {
                return false;
            }
            if(String.IsNullOrWhiteSpace(Password)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// With a null user the profile page opens blank; otherwise email, names and the social
        /// account type, token and authorization code are copied into the new view model.
        /// </summary>
        private async void CreateNewUser(User user = null)
        {
            var viewModel = new CreateUserProfileViewModel();
            if(user != null)
            {
                viewModel.Email = user.Email;
                viewModel.FirstName = user.FirstName;
                viewModel.LastName = user.LastName;
                viewModel.SocialAccountType = user.SocialAccountType;
                viewModel.SocialAccountToken = user.SocialAccountToken;
                viewModel.AuthorizationCode = user.SocialAuthorizationCode;
            }

            // Skips the push when a CreateProfilePage is already on the modal stack, so a repeated
            // tap or a second callback cannot stack two copies.
            if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(CreateProfilePage)))
            {
                await App.Navigation.PushModalAsync(new CreateProfilePage()
                {
                    BindingContext = viewModel
                });
            }
            // Logs out of the Facebook login manager whether or not a page was pushed.
            App2_2019.ViewModels.Interfaces.IFacebookLoginManager Data = DependencyService.Get<Interfaces.IFacebookLoginManager>();
            Data.LogOut();
        }

        private async void ForgotPassword()
        {
            // Same guard as in CreateNewUser, so the page cannot be opened twice.
            if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(ForgotPasswordPage)))
            {
                await App.Navigation.PushModalAsync(new ForgotPasswordPage());
            }
        }

        private async void Login()
        {
            try
            {
                IsLoading = true;
                var isValidUser = await AccountFactory.Authenticate(Email, Password);
                if (isValidUser)
                {
                    // The modal is popped before IsLoading is cleared; a false result keeps the
                    // page open and shows the incorrect-user alert instead.
                    await App.Navigation.PopModalAsync();
                    IsLoading = false;
                }
                else
                {
                    await App.DisplayAlert("Error", StartupResources.IncorrectUserMessage, "OK");
                    IsLoading = false;
                }
            }
            catch (Exception ex)
            {
                IsLoading = false;
                App.Instance.HandleException(ex);
            }
        }
    }
}
