namespace CaldeRia.Localization {
    
    public partial class DisplayStrings {
        
        public static string Amf {
            get {
                return ResourceManager.GetString("Amf", resourceCulture);
            }
        }
        
        public static string Amount {
            get {
                return ResourceManager.GetString("Amount", resourceCulture);
            }
        }
        
        public static string Asic {
            get {
                return ResourceManager.GetString("Asic", resourceCulture);
            }
        }
        
        public static string Btc {
            get {
                return ResourceManager.GetString("Btc", resourceCulture);
            }
        }
        
        public static string Coin {
            get {
                return ResourceManager.GetString("Coin", resourceCulture);
            }
        }
        
        public static string Colon {
            get {
                return ResourceManager.GetString("Colon", resourceCulture);
            }
        }
        
        public static string Count {
            get {
                return ResourceManager.GetString("Count", resourceCulture);
            }
        }
        
        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        
        public static string Fan {
            get {
                return ResourceManager.GetString("Fan", resourceCulture);
            }
        }
        
        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        
        public static string Host {
            get {
                return ResourceManager.GetString("Host", resourceCulture);
            }
        }
        
        public static string Ip {
            get {
                return ResourceManager.GetString("Ip", resourceCulture);
            }
        }
        
        public static string Kwh {
            get {
                return ResourceManager.GetString("Kwh", resourceCulture);
            }
        }
        
        public static string Mac {
            get {
                return ResourceManager.GetString("Mac", resourceCulture);
            }
        }
        
        public static string Miner {
            get {
                return ResourceManager.GetString("Miner", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string Notes {
            get {
                return ResourceManager.GetString("Notes", resourceCulture);
            }
        }
        
        public static string PerDay {
            get {
                return ResourceManager.GetString("PerDay", resourceCulture);
            }
        }
        
        public static string PerThSecond {
            get {
                return ResourceManager.GetString("PerThSecond", resourceCulture);
            }
        }
        
        public static string Power {
            get {
                return ResourceManager.GetString("Power", resourceCulture);
            }
        }
        
        public static string PowerEfficiency {
            get {
                return ResourceManager.GetString("PowerEfficiency", resourceCulture);
            }
        }
        
        public static string Slash {
            get {
                return ResourceManager.GetString("Slash", resourceCulture);
            }
        }
        
        public static string Uptime {
            get {
                return ResourceManager.GetString("Uptime", resourceCulture);
            }
        }
        
        public static string Usd {
            get {
                return ResourceManager.GetString("Usd", resourceCulture);
            }
        }
        
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        public static string Watt {
            get {
                return ResourceManager.GetString("Watt", resourceCulture);
            }
        }
    }
}
