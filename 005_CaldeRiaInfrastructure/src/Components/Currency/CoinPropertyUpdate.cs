using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.Infrastructure.Components.Currency
{
    /// <summary>
    /// Carries fresh difficulty, reward and BTC value for one coin, keyed by its short name; every
    /// value is fixed at construction.
    /// </summary>
    public class CoinPropertyUpdate
    {
        /// <summary>
        /// No argument is checked, so a null short name or a zero value is stored as given.
        /// </summary>
        public CoinPropertyUpdate(string coinShortName, double difficulty,
                                  double reward, double valueBtc)
        {
            CoinShortName = coinShortName;
            Difficulty = difficulty;
            Reward = reward;
            ValueBtc = valueBtc;
        }

        /// <summary>
        /// Gets the coin short name.
        /// </summary>
        /// <value>The short name of the coin.</value>
        public string CoinShortName { get; private set; }

        /// <summary>
        /// Gets the difficulty.
        /// </summary>
        /// <value>The difficulty.</value>
        public double Difficulty { get; private set; }

        /// <summary>
        /// Gets the reward.
        /// </summary>
        /// <value>The reward.</value>
        public double Reward { get; private set; }

        /// <summary>
        /// Gets the BTC value.
        /// </summary>
        /// <value>The BTC value.</value>
        public double ValueBtc { get; private set; }
    }
}
