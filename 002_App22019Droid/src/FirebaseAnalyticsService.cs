/*
 * Sends analytics events and a user id to Firebase Analytics on Android, and is registered as the
 * Xamarin.Forms dependency for the shared service interface. The shorter LogEvent overloads pass
 * null for any missing parameters or items and hand off to the four-argument overload. That
 * overload gets the FirebaseAnalytics instance from the current app context on every call and
 * copies the string pairs into a Bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App2_2019.Services;
using Firebase.Analytics;
using Plugin.CurrentActivity;
using App2_2019.Models;
using Android.OS;

[assembly: Xamarin.Forms.Dependency(typeof(App2_2019.Droid.FirebaseAnalyticsService))]

namespace App2_2019.Droid
{
    public class FirebaseAnalyticsService : IFirebaseAnalyticsService
    {
        public void LogEvent(string eventId)
        {
            this.LogEvent(eventId, (IDictionary<string, string>)null, (IEnumerable<FirebaseItem>)null);
        }
        /// <summary>
        /// The single name/value pair becomes a one-entry dictionary; a null paramName makes Add
        /// throw ArgumentNullException before anything is logged.
        /// </summary>
        public void LogEvent(string eventId, string paramName, string value)
        {
            string str = eventId;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add(paramName, value);
            this.LogEvent(str, (IDictionary<string, string>)dictionary);
        }
        public void LogEvent(string eventId, IDictionary<string, string> parameters)
        {
            this.LogEvent(eventId, parameters, (IEnumerable<FirebaseItem>)null);
        }
        public void LogEvent(string eventId, IDictionary<string, string> parameters, IEnumerable<FirebaseItem> items)
        {
            FirebaseAnalytics instance = FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);
            // With no parameters the event is logged with a null bundle, and any items passed are
            // dropped.
            if (parameters == null)
            {
                instance.LogEvent(eventId, (Bundle)null);
            }
            else
            {
                Bundle parameters1 = new Bundle();
                foreach (KeyValuePair<string, string> parameter in (IEnumerable<KeyValuePair<string, string>>)parameters)
                    ((BaseBundle)parameters1).PutString(parameter.Key, parameter.Value);
                // Items are attached only when parameters is non-null and items has at least one
                // element.
                if (items != null && items.Any<FirebaseItem>())
                {
                    List<Bundle> bundleList = new List<Bundle>();
                    // Each item becomes its own bundle holding only its ItemName under
                    // "item_name".
                    foreach (FirebaseItem firebaseItem in items)
                    {
                        Bundle bundle = new Bundle();
                        ((BaseBundle)bundle).PutString("item_name", firebaseItem.ItemName);
                        bundleList.Add(bundle);
                    }
                    Bundle bundle1 = parameters1;
                    string key = "items";
                    IParcelable[] parcelableArray = bundleList.ToArray();
                    bundle1.PutParcelableArray(key, parcelableArray);
                }
                instance.LogEvent(eventId, parameters1);
            }
        }
        /// <summary>
        /// Like LogEvent, this resolves the instance again from the current app context rather than
        /// caching it.
        /// </summary>
        public void SetUserId(string userId)
        {
            FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext).SetUserId(userId);
        }
    }
}
