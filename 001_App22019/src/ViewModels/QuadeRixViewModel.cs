/*
 * Backs the loyalty screen. For a signed-in user with a non-blank Document_id, the constructor
 * creates the benefits and last-order commands. Otherwise it only sets SourceUrl to the rewards
 * page and leaves both commands null. GetQuadeRixInfo loads Balance, LastPurchase and
 * LastRedemption through QuadeRixFactory. Instances also act as the BindingContext of a web
 * container page, where SourceUrl is what is shown.
 */
using System;
using System.Windows.Input;
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.Views;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace App2_2019.ViewModels
{
    public class QuadeRixViewModel : BaseViewModel
    {
        double balance;
        int lastRedemption;
        double lastPurchase;
        bool isLoading;
        public string SourceUrl { get; set; }

        public QuadeRixViewModel()
        {
            // Checked once at construction; signing in later does not add commands to an existing
            // instance.
            if (App.Instance.IsAuthenticated && !string.IsNullOrWhiteSpace(App.Instance.UserInfo.Document_id))
            {
                BenefitsCommand = new Command(ViewBenefits, CanExecute);
                OrderDetailCommand = new Command(GetLastOrder);
            }
            else
            {
                // Guests get the rewards page address directly instead of commands.
                SourceUrl = "https://loyalty.example/Paginas/Rewards.aspx";
            }
            Title = Resources.StartupResources.QuadeRixPageTitle;
        }

        /// <summary>
        /// Opens the last-order detail page; that page's view model loads its own data.
        /// </summary>
        private async void GetLastOrder(object obj)
        {
            await App.Navigation.PushAsync(new QuadeRixOrderDetailPage());
        }

        public double Balance
        {
            get
            {
                return balance;
            }
            set
            {
                balance = value;
                OnPropertyChanged("Balance");
            }
        }
        public int LastRedemption
        {
            get
            {
                return lastRedemption;
            }
            set
            {
                lastRedemption = value;
                OnPropertyChanged("LastRedemption");
            }
        }
        public double LastPurchase
        {
            get
            {
                return lastPurchase;
            }
            set
            {
                lastPurchase = value;
                OnPropertyChanged("LastPurchase");
            }
        }

        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public ICommand BenefitsCommand { get; set; }
        public ICommand OrderDetailCommand { get; set; }

        /// <summary>
        /// Always true, so the benefits command never disables itself.
        /// </summary>
        bool CanExecute(object parameter)
        {
            return true;
        }

        async void ViewBenefits(object parameter)
        {
            // A separate instance is built only to carry SourceUrl; its constructor runs the
            // sign-in check again, so a signed-in user's instance also gets its own commands.
            var vm = new QuadeRixViewModel
            {
                SourceUrl = $"https://loyalty.example/Paginas/Rewards.aspx"
            };

            await App.Navigation.PushAsync(new WebContainerPage { BindingContext = vm });
        }

        public async void GetQuadeRixInfo()
        {
            IsLoading = true;
            try
            {
                var info = await QuadeRixFactory.GetQuadeRixInfo();
                // A null result leaves the previous Balance, LastPurchase and LastRedemption
                // unchanged.
                if(info != null)
                {
                    Balance = info.Balance;
                    LastPurchase = info.LastPurchase;
                    LastRedemption = info.LastRedemption;
                }
            }
            catch(Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
            // Cleared after either success or the handled failure.
            IsLoading = false;
        }
    }
}
