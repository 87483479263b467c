/*
 * Triggers either all input miners or none, based on one statistic of the coin named by ShortName
 * in the coin store. Check reads the difficulty, exchange rate or network hashrate from the coin's
 * stats and compares it with Value using OperationType, which defaults to LessThanOrEquals.
 * Missing stats, or a reading that is not positive, give an empty list.
 */
using System;
using System.Text;
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class CoinTrigger : RuleTriggerBase
    {
        public CoinTrigger()
        {
            OperationType = CompareOperationType.LessThanOrEquals;
        }

        #region get/set

        public  string ShortName { get; set; }

        public double Value { get; set; }

        public CoinPropertyType CoinPropertyType { get; set; }

        public CompareOperationType OperationType { get; set; }

        #endregion

        #region RuleTriggerBase Members

        /// <summary>
        /// Only GreaterThanOrEquals is described as increased; every other operation is described
        /// as decreased.
        /// </summary>
        public override string GetDescription()
        {
            string retVal =
                CoinProperties.Instance.GetNameByType(CoinPropertyType) + " " +
                (OperationType == CompareOperationType.GreaterThanOrEquals
                    ? Loc.GetString("IsIncreased")
                    : Loc.GetString("IsDecreased")) + " " +
                Value + " " + ShortName + " ";

            return retVal;
        }


        public override object Clone()
        {
            return new CoinTrigger
            {
                ShortName = ShortName,
                Value = Value,
                CoinPropertyType = CoinPropertyType,
                OperationType = OperationType
            };
        }

        /// <summary>
        /// On a match the input list is returned unchanged, so no messages are added to the miners.
        /// </summary>
        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            bool retVal = false;

            var store = ObjectContainer.Get<ICoinStore>();
            var coin = store.GetAnyCoinByName(ShortName);
            CoinStats coinStats = store.GetCoinStats(coin);
            if (coinStats != null)
            {
                double value = 0;
                if (CoinPropertyType == CoinPropertyType.Difficulty)
                {
                    value = coinStats.Difficulty;
                }
                else if (CoinPropertyType == CoinPropertyType.ExchangeRate)
                {
                    value = coinStats.GetPriceForCalc();
                }
                else if (CoinPropertyType == CoinPropertyType.NetworkHashrate)
                {
                    value = coinStats.NetworkHashRate;
                }

                // Zero and negative readings never trigger. This includes a CoinPropertyType not
                // handled above, which leaves value at 0.
                if (value > 0)
                {
                    // For example, a difficulty of 900 against a Value of 1000 with
                    // LessThanOrEquals triggers.
                    if (CompareOperationProperties.CompareOperation(OperationType, value, Value))
                    {
                        retVal = true;
                    }
                }
            }

            return retVal ? inputList : new TriggeredMinerList();
        }

        #endregion
    }
}
