// Stands in for Firebase Remote Config (Firebase.RemoteConfig). A plain stand-in: there is no
// server, so a fetch finds nothing and every value is the default set by SetDefaults, converted to
// text as the SDK does (ToString of the object: enum names, numbers as digits).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public string StringValue
        {
            get { return this.text ?? string.Empty; }
        }

        public long LongValue
        {
            get
            {
                long value;
                return long.TryParse(this.StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }

        public double DoubleValue
        {
            get
            {
                double value;
                return double.TryParse(this.StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

        public static void SetDefaults(IDictionary<string, object> values)
        {
            lock (defaults)
            {
                defaults.Clear();
                foreach (KeyValuePair<string, object> pair in values)
                {
                    defaults[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                }
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (defaults)
            {
                string text;
                return new ConfigValue(defaults.TryGetValue(key, out text) ? text : null);
            }
        }

        /// <summary>
        /// No server is reached: the fetch is over at once and brings nothing.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Nothing was fetched, so the defaults stay in force.
        /// </summary>
        public static bool ActivateFetched()
        {
            return false;
        }
    }
}
