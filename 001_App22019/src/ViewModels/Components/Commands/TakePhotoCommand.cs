namespace App2_2019.ViewModels.Components.Commands {
	using Plugin.Media;
	using Plugin.Media.Abstractions;
	using Plugin.Permissions;
	using Plugin.Permissions.Abstractions;
	using System;
	using System.Linq;
	using System.Windows.Input;

	/// <summary>
	/// Takes a photo once camera and storage permission are both granted, and raises OnPhotoTaked
	/// with the command parameter as sender and the file as argument.
	/// </summary>
	public class TakePhotoCommand : ICommand {
		/// <summary>
		/// Raised when the Command's CanExecute value changes.
		/// </summary>
		public event EventHandler CanExecuteChanged;
		public event EventHandler<MediaFile> OnPhotoTaked;

		/// <summary>
		/// Determines whether this instance can execute the specified parameter.
		/// Always returns true.
		/// </summary>
		/// <returns>Always returns true.</returns>
		/// <param name="parameter">Parameter.</param>
		public bool CanExecute(object parameter) {
			return true;
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="parameter">Parameter.</param>
		public async void Execute(object parameter) {
			try {

				var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
				var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

				// si alguno de los dos no tiene habilitado, solicitar al usuario que habilite
				if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted) {
					// Both permissions are requested together; a permission missing from the
					// results keeps its earlier status.
					var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });

					if (results.Keys.Any(x => x == Permission.Camera)) {
						cameraStatus = results[Permission.Camera];
					}

					if (results.Keys.Any(x => x == Permission.Storage)) {
						storageStatus = results[Permission.Storage];
					}
				}

				// Both must be granted; if either is not, the user gets an alert and the camera
				// never opens.
				if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted) {
					// Medium size and quality 92 of 100 shrink the image; the same directory and
					// name are passed on every call.
					var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions {
						PhotoSize = PhotoSize.Medium,
						CompressionQuality = 92,
						Directory = "RenmeNia",
						Name = "TarjetaSeguro.jpg"
					});

					if (file == null) {
						// El usuario ha cancelado la operación
						return;
					}

					this.OnPhotoTaked.Invoke(parameter, file);
				} else {
					await App.Instance.MainPage.DisplayAlert("Permisos Denegados", "Inhabilitado para tomar fotos.", "OK");
				}
			} catch(Exception ex) {
				App.Instance.HandleException(ex);
			}
		}
	}
}
