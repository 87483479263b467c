/*
 * Holds the display values for one miner as a plain mutable bag: text already formatted for the
 * view, the coin and revenue objects behind it, run flags, two sets of temperature readings and a
 * list of custom values. Every property reads and writes its backing field directly, with no
 * validation, defaulting or change notification, so a consumer sees updates only when it reads the
 * properties again. Until a caller assigns them, reference members stay null, ints stay 0 and
 * flags stay false.
 */
using System.Collections.Generic;
using CaldeRia.App.Shared.Mining.Calculators;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Cloud.WebModels;

namespace CaldeRia.App.Shared.MiningUi.Presentation
{
    public class MinerPresentationData
    {
        /// <summary>
        /// Preformatted strings sit beside the objects they describe, such as SpeedDisplay next to
        /// Speed and CoinDisplay next to Coin. Nothing here keeps each pair in step, so whoever
        /// sets one must also set the other.
        /// </summary>
        private string progressDisplay;
        private string speedDisplay;
        private CoinBase coin;
        private string coinDisplay;
        private RevenueProfitPair revenueProfitPair;
        private SpeedInfoModel speed;
        private bool isRunning;
        private bool isHashing;
        private bool isEnabled;
        private string tagText;
        private string controlState;
        private string description;
        private string additional;
        /// <summary>
        /// Two parallel temperature triples, Std and Chip, are stored side by side, each with a
        /// maximum, an average and a lowest reading. IsChipTemp is a separate flag, and no code
        /// here uses it to choose between the triples.
        /// </summary>
        private int stdMaxTemperature;
        private int stdAvgTemperature;
        private int stdLowestTemperature;
        private int chipMaxTemperature;
        private int chipAvgTemperature;
        private int chipLowestTemperature;
        private bool isChipTemp;
        /// <summary>
        /// Entries are nullable, so a slot can hold no value while keeping its position in the
        /// list. The property hands out the stored list itself rather than a copy, so changes made
        /// through it are seen by every holder.
        /// </summary>
        private List<int?> customExpressions;

        public string ProgressDisplay
        {
            get { return this.progressDisplay; }
            set { this.progressDisplay = value; }
        }

        public string SpeedDisplay
        {
            get { return this.speedDisplay; }
            set { this.speedDisplay = value; }
        }

        public CoinBase Coin
        {
            get { return this.coin; }
            set { this.coin = value; }
        }

        public string CoinDisplay
        {
            get { return this.coinDisplay; }
            set { this.coinDisplay = value; }
        }

        public RevenueProfitPair RevenueProfitPair
        {
            get { return this.revenueProfitPair; }
            set { this.revenueProfitPair = value; }
        }

        public SpeedInfoModel Speed
        {
            get { return this.speed; }
            set { this.speed = value; }
        }

        public bool IsRunning
        {
            get { return this.isRunning; }
            set { this.isRunning = value; }
        }

        public bool IsHashing
        {
            get { return this.isHashing; }
            set { this.isHashing = value; }
        }

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }

        public string TagText
        {
            get { return this.tagText; }
            set { this.tagText = value; }
        }

        public string ControlState
        {
            get { return this.controlState; }
            set { this.controlState = value; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public string Additional
        {
            get { return this.additional; }
            set { this.additional = value; }
        }

        public int StdMaxTemperature
        {
            get { return this.stdMaxTemperature; }
            set { this.stdMaxTemperature = value; }
        }

        public int StdAvgTemperature
        {
            get { return this.stdAvgTemperature; }
            set { this.stdAvgTemperature = value; }
        }

        public int StdLowestTemperature
        {
            get { return this.stdLowestTemperature; }
            set { this.stdLowestTemperature = value; }
        }

        public int ChipMaxTemperature
        {
            get { return this.chipMaxTemperature; }
            set { this.chipMaxTemperature = value; }
        }

        public int ChipAvgTemperature
        {
            get { return this.chipAvgTemperature; }
            set { this.chipAvgTemperature = value; }
        }

        public int ChipLowestTemperature
        {
            get { return this.chipLowestTemperature; }
            set { this.chipLowestTemperature = value; }
        }

        public bool IsChipTemp
        {
            get { return this.isChipTemp; }
            set { this.isChipTemp = value; }
        }

        public List<int?> CustomExpressions
        {
            get { return this.customExpressions; }
            set { this.customExpressions = value; }
        }
     }
}
