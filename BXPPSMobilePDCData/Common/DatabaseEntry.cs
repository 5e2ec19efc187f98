// The framework's database configuration entry: one company database as the host's databases file lists it.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BxServiceLib.Configuration
{
    public class DatabaseEntry
    {
        public string Server { get; set; }
        public int Port { get; set; }
        public string SQLVersion { get; set; }
        public string DatabaseName { get; set; }
        public string SAPUsername { get; set; }
        public string SAPPassword { get; set; }
        public string Language { get; set; }
        public string SQLUser { get; set; }
        public string SQLPassword { get; set; }

        /// <summary>
        /// Reads the host's databases text: a JSON array with one object per company database.
        /// </summary>
        public static List<DatabaseEntry> ToList(string serialized)
        {
            // An empty text lists no database.
            return JsonConvert.DeserializeObject<List<DatabaseEntry>>(serialized) ?? new List<DatabaseEntry>();
        }
    }
}
