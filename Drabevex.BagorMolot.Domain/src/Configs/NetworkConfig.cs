/*
 * Holds the network settings for the application and six student stations in one shared object,
 * loaded from a JSON file in a Configs folder under the working directory. The shared instance is
 * built on first use of the type. It reads the file or, when the file is absent, writes a file of
 * defaults and uses those. GetInstance returns that object, and UpdateInstance swaps in a freshly
 * read one. The JsonProperty names are the keys in the file, so renaming one means existing files
 * no longer supply that value.
 */
using System;

using System.IO;

using Newtonsoft.Json;

namespace Drabevex.BagorMolot.Domain.Configs
{
    public class NetworkConfig
    {
        private const string ConfigFileName = "Configs/NetworkConfig.conf";
        /// <summary>
        /// Filled during type initialization, so an unreadable or malformed file surfaces as a
        /// TypeInitializationException on the first use of the class.
        /// </summary>
        private static NetworkConfig instance = ConfigurationsFromFile;

        // STUDENT
        [JsonProperty("IPServer ")]
        public string IPServer { get; set; } = "192.168.20.103";

        // APP
        [JsonProperty("IP адрес (APP)")]
        public string IP { get; set; } = "192.168.0.10";
        [JsonProperty("Порт (APP)")]
        public Int32 Port { get; set; } = 4000;

        // STUDENT1
        [JsonProperty("IP адрес (stud 1)")]
        public string IP_stud1 { get; set; } = "192.168.0.11";
        [JsonProperty("Порт (stud 1)")]
        public Int32 Port_stud1 { get; set; } = 4001;
        [JsonProperty("Адрес (stud 1)")]
        public string Address_stud1 { get; set; } = "d846b85dfbfa";
        [JsonProperty("АдресT (stud 1)")]
        public string Address_stud1_Temp { get; set; } = "98d341fd6afe";

        // STUDENT 2
        [JsonProperty("IP адрес (stud 2)")]
        public string IP_stud2 { get; set; } = "192.168.0.12";
        [JsonProperty("Порт (stud 2)")]
        public Int32 Port_stud2 { get; set; } = 4001;
        [JsonProperty("Адрес (stud 2)")]
        public string Address_stud2 { get; set; } = "cc2726a257dd";
        [JsonProperty("АдресT (stud 2)")]
        public string Address_stud2_Temp { get; set; } = "ee261fe99b5f";
        // STUDENT 3
        [JsonProperty("IP адрес (stud 3)")]
        public string IP_stud3 { get; set; } = "192.168.0.13";
        [JsonProperty("Порт (stud 3)")]
        public Int32 Port_stud3 { get; set; } = 4001;
        [JsonProperty("Адрес (stud 3)")]
        public string Address_stud3 { get; set; } = "d59188ba381a";
        [JsonProperty("АдресT (stud 3)")]
        public string Address_stud3_Temp { get; set; } = "ee261fe99b5f";
        
        // STUDENT 4
        [JsonProperty("IP адрес (stud 4)")]
        public string IP_stud4 { get; set; } = "192.168.0.14";
        [JsonProperty("Порт (stud 4)")]
        public Int32 Port_stud4 { get; set; } = 4001;
        [JsonProperty("Адрес (stud 4)")]
        public string Address_stud4 { get; set; } = "d59188ba381a";
        [JsonProperty("АдресT (stud 4)")]
        public string Address_stud4_Temp { get; set; } = "ee261fe99b5f";

        // STUDENT 5
        [JsonProperty("IP адрес (stud 5)")]
        public string IP_stud5 { get; set; } = "192.168.0.15";
        [JsonProperty("Порт (stud 5)")]
        public Int32 Port_stud5 { get; set; } = 4001;
        [JsonProperty("Адрес (stud 5)")]
        public string Address_stud5 { get; set; } = "d59188ba381a";
        [JsonProperty("АдресT (stud 5)")]
        public string Address_stud5_Temp { get; set; } = "ee261fe99b5f";

        // STUDENT 6
        [JsonProperty("IP адрес (stud 6)")]
        public string IP_stud6 { get; set; } = "192.168.0.16";
        [JsonProperty("Порт (stud 6)")]
        public Int32 Port_stud6 { get; set; } = 4001;
        [JsonProperty("Адрес (stud 6)")]
        public string Address_stud6 { get; set; } = "d59188ba381a";
        [JsonProperty("АдресT (stud 6)")]
        public string Address_stud6_Temp { get; set; } = "ee261fe99b5f"; 


        public static NetworkConfig GetInstance()
        {
            return instance;
        }
        public static void UpdateInstance()
        {
         // Replaces only the shared reference; objects already returned by GetInstance keep their
         // old values.
         instance = ConfigurationsFromFile; 
        }      

        private static NetworkConfig ConfigurationsFromFile
        {
            get
            {
               // Without the folder there can be no file, so after creating it control falls
               // through to the default-writing path below; an existing folder with no file takes
               // the same path.
               if (!Directory.Exists("Configs")) {
                    Directory.CreateDirectory("Configs");
                }
                else if (File.Exists(ConfigFileName))
                {
                    // Json.NET constructs the object before filling it, so keys absent from the
                    // file keep the initializer defaults; the file is not rewritten here, so newly
                    // added keys never appear in it.
                    return JsonConvert.DeserializeObject<NetworkConfig>(File.ReadAllText(ConfigFileName));
                }
                var config = new NetworkConfig();
                Save(config);
                return config;
            }
        }

        private static void Save(NetworkConfig config)
        {
            // Overwrites the whole file with indented JSON keyed by the JsonProperty names.
            File.WriteAllText(ConfigFileName, JsonConvert.SerializeObject(config, Formatting.Indented));
        }
    }
}
