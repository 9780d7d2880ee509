// Stands in for Azure Notification Hubs (the device SDK WindowsAzure.Messaging and the server SDK
// Microsoft.Azure.NotificationHubs): the hub is not rebuilt; its registrations are kept in memory
// and each change prints one line.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.Azure.NotificationHubs
{
    public class RegistrationDescription
    {
        public string RegistrationId { get; set; }

        public ISet<string> Tags { get; set; }
    }

    public class FcmRegistrationDescription : RegistrationDescription
    {
        public string FcmRegistrationId { get; }

        public FcmRegistrationDescription(string fcmRegistrationId)
        {
            FcmRegistrationId = fcmRegistrationId;
        }
    }

    public class NotificationHubClient
    {
        readonly string hubPath;

        NotificationHubClient(string hubPath)
        {
            this.hubPath = hubPath;
        }

        /// <summary>
        /// The connection string is ignored in this stub, unlike the real client, which reads the
        /// hub's endpoint and access key from it. Every client also shares the one static list in
        /// Hub, whatever its hub path.
        /// </summary>
        public static NotificationHubClient CreateClientFromConnectionString(string connectionString, string notificationHubPath)
        {
            return new NotificationHubClient(notificationHubPath);
        }

        /// <summary>
        /// No request goes to a service in this stub. The same registration object comes back with
        /// its id filled in, and its template is always null.
        /// </summary>
        public Task<T> CreateOrUpdateRegistrationAsync<T>(T registration) where T : RegistrationDescription
        {
            var handle = (registration as FcmRegistrationDescription)?.FcmRegistrationId;
            registration.RegistrationId = Hub.Save(hubPath, registration.RegistrationId, handle, null, registration.Tags);
            return Task.FromResult(registration);
        }
    }

    // The hub's registrations: id, device handle, template name and tags.
    internal static class Hub
    {
        class Entry
        {
            public string Id, Handle, Template;
            public string[] Tags;
        }

        static readonly List<Entry> registrations = new List<Entry>();

        internal static string Save(string hubPath, string id, string handle, string template, IEnumerable<string> tags)
        {
            var entry = registrations.FirstOrDefault(x => id != null ? x.Id == id : x.Handle == handle && x.Template == template);
            if (entry == null)
            {
                entry = new Entry { Id = id ?? System.Guid.NewGuid().ToString("N"), Handle = handle, Template = template };
                registrations.Add(entry);
            }
            entry.Tags = (tags ?? Enumerable.Empty<string>()).ToArray();
            System.Console.Out.WriteLine("Notification hub " + hubPath + ": registration " + entry.Id + (template != null ? " (" + template + ")" : "") + " tags [" + string.Join(", ", entry.Tags) + "]");
            return entry.Id;
        }
    }
}

namespace WindowsAzure.Messaging
{
    public class Registration : Java.Lang.Object
    {
        public string PNSHandle { get; internal set; }

        public string RegistrationId { get; internal set; }
    }

    public class TemplateRegistration : Registration
    {
    }

    public class NotificationHub : Java.Lang.Object
    {
        readonly string hubPath;

        public NotificationHub(string notificationHubPath, string connectionString, Android.Content.Context context)
        {
            hubPath = notificationHubPath;
        }

        public Registration Register(string pnsHandle, params string[] tags)
        {
            return new Registration { PNSHandle = pnsHandle, RegistrationId = Microsoft.Azure.NotificationHubs.Hub.Save(hubPath, null, pnsHandle, null, tags) };
        }

        public TemplateRegistration RegisterTemplate(string pnsHandle, string templateName, string template, params string[] tags)
        {
            return new TemplateRegistration { PNSHandle = pnsHandle, RegistrationId = Microsoft.Azure.NotificationHubs.Hub.Save(hubPath, null, pnsHandle, templateName, tags) };
        }
    }
}
