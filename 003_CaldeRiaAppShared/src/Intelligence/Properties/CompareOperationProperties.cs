/*
 * Defines the comparison operators users can pick and evaluates them. CompareOperationProperties
 * lists six numeric operators, and its CompareOperation applies one of them to two doubles.
 * CompareOperationPropertiesExtended copies that list from CompareOperationProperties.Instance and
 * appends four string operators; its CompareOperationContains evaluates operators on strings. In
 * both evaluators, an operator that is not handled yields false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaldeRia.App.Shared.Intelligence.Filter;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public class CompareOperationProperties : PropertiesBase<CompareOperationProperty, CompareOperationType, CompareOperationProperties>
    {
        #region Constructors
        
        public CompareOperationProperties()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The six numeric operators, each with a localized name; GreaterThanOrEquals is listed
        /// before GreaterThan.
        /// </summary>
        protected override List<CompareOperationProperty> GetList()
        {
            return new List<CompareOperationProperty>
            {
                new CompareOperationProperty(CompareOperationType.Equals,
                    Loc.GetString(LocKey.CompareOperationTypeEquals)),
                new CompareOperationProperty((CompareOperationType.NotEquals),
                    Loc.GetString(LocKey.CompareOperationTypeNotEquals)),
                new CompareOperationProperty((CompareOperationType.GreaterThanOrEquals),
                    Loc.GetString(LocKey.CompareOperationTypeGreaterThanOrEquals)),
                new CompareOperationProperty((CompareOperationType.GreaterThan),
                    Loc.GetString(LocKey.CompareOperationTypeGreaterThan)),
                new CompareOperationProperty((CompareOperationType.LessThanOrEquals),
                    Loc.GetString(LocKey.CompareOperationTypeLessThanOrEquals)),
                new CompareOperationProperty((CompareOperationType.LessThan),
                    Loc.GetString(LocKey.CompareOperationTypeLessThan))
            };
        }

        /// <summary>
        /// Compares the doubles exactly with C# operators. A NaN on either side makes every
        /// operator false except NotEquals. The string operators, such as Contains, fall through to
        /// false.
        /// </summary>
        public static bool CompareOperation(CompareOperationType operationType, double liveValue, double compareValue)
        {
            if (operationType == CompareOperationType.Equals)
            {
                return liveValue == compareValue;
            }
            else if (operationType == CompareOperationType.NotEquals)
            {
                return liveValue != compareValue;
            }
            else if (operationType == CompareOperationType.GreaterThanOrEquals)
            {
                return liveValue >= compareValue;
            }
            else if (operationType == CompareOperationType.LessThanOrEquals)
            {
                return liveValue <= compareValue;
            }
            else if (operationType == CompareOperationType.GreaterThan)
            {
                return liveValue > compareValue;
            }
            else if (operationType == CompareOperationType.LessThan)
            {
                return liveValue < compareValue;
            }

            return false;
        }

        #endregion Methods
    }

    /// <summary>
    /// Extends the numeric operator list with string-only operators for properties whose values are
    /// text.
    /// </summary>
    public class CompareOperationPropertiesExtended : PropertiesBase<CompareOperationProperty, CompareOperationType, CompareOperationPropertiesExtended>
    {
        #region Constructors

        public CompareOperationPropertiesExtended()
        {
        }

        #endregion Constructors

        #region Methods

        protected override List<CompareOperationProperty> GetList()
        {
            // Copies the base list into a new List, so appending here does not change
            // CompareOperationProperties.Instance.List.
            List<CompareOperationProperty> list = new List<CompareOperationProperty>(CompareOperationProperties.Instance.List);
            list.AddRange(new List<CompareOperationProperty>
            {
                new CompareOperationProperty(CompareOperationType.Contains,
                    Loc.GetString(LocKey.CompareOperationTypeContains)),
                new CompareOperationProperty(CompareOperationType.NotContains,
                    Loc.GetString(LocKey.CompareOperationTypeNotContains)),
                new CompareOperationProperty(CompareOperationType.StartsWith,
                    Loc.GetString(LocKey.CompareOperationTypeStartsWith)),
                new CompareOperationProperty(CompareOperationType.EndsWith,
                    Loc.GetString(LocKey.CompareOperationTypeEndsWith)),
            });
            return list;
        }

        /// <summary>
        /// Equals and NotEquals use the case-sensitive string operators and tolerate null, so null
        /// equals null. StartsWith, EndsWith, Contains and NotContains ignore case ordinally, and
        /// return false when either side is null, including NotContains. For example, "Antminer
        /// S19" Contains "s19" is true. Numeric operators such as GreaterThan return false.
        /// </summary>
        public static bool CompareOperationContains(CompareOperationType operationType, string liveStr, string compareStr)
        {
            if (operationType == CompareOperationType.Equals)
            {
                return liveStr == compareStr;
            }
            else if (operationType == CompareOperationType.NotEquals)
            {
                return liveStr != compareStr;
            }
            else if (operationType == CompareOperationType.StartsWith)
            {
                if (liveStr != null && compareStr != null)
                {
                    return liveStr.StartsWith(compareStr, StringComparison.OrdinalIgnoreCase);
                }
            }
            else if (operationType == CompareOperationType.EndsWith)
            {
                if (liveStr != null && compareStr != null)
                {
                    return liveStr.EndsWith(compareStr, StringComparison.OrdinalIgnoreCase);
                }
            }
            else if (operationType == CompareOperationType.Contains || operationType == CompareOperationType.NotContains)
            {
                if (liveStr != null && compareStr != null)
                {
                    // An empty compareStr is found at index 0, so Contains returns true and
                    // NotContains returns false.
                    bool contains = liveStr.IndexOf(compareStr, StringComparison.OrdinalIgnoreCase) >= 0;
                    if (operationType == CompareOperationType.Contains)
                    {
                        return contains;
                    }
                    else
                    {
                        return !contains;
                    }
                }
            }

            return false;
        }

        #endregion Methods
    }
}
