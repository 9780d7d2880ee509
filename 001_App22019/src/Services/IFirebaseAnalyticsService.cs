// Interface: the device's analytics events (DependencyService).
using System.Collections.Generic;
using App2_2019.Models;

namespace App2_2019.Services
{
    /// <summary>
    /// Each platform implements this; the overloads differ only in how much data travels with an
    /// event: none, one named value, a map of parameters, or a map plus items.
    /// </summary>
    public interface IFirebaseAnalyticsService
    {
        void LogEvent(string eventId);
        void LogEvent(string eventId, string paramName, string value);
        void LogEvent(string eventId, IDictionary<string, string> parameters);
        void LogEvent(string eventId, IDictionary<string, string> parameters, IEnumerable<FirebaseItem> items);
        void SetUserId(string userId);
    }
}
