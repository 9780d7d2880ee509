/*
 * Checks camera and storage permissions, requests both when either is missing, then opens the
 * photo picker and passes the chosen file to OnPhotoPicked subscribers, using the command
 * parameter as sender. CanExecute is always true and CanExecuteChanged is never raised, so the
 * command stays enabled. Missing permissions produce an alert, and exceptions go to
 * App.Instance.HandleException.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Plugin.Media;
using Plugin.Permissions;
using Xamarin.Essentials;
using Plugin.Permissions.Abstractions;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;
using Plugin.Media.Abstractions;

namespace App2_2019.ViewModels
{
    public class PickPhotoCommand : ICommand
    {
        public PickPhotoCommand() { }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler<MediaFile> OnPhotoPicked;
        public async void Execute(object parameter)
        {
            try
            {
                var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

                // Both permissions are requested together even when only one is missing.
                if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
                {
                    var results =
                        await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera, Permission.Storage);
                    // A status is overwritten only when the result dictionary holds that
                    // permission; otherwise the earlier checked status stands.
                    if (results.Keys.Any(x => x == Permission.Camera))
                    {
                        cameraStatus = results[Permission.Camera];
                    }

                    if (results.Keys.Any(x => x == Permission.Storage))
                    {
                        storageStatus = results[Permission.Storage];
                    }
                }

                if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
                {
                    // Asks the picker for a medium-size image at compression quality 92.
                    var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions() { PhotoSize = PhotoSize.Medium, CompressionQuality = 92 });
                    // A null file ends the command without raising OnPhotoPicked.
                    if (file == null)
                        return;
                    OnPhotoPicked(parameter, file);
                }
                else
                {
                    await App.Instance.MainPage.DisplayAlert("Permisos Denegados", "Inhabilitado para tomar fotos.",
                        "OK");
                }
            }
            catch (Exception e)
            {
                // Because Execute is async void, no caller can observe a failure, so every
                // exception is handled here.
                App.Instance.HandleException(e);
            }
        }
    }
}
