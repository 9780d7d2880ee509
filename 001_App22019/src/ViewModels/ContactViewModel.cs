/*
 * Backs a contact form: the page binds name, email, phone, message and subject selection to these
 * properties, fills the subject list through GetSubjectTypes, and runs SendCommand to submit.
 * Execute first validates every field into the inherited Errors list. Only if that passes does it
 * build a ContactHelp request, with the phone stripped to digits, and send it through
 * CompanyFactory.ContactHelp. A response code of 0 shows the server message and leaves the page,
 * any other code shows the message as an error, and exceptions go to the app's handler.
 * SelectedSubjectType keeps the numeric SubjectType in step, and that number is what the request
 * carries.
 */
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class ContactViewModel : BaseViewModel
    {
        /// <summary>
        /// Numeric subject id placed in the request; it can be set directly or copied from
        /// SelectedSubjectType.
        /// </summary>
        private int subjectType;
        private SubjectType selectedSubjectType;
        private string name;
        private string email;
        private string phoneNumber;
        private string bodyMessage;

        public ContactViewModel()
        {
            Title = StartupResources.ContactPageTitle;
            SendCommand = new Command(Execute, CanExecute);
            SubjectTypes = new ObservableCollection<SubjectType>();
        }

        public int SubjectType
        {
            get { return subjectType; }
            set
            {
                subjectType = value;
                OnPropertyChanged(nameof(SubjectType));
            }
        }
        public SubjectType SelectedSubjectType
        {
            get { return selectedSubjectType; }
            set
            {
                selectedSubjectType = value;

                // A null selection clears the chosen object but leaves the previous id in
                // SubjectType.
                if (value != null)
                {
                    SubjectType = value.Id;
                }

                OnPropertyChanged(nameof(SelectedSubjectType));
            }
        }
        public ObservableCollection<SubjectType> SubjectTypes { get; set; }
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged(nameof(Name));
                ((Command)SendCommand).ChangeCanExecute();
            }
        }
        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
                ((Command)SendCommand).ChangeCanExecute();
            }
        }
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
                ((Command)SendCommand).ChangeCanExecute();
            }
        }
        public string BodyMessage
        {
            get { return bodyMessage; }
            set
            {
                bodyMessage = value;
                OnPropertyChanged(nameof(BodyMessage));
                ((Command)SendCommand).ChangeCanExecute();
            }
        }
        public ICommand SendCommand { get; set; }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Always true, so the command stays enabled and all field checks happen inside Execute
        /// instead.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Being async void, callers cannot await it; failures from the service call or the alerts
        /// are caught below rather than escaping.
        /// </summary>
        public async void Execute(object parameter)
        {
            if (ValidateContactInfo())
            {
                try
                {
                    ApiResponseMessage contactResponse = await CompanyFactory.ContactHelp(GetContactHelp());

                    // Code 0 is treated as success; any other value is shown as an error with the
                    // server's message.
                    if (contactResponse.Code == 0)
                    {
                        await App.Current.MainPage.DisplayAlert("Listo!", contactResponse.Message, "Ok");
                        // Runs only after the alert is dismissed, then pops the current page.
                        await App.Navigation.PopAsync();

                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("Error", contactResponse.Message, "Ok");
                    }
                }
                catch (Exception ex)
                {
                    App.Instance.HandleException(ex);
                }
            }
            else
            {
                // Reached when validation fails, with Errors already filled by
                // ValidateContactInfo.
                DisplayValidationMessage();
            }
        }

        private ContactHelp GetContactHelp()
        {
            // Removes every run of non-digit characters, e.g. "(809) 555-1234" becomes
            // "8095551234". PhoneNumber is non-blank here because Execute calls this only after
            // validation passes.
            System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[^\\d]+");
            string Phone = rgx.Replace(PhoneNumber, "");

            return new ContactHelp
            {
                Comment = BodyMessage,
                Email = Email,
                Name = Name,
                Phone = Phone,
                SubjectType = SubjectType
            };
        }
        public async void GetSubjectTypes()
        {
            try
            {
                // Results are appended to the existing collection, which is not cleared first; a
                // null or empty list leaves it unchanged.
                List<SubjectType> types = await CompanyFactory.GetSubjectTypes("");

                if (types != null && types.Any())
                {
                    foreach (SubjectType type in types)
                    {
                        SubjectTypes.Add(type);
                    }

                }
            }
            catch (Exception ex)
            {
                // Load failures go to the connection handler, unlike send failures in Execute,
                // which use HandleException.
                await App.HandleConnectionException(ex);
            }
        }

        private bool ValidateContactInfo()
        {
            // Cleared first so messages from an earlier attempt do not remain; every field is then
            // checked, so all problems are reported together rather than stopping at the first.
            Errors.Clear();
            if (string.IsNullOrWhiteSpace(Name))
            {
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Nombre"));
            }

            // An Id of 0 counts as no subject chosen, the same as a null selection.
            if (SelectedSubjectType == null || SelectedSubjectType.Id == 0)
            {
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Tipo Contacto"));
            }

            // Blank and format errors are exclusive: the format check runs only on a non-blank
            // value, so a field yields at most one message.
            if (string.IsNullOrWhiteSpace(Email))
            {
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Email"));
            }
            else if (!IsValidEmail(Email))
            {
                Errors.Add(string.Format(StartupResources.InvalidEmailErrorMessage, "Email"));
            }

            if (string.IsNullOrWhiteSpace(PhoneNumber))
            {
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Teléfono"));
            }
            else if (!IsValidPhone(PhoneNumber))
            {
                Errors.Add(string.Format(StartupResources.InvalidPhoneErrorMessage, "Teléfono"));
            }

            if (string.IsNullOrWhiteSpace(BodyMessage))
            {
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Mensaje"));
            }

            // True only when no check added a message.
            return !Errors.Any();
            }
        }
}
