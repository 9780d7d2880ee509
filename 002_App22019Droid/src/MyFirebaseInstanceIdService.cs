/*
 * Registers the device with Azure Notification Hubs when the Firebase instance id token is
 * refreshed. The steps match FirebaseService.SendRegistrationToServer: a native registration with
 * the subscription tags, a template registration on the returned handle, then caching the result
 * through App.Instance. Errors are logged and swallowed.
 */
using Android.App;
using Android.Util;
using Firebase.Iid;
using WindowsAzure.Messaging;

namespace App2_2019.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseInstanceIdService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";

        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Log.Debug(TAG, "Refreshed token: " + refreshedToken);

            // Registration errors are caught inside SendRegistrationToServer and never reach this
            // callback.
            SendRegistrationToServer(refreshedToken);
        }

        void SendRegistrationToServer(string token)
        {
            // Register with Notification Hubs
            try
            {
                var hub = new NotificationHub(AppConstants.NotificationHubName,
                                            AppConstants.ListenConnectionString, this.ApplicationContext);

                var hubRegistration = hub.Register(token, AppConstants.SubscriptionTags);

                string pnsHandle = hubRegistration.PNSHandle;

                hub.RegisterTemplate(pnsHandle, "defaultTemplate", AppConstants.FCMTemplateBody, AppConstants.SubscriptionTags);

                //Cache Hub for registration management
                App.Instance.SaveHubRegistrationInfo(new Models.HubRegistrationInfo()
                {
                    Token = token,
                    PNSHandle = hubRegistration.PNSHandle,
                    RegistrationId = hubRegistration.RegistrationId,
                    RegistrationUserId = App.Instance.UserInfo != null ? App.Instance.UserInfo.UserId : "",
                    Tags = AppConstants.SubscriptionTags,
                });

            }
            catch (System.Exception ex)
            {
                // Nothing is retried here; the next token refresh runs registration again.
                Log.Error(AppConstants.DebugTag, "Error registering device: " + ex.Message);
            }
        }

    }
}
