/*
 * Lets the user attach one image, either a new photo or a gallery pick. OpenOptions shows an
 * action sheet, and ExecuteCommand maps the chosen label to TakePhotoCommand or PickPhotoCommand.
 * Both commands report back through events wired to SetImagePath, which stores the stream, file
 * name and path. ImageUrl drives HasImage, so RemoveImage clearing it switches HasImage off for
 * bindings.
 */
using System;
using System.IO;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Interfaces;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class ImagePickerComponent : PagePropertyBaseComponent, IPhotoTaker, IPhotoPicker
    {

        private string imageUrl;

        public ImagePickerComponent()
        {
            OpenOptionsCommand = new Command(OpenOptions);
            RemoveImageCommand = new Command(RemoveImage);

            TakePhotoCommand = new TakePhotoCommand();
            PickPhotoCommand = new PickPhotoCommand();

            // Both events go to SetImagePath, so a taken photo and a picked one are stored the
            // same way.
            PickPhotoCommand.OnPhotoPicked += SetImagePath;
            TakePhotoCommand.OnPhotoTaked += SetImagePath;

            isExecuting = false;
        }

        #region Properties

        public Command OpenOptionsCommand { get; set; }
        public Command RemoveImageCommand { get; set; }
        public TakePhotoCommand TakePhotoCommand { get; set; }
        public PickPhotoCommand PickPhotoCommand { get; set; }
        public Stream PrescriptionPhoto { get; set; }

        public bool HasImage => !string.IsNullOrWhiteSpace(ImageUrl);

        public string FileName { get; set; }

        public string ImageUrl
        {
            get => imageUrl;
            set
            {
                imageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
                // HasImage is computed from ImageUrl, so its change is raised here too; an empty
                // or whitespace ImageUrl makes it false.
                OnPropertyChanged(nameof(HasImage));
            }
        }

        #endregion

        public void SetImagePath(object parameter, MediaFile file)
        {
            PrescriptionPhoto = file.GetStream();
            // Keeps only the name part, e.g. "/photos/a.jpg" becomes "a.jpg".
            FileName = Path.GetFileName(file.Path);
            // Set last so that when HasImage turns true, PrescriptionPhoto and FileName already
            // hold the new file.
            ImageUrl = file.Path;
        }

        /// <summary>
        /// Guards OpenOptions so that repeated taps while the sheet is open are ignored; it is
        /// reset once the sheet returns.
        /// </summary>
        bool isExecuting;

        public async void OpenOptions()
        {
            if (isExecuting)
            {
                return;
            }

            isExecuting = true;

            var options = new string[]
            {
                "Tomar una foto",
                "Galería de Imágenes"
            };

            var action = await App.Instance.MainPage.DisplayActionSheet("Seleccionar imagen...", "Cancelar", null, options);
            // A null result and the cancel label are both treated as no choice.
            if (action != null && !action.ToLower().Contains("cancelar"))
            {
                ExecuteCommand(action);
            }

            isExecuting = false;
        }

        public void ExecuteCommand(string option)
        {
            // Matched against the lowercased sheet labels, so these cases must stay equal to the
            // strings built in OpenOptions; any other text does nothing.
            switch (option.ToLower())
            {
                case "tomar una foto":
                    TakePhotoCommand.Execute("DocumentImage");
                    break;

                case "galería de imágenes":
                    PickPhotoCommand.Execute("DocumentImage");
                    break;
            }
        }

        public void RemoveImage()
        {
            ImageUrl = string.Empty;
        }
    }
}
