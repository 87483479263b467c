using CaldeRia.Infrastructure.Components.Currency;

namespace CaldeRia.App.Shared.Pools.PoolRepo.CustomLink
{
    /// <summary>
    /// Holds the fields of a custom pool setup link. Values are stored as given, with no trimming
    /// or checks; only IsValid applies a rule.
    /// </summary>
    public class CustomLinkParams
    {
        /// <summary>
        /// Parameter names as they appear in the link. Changing one breaks links that already use
        /// the old name.
        /// </summary>
        public const string ParamUrl = "url";
        public const string ParamDesc = "desc";
        public const string ParamCoin = "coin";
        public const string ParamAlgo = "algo";
        public const string ParamPersonalization = "pers";
        public const string ParamClaymoreEsm = "esm";
        public const string ParamUserInfo = "info";
        public const string ParamRequireWorker = "requireworker";
        public const string ParamDefaultWorker = "defaultworker";
        public const string ParamRequireWallet = "requirewallet";
        public const string ParamDefaultWallet = "defaultwallet";
        public const string ParamWorkerExpr = "workerexpr";
        public const string ParamWalletExpr = "walletexpr";
        public const string ParamPasswordExpr = "passwordexpr";
        public const string ParamSoftware = "software";
        public const string ParamSoftwareCmdLine = "softwarecmdline";

        private string _url;
        private string _coinShortName;
        private string _coinAlgorithm;
        private CoinBase _coin;
        private string _coinDisplayName;
        private string _personalizationString;
        private string _claymoreEsm;
        private bool _requireWorker;
        private string _defaultWorker;
        private bool _requireWallet;
        private string _defaultWallet;
        private string _workerExpr;
        private string _walletExpr;
        private string _passwordExpr;
        private string _software;
        private string _softwareCmdLine;
        private string _userInfo;

        #region properties
        public string Url
        {
            get => _url;
            set => _url = value;
        }
        public string CoinShortName
        {
            get => _coinShortName;
            set => _coinShortName = value;
        }
        public string CoinAlgorithm
        {
            get => _coinAlgorithm;
            set => _coinAlgorithm = value;
        }
        public CoinBase Coin
        {
            get => _coin;
            set => _coin = value;
        }
        public string CoinDisplayName
        {
            get => _coinDisplayName;
            set => _coinDisplayName = value;
        }
        public string PersonalizationString
        {
            get => _personalizationString;
            set => _personalizationString = value;
        }
        public string ClaymoreEsm
        {
            get => _claymoreEsm;
            set => _claymoreEsm = value;
        }
        public bool RequireWorker
        {
            get => _requireWorker;
            set => _requireWorker = value;
        }
        public string DefaultWorker
        {
            get => _defaultWorker;
            set => _defaultWorker = value;
        }
        public bool RequireWallet
        {
            get => _requireWallet;
            set => _requireWallet = value;
        }
        public string DefaultWallet
        {
            get => _defaultWallet;
            set => _defaultWallet = value;
        }
        public string WorkerExpr
        {
            get => _workerExpr;
            set => _workerExpr = value;
        }
        public string WalletExpr
        {
            get => _walletExpr;
            set => _walletExpr = value;
        }
        public string PasswordExpr
        {
            get => _passwordExpr;
            set => _passwordExpr = value;
        }
        public string Software
        {
            get => _software;
            set => _software = value;
        }
        public string SoftwareCmdLine
        {
            get => _softwareCmdLine;
            set => _softwareCmdLine = value;
        }
        public string UserInfo
        {
            get => _userInfo;
            set => _userInfo = value;
        }
        #endregion properties

        /// <summary>
        /// True only when Software is neither null nor empty; whitespace still counts as set.
        /// </summary>
        public bool HasSoftware()
        {
            return !string.IsNullOrEmpty(this.Software);
        }

        /// <summary>
        /// A link is usable only with a coin short name, an algorithm and a URL. Coin, workers,
        /// wallets and expressions are optional and are not checked here.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrEmpty(this.CoinShortName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(this.CoinAlgorithm))
            {
                return false;
            }
            if (string.IsNullOrEmpty(this.Url))
            {
                return false;
            }

            return true;
        }
    }
}
