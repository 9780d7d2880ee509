/*
 * Holds one credit card, used both as the state of the add-card form and as a row in the card
 * list, where Text and Detail give the masked number and the owner. The constructor fills Months
 * with 1 to 12 and starts loading card types without waiting, so CardTypes fills in later through
 * its collection events. Choosing a card type sets the type id and name and drives the number and
 * Cvv placeholders. ValidateCreditCard fills Errors, and GetCreditCard builds a CreditCard model
 * from the form values.
 */
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands.CreditCard;
using App2_2019.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace App2_2019.ViewModels
{
    public class CreditCardViewModel : BaseViewModel
    {
        #region Methods

        public CreditCardViewModel()
        {
            Title = StartupResources.AddCreditCardPageTitle;
            SaveCommand = new AddCreditCardCommand();
            GoToConfirmPageCommand = new GoToConfirmCardPageCommand();
            ShowNewFeaturesCommand = new CreditCardNewFeaturesCommand();
            // Runs for every instance, including the rows the list view model builds, so each one
            // requests the card types.
            GetMonths();
            GetCardTypes();
        }

        #endregion
        public string Text
        {
            get => DisplayableCardNumber;
        }
        public string Detail
        {
          get => OwnerName;
        }

        #region Properties
        public string CreditCardId { get; set; }

        public ObservableCollection<CreditCardType> CardTypes { get; } = new ObservableCollection<CreditCardType>();
        public ObservableCollection<SelectItem> Months { get; set; } = new ObservableCollection<SelectItem>();
        private string ownerName;
        public string OwnerName
        {
            get => ownerName; set
            {
                ownerName = value;
                OnPropertyChanged(nameof(OwnerName));
            }
        }
        private string cardNumber;
        public string CardNumber
        {
            get => cardNumber; set
            {
                cardNumber = value;
                OnPropertyChanged(nameof(CardNumber));
            }
        }
        private string cvv;
        public string Cvv
        {
            get => cvv; set
            {
                cvv = value;
                OnPropertyChanged(nameof(Cvv));
            }
        }
        /// <summary>
        /// Keeps only the last four characters: a number ending in 1234 becomes "xxxx xxxx xxxx
        /// 1234". CardNumber must be non-null and at least four characters long, or Substring
        /// throws.
        /// </summary>
        public string DisplayableCardNumber
        {
            get
            {
                return $"xxxx xxxx xxxx {CardNumber.Substring(CardNumber.Length - 4, 4)}";
            }
        }
        public int? CardType { get; set; }
        public string CardTypeName { get; set; }
        private short status;
        public short Status { get => status; set
            {
                status = value;
                OnPropertyChanged(nameof(Status));
            } }

        private CreditCardType selectedCardType;
        /// <summary>
        /// The setter reads value.Id and value.Name, so assigning null throws. Placeholder and
        /// CvvPlaceholder are derived from the selected type, hence their notifications here.
        /// </summary>
        public CreditCardType SelectedCardType
        {
            get => selectedCardType; set
            {
                selectedCardType = value;
                CardType = value.Id;
                CardTypeName = value.Name;
                OnPropertyChanged(nameof(SelectedCardType));
                OnPropertyChanged(nameof(Placeholder));
                OnPropertyChanged(nameof(CvvPlaceholder));
            }
        }
        public int? ExpirationMonth { get; set; }
        private int? expirationYear;
        public int? ExpirationYear
        {
            get => expirationYear; set
            {
                expirationYear = value;
                OnPropertyChanged(nameof(ExpirationYear));
            }
        }

       

        /// <summary>
        /// Shows the selected type's Mask as hint text, falling back to a fixed label until a type
        /// is chosen.
        /// </summary>
        public string Placeholder
        {
            get
            {
                if (SelectedCardType == null)
                {
                    return "Número de tarjeta";
                }
                else
                {
                    return SelectedCardType.Mask;
                }
            }
        }

        public string CvvPlaceholder
        {
            get
            {
                if (SelectedCardType == null)
                {
                    return "Cvv";
                }
                else
                {
                    return SelectedCardType.CvvRegEx;
                }
            }
        }

        public AddCreditCardCommand SaveCommand { get; set; }
        public GoToConfirmCardPageCommand GoToConfirmPageCommand { get; set; }
        public CreditCardNewFeaturesCommand ShowNewFeaturesCommand { get; set; }
        private SelectItem selectedMonth;
        /// <summary>
        /// Value is cast to int, so it must hold an int as GetMonths stores it; assigning null
        /// throws.
        /// </summary>
        public SelectItem SelectedMonth
        {
            get => selectedMonth; set
            {
                selectedMonth = value;
                ExpirationMonth = (int)value.Value;
                OnPropertyChanged(nameof(SelectedMonth));
            }
        }
        public event EventHandler CanExecuteCardScannerChanged;

        /// <summary>
        /// Returns true for any parameter.
        /// </summary>
        public bool CanExecuteCardScanner(object parameter)
        {
            return true;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Uses SaveCommand.IsLoading as its busy flag, so the call does nothing whenever that flag
        /// is already set. The finally block resets the flag, even on the early return for a null
        /// or empty result.
        /// </summary>
        public async void GetCardTypes()
        {
            try
            {
                if (SaveCommand.IsLoading)
                {
                    return;
                }
                SaveCommand.IsLoading = true;

                IList<CreditCardType> creditCards = await CreditCardFactory.GetCreditCardTypes();

                if (creditCards == null || !creditCards.Any())
                {
                    return;
                }
                foreach (CreditCardType card in creditCards)
                {
                    CardTypes.Add(card);
                }
            }
            catch (Exception e)
            {
                await App.HandleConnectionException(e);
            } 
            
            finally
            {
                SaveCommand.IsLoading = false;
            }
        }
        /// <summary>
        /// ExpirationYear, ExpirationMonth and CardType must all have values, or .Value throws
        /// InvalidOperationException.
        /// </summary>
        public CreditCard GetCreditCard()
        {
            return new CreditCard
            {
                CardNumber = CardNumber,
                ExpirationYear = ExpirationYear.Value,
                ExpirationMonth = ExpirationMonth.Value,
                CardTypeId = CardType.Value,
                OwnerName = OwnerName,
                CardType = CardTypeName,
                Cvv = Cvv
            };
        }

        /// <summary>
        /// Clears Errors and collects every failure. The number and Cvv patterns are applied only
        /// once a card type is selected; without one, any non-blank value passes those two checks.
        /// </summary>
        public bool ValidateCreditCard()
        {
            Errors.Clear();
            if (String.IsNullOrWhiteSpace(OwnerName))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Nombre Propietario"));
            }

            if (String.IsNullOrWhiteSpace(CardTypeName))
            {
                Errors.Add(String.Format(StartupResources.NoSelectedPropertyErrorMessage, "Tipo de Tarjeta"));

            }

            if (String.IsNullOrWhiteSpace(CardNumber))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Número de Tarjeta"));
            }
            else if (SelectedCardType != null && !IsValidCreditCard(CardNumber, SelectedCardType.RegEx))
            {
                Errors.Add(String.Format(StartupResources.InvalidCreditCardErrorMessage, "Número de Tarjeta"));
            }

            if (String.IsNullOrWhiteSpace(Cvv))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Cvv"));
            }
            else if (SelectedCardType != null && !IsValidCvv(Cvv, SelectedCardType.CvvRegEx))
            {
                Errors.Add(String.Format(StartupResources.InvalidCreditCardErrorMessage, "Cvv"));
            }

            if (SelectedMonth == null || string.IsNullOrWhiteSpace(SelectedMonth.Text))
            {
                Errors.Add(String.Format(StartupResources.NoSelectedPropertyErrorMessage, "Mes"));
            }
            // A zero year counts as unselected. The expiry holds through its whole month: if the
            // current month is 5, month 4 of this year fails, month 5 passes, and any month of a
            // later year passes.
            if (ExpirationYear == null || ExpirationYear == 0)
            {
                Errors.Add(String.Format(StartupResources.NoSelectedPropertyErrorMessage, "Año"));
            }
            else if (ExpirationYear < DateTime.Now.Year)
            {
                Errors.Add("La fecha de vencimiento no puede ser menor a la fecha actual");
            }
            else if (ExpirationMonth != null && ExpirationYear == DateTime.Now.Year && ExpirationMonth < DateTime.Now.Month)
            {
                Errors.Add("La fecha de vencimiento no puede ser menor a la fecha actual");
            }

            return !Errors.Any();
        }

        /// <summary>
        /// Adds to Months without clearing it, so calling this again duplicates the entries. Text
        /// is zero-padded to two digits, "01" to "12", while Value holds the plain number.
        /// </summary>
        public void GetMonths()
        {
            for (int i = 1; i <= 12; i++)
            {
                Months.Add(new SelectItem { Text = i < 10 ? $"0{i}" : $"{i}", Value = i });
            }
        }
        #endregion

    }
}
