namespace CaldeRia.Localization
{
    /// <summary>
    /// Currency names and the symbols shown with amounts (the *_Description texts; one symbol may
    /// serve several currencies).
    /// </summary>
    public static class Strings
    {
        public static string AUD => "Australian Dollar";

        public static string AUD_Description => "$";

        public static string BRL => "Brazilian Real";

        public static string BRL_Description => "R$";

        public static string BTC => "Bitcoin";

        public static string BTC_Description => " BTC";

        public static string CAD => "Canadian Dollar";

        public static string CHF => "Swiss Franc";

        public static string CHF_Description => " CHF";

        public static string CNY => "Chinese Yuan";

        public static string CNY_Description => "¥";

        public static string CZK => "Czech Koruna";

        public static string CZK_Description => " Kč";

        public static string DKK => "Danish Krone";

        public static string EUR => "Euro";

        public static string EUR_Description => "€";

        public static string GBP => "British Pound";

        public static string GBP_Description => "£";

        public static string HKD => "Hong Kong Dollar";

        public static string HKD_Description => "HK$";

        public static string IDR => "Indonesian Rupiah";

        public static string IDR_Description => "Rp";

        public static string INR => "Indian Rupee";

        public static string INR_Description => "₹";

        public static string JPY => "Japanese Yen";

        public static string KRW => "South Korean Won";

        public static string KRW_Description => "₩";

        public static string MXN => "Mexican Peso";

        public static string MYR => "Malaysian Ringgit";

        public static string MYR_Description => "RM";

        public static string NZD => "New Zealand Dollar";

        public static string NZD_Description => "NZ$";

        public static string NOK => "Norwegian Krone";

        public static string NOK_Description => " kr";

        public static string PLN => "Polish Zloty";

        public static string PLN_Description => " zł";

        public static string PHP => "Philippine Peso";

        public static string PHP_Description => "₱";

        public static string RUB => "Russian Ruble";

        public static string RUB_Description => "₽";

        public static string SEK => "Swedish Krona";

        public static string SGD => "Singapore Dollar";

        public static string SGD_Description => "S$";

        public static string THB => "Thai Baht";

        public static string THB_Description => "฿";

        public static string TRY => "Turkish Lira";

        public static string TRY_Description => "₺";

        public static string USD => "US Dollar";

        public static string VND => "Vietnamese Dong";

        public static string VND_Description => " ₫";

        public static string ZAR => "South African Rand";

        public static string ZAR_Description => "R";
    }
}
