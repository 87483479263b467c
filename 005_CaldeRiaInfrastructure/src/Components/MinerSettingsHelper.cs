/*
 * Writes string setting pairs into a JSON object. A "yes" value becomes the JSON boolean true and
 * a "no" value is skipped. Existing keys are overwritten and missing keys are added.
 */
using System;
using GARVARO.Infrastructure;
using Newtonsoft.Json.Linq;

namespace CaldeRia.Infrastructure.Components
{
    public class MinerSettingsHelper
    {
        public static void SerializeToJson(StringPairList settingValues, JObject jObj)
        {
            // A null settings list leaves the object as it is.
            if (settingValues == null)
            {
                return;
            }

            if (jObj == null)
            {
                jObj = new JObject();
            }

            settingValues.ForEach(t =>
            {
                var val = t.Value;

                // handled marks a yes or no value, matched without regard to case, and bval is
                // then true only for yes.
                bool handled = false;
                bool bval = false;
                if (val != null &&
                    (val.Equals("yes", StringComparison.OrdinalIgnoreCase) ||
                     val.Equals("no", StringComparison.OrdinalIgnoreCase)))
                {
                    handled = true;
                    bval = val.Equals("yes", StringComparison.OrdinalIgnoreCase);
                }

                // Only a "no" value fails this test, so false is never written and any existing
                // entry for that key is kept. For example, "Yes" stores true, "no" stores nothing
                // and "4" stores the string "4".
                if (!handled || bval)
                {
                    JToken jToken;

                    if (jObj.TryGetValue(t.Key, out jToken))
                    {
                        if (handled)
                        {
                            jObj[t.Key] = bval;
                        }
                        else
                        {
                            jObj[t.Key] = t.Value;
                        }
                    }
                    else
                    {
                        if (handled)
                        {
                            jObj.Add(t.Key, bval);
                        }
                        else
                        {
                            jObj.Add(t.Key, t.Value);
                        }
                    }
                }
            });
        }
    }
}
