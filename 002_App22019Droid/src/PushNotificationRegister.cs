/*
 * Updates the cached Azure Notification Hubs registration on the backend to match the signed-in
 * user. Both methods do nothing when App.Instance has no cached registration. Otherwise they
 * rebuild an FCM registration from the cached handle and id and send it with
 * CreateOrUpdateRegistrationAsync. The cached info is saved only after that call succeeds.
 * UpdateRegister adds a userId tag to the cached tags, while UnRegisterUser resets the tags to the
 * default subscription set.
 */
using App2_2019.ViewModels.Interfaces;
using Microsoft.Azure.NotificationHubs;
using System.Collections.Generic;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(App2_2019.Droid.PushNotificationRegister))]

namespace App2_2019.Droid
{
    public class PushNotificationRegister : IPushNotificationRegister
    {

        /// <summary>
        /// Actualzar el built en Azure para la persona logeada.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public async Task UpdateRegister(string userId)
        {
            if (App.Instance.HubRegistration != null)
            {

                var localRegistrationInfo = App.Instance.HubRegistration;
                var registration = new FcmRegistrationDescription(localRegistrationInfo.PNSHandle);
                registration.RegistrationId = localRegistrationInfo.RegistrationId;
                // The cached tags are copied into a new set, so adding the user tag leaves
                // localRegistrationInfo.Tags unchanged. After UpdateRegister for user 42 and then
                // user 7, the second call sends only userId:7, because userId:42 was never stored.
                registration.Tags = new HashSet<string>(localRegistrationInfo.Tags);
                var registrationUpdate = registration;
                registrationUpdate.Tags.Add("userId:" + userId);
                // Set before the hub call, while SaveHubRegistrationInfo below runs only after
                // that call succeeds.
                localRegistrationInfo.RegistrationUserId = userId;

                // Uses AppConstants.HubAccessSignature, not the listen connection string the
                // Firebase services register with.
                var hub = NotificationHubClient
                          .CreateClientFromConnectionString(AppConstants.HubAccessSignature, AppConstants.NotificationHubName);

                try
                {
                    await hub.CreateOrUpdateRegistrationAsync(registrationUpdate);
                    App.Instance.SaveHubRegistrationInfo(localRegistrationInfo);
                }
                catch (System.Exception)
                {
                    // The exception is rethrown unchanged, so callers see hub failures and the
                    // cache is not saved.
                    throw;
                }
            }
        }
        /// <summary>
        /// Desregistra el dispositivo para la persona que está el la app
        /// </summary>
        /// <returns></returns>
        public async Task UnRegisterUser()
        {
            if (App.Instance.HubRegistration != null)
            {
                //Create Registration

                var localRegistrationInfo = App.Instance.HubRegistration;
                var registration = new FcmRegistrationDescription(localRegistrationInfo.PNSHandle);
                registration.RegistrationId = localRegistrationInfo.RegistrationId;
                // Replacing all tags with the defaults removes any userId tag from the hub
                // registration.
                registration.Tags = new HashSet<string>(AppConstants.SubscriptionTags);
                localRegistrationInfo.RegistrationUserId = "";

                var hub = NotificationHubClient
                          .CreateClientFromConnectionString(AppConstants.HubAccessSignature, AppConstants.NotificationHubName);

                try
                {
                    await hub.CreateOrUpdateRegistrationAsync(registration);
                    App.Instance.SaveHubRegistrationInfo(localRegistrationInfo);
                }
                catch (System.Exception)
                {
                    throw;
                }

            }
        }
    }
}
