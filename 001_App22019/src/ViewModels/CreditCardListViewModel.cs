/*
 * Shows the user's stored credit cards: RefreshList fetches them from CreditCardFactory and wraps
 * each in a CreditCardViewModel for the bound list. The list reloads after a card is added,
 * confirmed or deleted, each reported by an event from its command. Adding a card opens
 * AddCreditCardPage with a fresh CreditCardViewModel and, once it is saved, moves straight on to
 * the confirm page.
 */
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Components.Commands.CreditCard;
using App2_2019.ViewModels.Interfaces;
using App2_2019.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class CreditCardListViewModel : BaseViewModel, IRefreshList
    {
        #region Commands

        public Command AddCreditCardCommand { get; set; }
        public Command RefreshCommand { get; set; }
        public System.Windows.Input.ICommand DeleteCommand { get; set; }

        public GoToConfirmCardPageCommand GoToConfirmPageCommand { get; set; }

        public event EventHandler CanExecuteRemoveChanged;

        #endregion

        #region Bindings

        private bool isEmpty;
        public bool IsEmpty
        {
            get { return isEmpty; }
            set
            {
                isEmpty = value;
                OnPropertyChanged(nameof(IsEmpty));
            }
        }

        private bool isLoading;
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        private bool isRefreshing;
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }
        public ObservableCollection<CreditCardViewModel> CreditCards { get; } = new ObservableCollection<CreditCardViewModel>();

        #endregion

        #region Methods
        public CreditCardListViewModel()
        {
            var deleteCommand = new DeleteCreditCardCommand();
            deleteCommand.OnCreditCardDeleted += OnCreditCardDeleted;
            RefreshCommand = new Command(RefreshList);
            DeleteCommand = deleteCommand;

            GoToConfirmPageCommand = new GoToConfirmCardPageCommand();
            GoToConfirmPageCommand.OnCreditCardConfirmed += (e, args) => RefreshList();

            Title = StartupResources.CreditCardListPageTitle;
            AddCreditCardCommand = new Command(GoToCreditCardPage);
        }

        /// <summary>
        /// Each call creates a new form view model with its own handler. On save, the list reloads
        /// and the sender, read as a string, goes to the confirm command; it is null if the sender
        /// is not a string.
        /// </summary>
        public void GoToCreditCardPage()
        {
            CreditCardViewModel CreditCardViewModel = new CreditCardViewModel();
            CreditCardViewModel.SaveCommand.OnCreditCardAdded += (o, e) =>
            {
                RefreshList();
                GoToConfirmPageCommand.Execute(o as string);
            };
            // PushAsync is not awaited, so this method returns before the page is shown.
            App.Navigation.PushAsync(new AddCreditCardPage { BindingContext = CreditCardViewModel });
        }

        private void OnCreditCardDeleted(object sender, EventArgs<string> e)
        {
            RefreshList();
        }
        /// <summary>
        /// async void, so callers cannot await it. IsLoading drops any call made while a load is
        /// running instead of queuing it.
        /// </summary>
        public async void RefreshList()
        {
            List<CreditCard> creditCards = null;

            if (IsLoading)
                return;

            try
            {
                if (!IsLoading)
                {
                    IsLoading = true;
                    // Clearing before the await empties the list while the request is pending; if
                    // the request throws, the list stays empty.
                    CreditCards.Clear();
                    creditCards = await CreditCardFactory.GetCreditCardList();
                    foreach (CreditCard card in creditCards)
                    {
                        // Only display fields are copied into each row; the expiration date and
                        // Cvv are left unset.
                        var creditCardViewModel = new CreditCardViewModel
                        {
                            CardNumber = card.CardNumber,
                            OwnerName = card.CardHolderName,
                            CreditCardId = card.Id,
                            CardType = card.CardTypeId,
                            CardTypeName = card.CardType,
                            Status = card.Status
                        };
                        CreditCards.Add(creditCardViewModel);
                    }
                }
            }
            catch (Exception e)
            {
                await App.HandleConnectionException(e);
            }
            
            finally
            {
                // Runs even after a failed load; a null result from an exception counts as empty,
                // so the empty state shows instead of a stale flag.
                IsEmpty = creditCards == null || !creditCards.Any();
                IsRefreshing = false;
                IsLoading = false;
                

            }
        }
        #endregion
    }
}
