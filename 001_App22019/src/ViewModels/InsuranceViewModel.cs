/*
 * Holds the add-or-edit form for an insurance record: member number, identity number, chosen
 * insurer, and two photos (the identity document and the insurance card). The constructor starts
 * loading the insurer list and wires both photo commands to SetImagePath. SetImagePath fills the
 * stream, file name, path and flag for whichever photo the command parameter names. Each text or
 * image setter re-queries SaveCommand, so the save button follows the form state.
 * ValidateInsurance fills Errors from that state, and GetInsurance packs the fields into an
 * Insurance model.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Windows.Input;
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Interfaces;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class InsuranceViewModel : BaseViewModel, IPhotoPicker, IPhotoTaker
    {
        string membership;

        public string Membership
        {
            get { return membership; }
            // SaveCommand is assigned in the constructor, so it exists before any setter runs;
            // each text and image setter re-evaluates whether saving is allowed after every
            // change.
            set { membership = value; OnPropertyChanged("Membership"); SaveCommand.ChangeCanExecute(); }
        }

        string documentNumber;

        public string DocumentNumber
        {
            get { return documentNumber; }
            set { documentNumber = value; OnPropertyChanged("DocumentNumber"); SaveCommand.ChangeCanExecute(); }
        }


        string documentImage;

        public string DocumentImage
        {
            get { return documentImage; }
            set { documentImage = value; OnPropertyChanged("DocumentImage"); SaveCommand.ChangeCanExecute(); }
        }

        bool hasDocumentImage;

        public bool HasDocumentImage
        {
            get { return hasDocumentImage; }
            set { hasDocumentImage = value; OnPropertyChanged("HasDocumentImage"); }
        }

        bool hasInsuranceCardImage;

        public bool HasInsuranceCardImage
        {
            get { return hasInsuranceCardImage; }
            set { hasInsuranceCardImage = value; OnPropertyChanged("HasInsuranceCardImage"); }
        }


        string insuranceCardImage;

        public string InsuranceCardImage
        {
            get { return insuranceCardImage; }
            set { insuranceCardImage = value; OnPropertyChanged("InsuranceCardImage"); SaveCommand.ChangeCanExecute(); }
        }

        /// <summary>
        /// Text and Detail are read-only views of DocumentNumber and InsurerName, and neither
        /// raises a change notification of its own.
        /// </summary>
        public String Text
        {
            get
            {
                return DocumentNumber;
            }
        }

        public String Detail
        {
            get
            {
                return InsurerName;
            }
        }

        public Stream CarnetPhoto { get; set; }
        public Stream DocumentPhoto { get; set; }
        public bool IsEditing { get; set; }
        public int InsurerId { get; set; }
        public string InsurerName { get; set; }

        public string DocumentPhotoFileName { get; set; }
        public string CarnetPhotoFileName { get; set; }

        public SaveInsuranceCommand SaveCommand { get; set; }

        /// <summary>
        /// Builds a new Command on every read. It clears only the flag and leaves the stream, file
        /// name and path in place, so ValidateInsurance reports the photo as missing until
        /// SetImagePath sets a new one.
        /// </summary>
        public ICommand RemoveDocumentImageCommand
        {
            get
            {
                return new Command(() =>
                {
                    HasDocumentImage = false;
                });
            }
        }

        public ICommand RemoveInsuranceCardImageCommand
        {
            get
            {
                return new Command(() =>
                {
                    HasInsuranceCardImage = false;
                });
            }
        }


        /// <summary>
        /// A non-null insuranceId only switches the page into edit mode; the id value itself is not
        /// stored, so the insurer to preselect comes from InsurerId.
        /// </summary>
        public InsuranceViewModel(int? insuranceId = null)
        {
            IsEditing = insuranceId.HasValue;
            Title = IsEditing ? StartupResources.EditInsurancePageTitle : StartupResources.AddInsurancePageTitle;
            Insurers = new System.Collections.ObjectModel.ObservableCollection<Insurer>();
            SaveCommand = new SaveInsuranceCommand();
            PickPhotoCommand = new PickPhotoCommand();
            PickPhotoCommand.OnPhotoPicked += SetImagePath;
            TakePhotoCommand = new TakePhotoCommand();
            TakePhotoCommand.OnPhotoTaked += SetImagePath;
            // Not awaited: the constructor returns at the first await inside GetInsurers, so an
            // InsurerId assigned after construction can still be seen by the edit-mode lookup.
            GetInsurers();
        }

        public ObservableCollection<Insurer> Insurers { get; }

        Insurer selectedInsurer;

        public Insurer SelectedInsurer
        {
            get
            {
                return selectedInsurer;
            }
            set
            {

                // A null value clears the selection but leaves InsurerId and InsurerName at their
                // previous values.
                selectedInsurer = value;
                if (value != null)
                {
                    InsurerId = value.Insurance_Id;
                    InsurerName = value.Nombre;
                }
                OnPropertyChanged("SelectedInsurer");
                SaveCommand.ChangeCanExecute();
            }
        }

        public PickPhotoCommand PickPhotoCommand { get; set; }
        public TakePhotoCommand TakePhotoCommand { get; set; }

        private async void GetInsurers()
        {
            try
            {
                Insurers.Clear();
                var items = await Services.InsuranceFactory.GetInsurers();
                if (items.Any())
                {
                    items.ForEach(x => Insurers.Add(x));

                    if (IsEditing)
                    {
                        // Matches on InsurerId; if no insurer has that id, FirstOrDefault yields
                        // null and the stored id and name stay as they were.
                        SelectedInsurer = Insurers.FirstOrDefault(x => (x.Insurance_Id == InsurerId));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure goes to the app-wide connection handler, and Insurers keeps whatever
                // was added before the failure.
                await App.HandleConnectionException(ex);
            }
        }

        public Insurance GetInsurance()
        {
            // IdentityImageLink takes the local path of the document photo; for the card, only its
            // stream and file name are copied, not its path.
            return new Insurance
            {
                InsuranceId = InsurerId,
                InsuranceName = InsurerName,
                InsuranceNumber = Membership,
                IdentityImageLink = DocumentImage,
                IdentityNumber = DocumentNumber,
                CarnetPhotoFileName = CarnetPhotoFileName,
                CarnetPhoto = CarnetPhoto,
                DocumentPhoto = DocumentPhoto,
                DocumentPhotoFileName = DocumentPhotoFileName
            };
        }

        public void SetImagePath(object parameter, MediaFile file)
        {
            // The parameter is the string the photo command was bound with; a null parameter, or
            // any value other than the two names below, leaves every field unchanged.
            if(parameter != null)
            {
                var filter = (string)parameter;
                if(filter == "DocumentImage")
                {
                    // Opens a new stream from the media file on each call; the file name is cut
                    // from the full path, so a path ending in /photos/img1.jpg gives img1.jpg.
                    DocumentPhoto = file.GetStream();
                    DocumentPhotoFileName = Path.GetFileName(file.Path);
                    DocumentImage = file.Path;
                    HasDocumentImage = true;
                }
                else if (filter == "InsuranceCardImage")
                {
                    CarnetPhoto = file.GetStream();
                    CarnetPhotoFileName = Path.GetFileName(file.Path);
                    InsuranceCardImage = file.Path;
                    HasInsuranceCardImage = true;
                }
            }
        }

        public bool ValidateInsurance()
        {
            // Each check appends its own message, so every problem is reported at once; the result
            // is true only when none were added.
            Errors.Clear();
            if (string.IsNullOrWhiteSpace(Membership))
            {
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Número de Afiliado"));
            }
            if (string.IsNullOrWhiteSpace(DocumentNumber))
            {
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Cédula"));
            }
            else if (DocumentNumber.Length != 13)
            {
                Errors.Add(string.Format(StartupResources.InvalidCreditCardErrorMessage, "Cédula"));
            }
            // Zero is the default value of InsurerId and means no insurer has been selected.
            if (InsurerId == 0)
            {
                Errors.Add(string.Format(StartupResources.NoSelectedPropertyErrorMessage, "Aseguradora"));
            }
            if (!HasDocumentImage)
            {
                Errors.Add(string.Format(StartupResources.NoSelectedPropertyErrorMessage, "Foto Cédula"));
            }
            if (!HasInsuranceCardImage)
            {
                Errors.Add(string.Format(StartupResources.NoSelectedPropertyErrorMessage, "Foto Carnet"));
            }

            return !Errors.Any();
        }
    }
}
