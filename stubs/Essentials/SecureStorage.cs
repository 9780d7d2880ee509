// Stands in for Xamarin.Essentials.SecureStorage: the values are kept in one JSON file in the user's local app-data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object gate = new object();

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "App2_2019", "securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            lock (gate)
            {
                Read().TryGetValue(key, out string value);
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (gate)
            {
                var values = Read();
                // A null value is stored as null here, while Xamarin.Essentials throws
                // ArgumentNullException for it.
                values[key] = value;
                Write(values);
                return Task.CompletedTask;
            }
        }

        public static bool Remove(string key)
        {
            lock (gate)
            {
                var values = Read();
                if (!values.Remove(key))
                {
                    return false;
                }

                Write(values);
                return true;
            }
        }

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        static void Write(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }
    }
}
