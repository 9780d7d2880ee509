// Base of the page view models: title, validation errors and the shared format checks.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using App2_2019.Resources;

namespace App2_2019.ViewModels
{
    public class BaseViewModel : NotifyPropertyChanged
    {
        #region properties
        private string title;
        #endregion

        #region encapsulation
        public string Title
        {
            get => title;
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public List<string> Errors { get; } = new List<string>();
        #endregion

        public async void DisplayValidationMessage()
        {
            await App.DisplayAlert(StartupResources.WarningMessageTitle, string.Join(Environment.NewLine, Errors), "OK");
        }

        #region validations
        public bool IsValidEmail(string email)
        {
            return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        public bool IsValidPhone(string phone)
        {
            // Accepts the masked form "(809) 555-0100" as well as the plain ten digits.
            return Regex.IsMatch(phone, @"^\(?\d{3}\)?[\s-]?\d{3}-?\d{4}$");
        }

        public bool IsValidCreditCard(string cardNumber, string regEx)
        {
            // The entry mask groups the digits with spaces; the card number is sent without them.
            return Regex.IsMatch(cardNumber.Replace(" ", string.Empty), regEx);
        }

        public bool IsValidCvv(string cvv, string regEx)
        {
            return Regex.IsMatch(cvv, regEx);
        }
        #endregion

        protected string GetImageLink(string imageUrl)
        {
            // An empty image path falls back to the default picture on the same host.
            var imageLink = "Images/Products/DefaultNoImage.png";
            if (!string.IsNullOrWhiteSpace(imageUrl))
                imageLink = imageUrl;
            return $"https://shop.example/{imageLink}";
        }
    }
}
