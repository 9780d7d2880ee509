/*
 * Backs the user menu page. It shows the user's full name and exposes eight navigation commands of
 * dedicated types, a logout command, and a command that links a Facebook login to the account. The
 * link option shows only while IsNotFacebookAuthenticated is true, and it is hidden once linking
 * succeeds.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.ViewModels.Components;
using App2_2019.ViewModels.Interfaces;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class UserMenuViewModel : BaseViewModel
    {
        private bool isNotFacebookAuthenticated;
        public UserMenuViewModel()
        {
            // UserName is computed once here, so later changes to the user info do not reach it.
            UserName = App.Instance.UserInfo.FirstName + " " + App.Instance.UserInfo.LastName;
            Title = App2_2019.Resources.StartupResources.UserMenuPageTitle;

            AlarmedCommand = new AlarmedCommand();
            QuadeRixCommand = new QuadeRixCommand();
            PurchaseHistoryCommand = new PurchaseHistoryCommand();
            CardsCommand = new CardsCommand();
            InsurancesCommand = new InsurancesCommand();
            AddressesCommand = new AddressesCommand();
            PasswordChangeCommand = new PasswordChangeCommand();
            UserProfileCommand = new UserProfileCommand();
            
            LogoutCommand = new Command(Logout);
            // Receives the token produced by a successful Facebook login.
            SuccessFbCommand = new Command<string>(OnSuccessFbLogin);
            IsNotFacebookAuthenticated = !App.Instance.IsFacebookAuthenticated;

        }

        public bool IsNotFacebookAuthenticated
        {
            get { return isNotFacebookAuthenticated; }
            set
            {
                isNotFacebookAuthenticated = value;
                OnPropertyChanged(nameof(IsNotFacebookAuthenticated));
            }
        }

        /// <summary>
        /// Sends the token to AccountFactory.LinkFacebookAccount. A result code of 1 hides the link
        /// option and shows a toast. Any other code logs out the Facebook session and throws with
        /// the returned message, so the catch block reports it through
        /// App.Instance.HandleException.
        /// </summary>
        private async void OnSuccessFbLogin(string token)
        {
            try
            {
                var result = await AccountFactory.LinkFacebookAccount(token);

                if(result.Code == 1)
                {
                    IsNotFacebookAuthenticated = false;
                    Xamarin.Forms.DependencyService.Get<IToast>().Show("Cuenta enlazada correctamente");
                }
                else
                {
                    Xamarin.Forms.DependencyService.Get<IFacebookLoginManager>().LogOut();
                    throw new System.Exception(result.Message);
                }
            }
            catch (System.Exception e)
            {
                App.Instance.HandleException(e);
            }
        }

        public Command SuccessFbCommand { get; set; }
        public Command LogoutCommand { get; set; }

        /// <summary>
        /// Errors thrown while logging out go to App.Instance.HandleException instead of reaching
        /// the caller.
        /// </summary>
        public void Logout()
        {
            try
            {
                App.Logout(true);
            }
            catch (System.Exception e)
            {
                App.Instance.HandleException(e);
            }
        }

        #region Properties
        public string UserName { get; set; }
        public AlarmedCommand AlarmedCommand { get; set; }
        public QuadeRixCommand QuadeRixCommand { get; set; }
        public PurchaseHistoryCommand PurchaseHistoryCommand { get; set; }
        public CardsCommand CardsCommand { get; set; }
        public InsurancesCommand InsurancesCommand { get; set; }
        public AddressesCommand AddressesCommand { get; set; }
        public PasswordChangeCommand PasswordChangeCommand { get; set; }
        public UserProfileCommand UserProfileCommand { get; set; }
        #endregion Properties
    }
}
