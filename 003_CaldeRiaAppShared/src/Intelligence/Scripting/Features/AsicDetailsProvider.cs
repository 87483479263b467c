/*
 * Gives scripts ASIC-specific helpers: main-pool worker names, temperature readings picked by
 * board and sensor position, and a performance record kept at the start of each miner's user
 * notes. UpdateNotes writes a record of the form "prefix:<prefix>;key:avghashrate:..." ending in
 * ";custom:". It rewrites the record only when the current 5-second hashrate beats the stored one,
 * so the record tracks the best rate seen. ResetNotes removes that record and keeps the text from
 * "custom:" onward. The interface arguments are cast to MinerBase, because the status data read
 * here is only reached through that type.
 */
using CaldeRia.App.Shared.Mining;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Features
{
    public class AsicDetailsProvider : IAsicDetails
    {
        public AsicDetailsProvider()
        {
        }

        /// <summary>
        /// The "as" cast gives null when the miner is not a MinerBase, and that null is passed
        /// straight on to MiningInfo.
        /// </summary>
        public string GetMinerFullWorker(IMinerBase miner)
        {
            MinerBase minerBase = miner as MinerBase;
            return MiningInfo.GetMainPoolFullWorker(minerBase, false);
        }

        public string GetMinerWorker(IMinerBase miner)
        {
            MinerBase minerBase = miner as MinerBase;
            return MiningInfo.GetMainPoolMinerWorker(minerBase, false);
        }

        public void ResetNotes(List<IMinerBase> minerList, string prefix)
        {
            Logger.LogMessage("ResetNotes(): " + minerList.Count.ToString() + " miners total");

            try
            {
                // The foreach casts every item to MinerBase. An item of another type throws
                // InvalidCastException, which the catch below logs, and the remaining miners are
                // then not processed.
                foreach (MinerBase miner in minerList)
                {
                    if (miner.Type != CaldeRia.Infrastructure.Contracts.Miner.MinerType.Asic ||
                        String.IsNullOrEmpty(miner.UserNotes)
                       )
                        continue;

                    string notes = miner.UserNotes;
                    bool found = false;
                    // Only a record at position 0 counts. A matching prefix further into the notes
                    // is treated as plain text.
                    int firstIndexOf = notes.IndexOf("prefix:" + prefix + ";key:", StringComparison.OrdinalIgnoreCase);
                    int index = 0;

                    // contains the specific prefix
                    if (firstIndexOf == 0)
                    {
                        index = notes.IndexOf(";custom:", StringComparison.OrdinalIgnoreCase);

                        if (index > 0)
                        {
                            // Keeps everything after the ';', so "prefix:p;key:...;custom:abc"
                            // becomes "custom:abc". Because the result no longer starts with the
                            // prefix, the next UpdateNotes treats the miner as having no record.
                            notes = notes.Substring(index + 1).Trim();
                            found = true;
                        }
                    }

                    // Notes without the record, or a record with no ";custom:" part, are left
                    // unchanged.
                    if (found)
                        miner.UserNotes = notes;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            Logger.LogMessage("ResetNotes() complete: " + minerList.Count.ToString() + " miners total");
        }

        public void UpdateNotes(List<IMinerBase> minerList, string prefix)
        {
            Logger.LogMessage("UpdateNotes(): " + minerList.Count.ToString() + " miners total");

            DateTime start = DateTime.UtcNow;

            try
            {
                foreach (MinerBase miner in minerList)
                {
                    // Only ASIC miners with a validated status update, confirmed firmware, a
                    // positive 5-second hashrate and at least one device status are updated.
                    // Device status is needed because frequency and voltage are read from the
                    // first device.
                    if (miner.Type != CaldeRia.Infrastructure.Contracts.Miner.MinerType.Asic ||
                        !miner.ValidateStatusAndStatsUpdate() ||
                        !miner.IsVnishFirmwareConfirmed() ||
                        miner.StatusUpdate.MinerStatus.KHash5s <= 0 ||
                        miner.StatusUpdate.DeviceStatusList.Count <= 0
                       )
                        continue;

                    // Divides by 10^9, so a KHash5s of 110,500,000,000 gives 110.5.
                    double newHashrateVal = miner.StatusUpdate.MinerStatus.KHash5s / 1000000 / 1000; // THs

                    // A null value is turned into an empty string so that IndexOf can run. Empty
                    // notes then take the else branch and get a new record.
                    string notes = miner.UserNotes ?? String.Empty;
                    bool found = false;
                    int firstIndexOf = notes.IndexOf("prefix:" + prefix + ";key:", StringComparison.OrdinalIgnoreCase);

                    int index = 0;

                    // contains the specific prefix
                    if (firstIndexOf == 0)
                    {
                        // A record that has the prefix but no ";custom:" leaves found false, so it
                        // is never rewritten.
                        index = notes.IndexOf(";custom:", StringComparison.OrdinalIgnoreCase);

                        if (index > 0)
                        {
                            // For "prefix:p;key:avghashrate:110.5freqmhz:..." the split on ':' and
                            // ',' gives "prefix", "p;key", "avghashrate", "110.5freqmhz", ... so
                            // the hashrate is at index 3, before "freqmhz".
                            var keyValueArray = notes.Substring(0, index).Split(new char[] { ':', ',' }, StringSplitOptions.RemoveEmptyEntries);

                            double oldHashrateVal;

                            // Keeps the old record when the split yields fewer than four parts,
                            // when the value before "freqmhz" does not parse, or when the new rate
                            // is not strictly higher. An equal hashrate does not refresh the
                            // record.
                            if (keyValueArray.Length > 3 &&
                                StringHelper.GetDoubleInput(StringHelper.GetStringBefore(keyValueArray[3].Trim(), "freqmhz"), out oldHashrateVal) &&
                                newHashrateVal > oldHashrateVal
                               )
                                found = true;
                        }
                    }
                    else
                    {
                        // Notes that do not start with this record, including plain user text or a
                        // record made with another prefix, are replaced completely. notesCustom
                        // stays empty in that case, so that text is not carried over.
                        found = true;
                    }

                    if (found)
                    {
                        // contains the specific prefix
                        int custIndex;
                        string notesCustom = String.Empty;

                        // This finds the same position as firstIndexOf, since the notes have not
                        // changed in between.
                        index = notes.IndexOf("prefix:" + prefix + ";key:", StringComparison.OrdinalIgnoreCase);

                        if (index == 0)
                        {
                            custIndex = notes.IndexOf(";custom:", StringComparison.OrdinalIgnoreCase);

                            // The custom part is kept from after ";custom:", so its label is not
                            // doubled when ";custom:" is appended again.
                            if (custIndex > 0)
                                notesCustom = notes.Substring(custIndex + ";custom:".Length);
                        }

                        // Frequency and voltage come from the first device only, and
                        // Convert.ToInt32 rounds the frequency to the nearest whole number.
                        int frequency = Convert.ToInt32(miner.StatusUpdate.DeviceStatusList[0].Frequency);
                        double voltage = miner.StatusUpdate.DeviceStatusList[0].Voltage;
                        int chipTempMax = miner.GetChipTemperatures().Max;

                        // "freqmhz" and "chiptempmax" have no leading ';', so a written record
                        // looks like
                        // "prefix:p;key:avghashrate:110.5freqmhz:500;voltage:13.2chiptempmax:75;datetime:...;custom:abc".
                        // That is why the parse above cuts the hashrate at "freqmhz". Replacing
                        // ',' with '.' keeps a dot decimal separator under any culture. The
                        // datetime is local time in the current culture's default format.
                        miner.UserNotes =
                            "prefix:" + prefix + ";key:" +
                            "avghashrate:" +
                            Math.Round(newHashrateVal, 2).ToString().Replace(',', '.') +
                            "freqmhz:" + frequency +
                            ";voltage:" + Math.Round(voltage, 2).ToString().Replace(',', '.') +
                            "chiptempmax:" + chipTempMax +
                            ";datetime:" + DateTime.Now.ToString() +
                            ";custom:" + notesCustom;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            Logger.LogMessage("UpdateNotes(): " + minerList.Count.ToString() + " miners total; took " +
                              Convert.ToInt32((DateTime.UtcNow - start).TotalMilliseconds) + " ms to update");
        }

        public int GetPcbTemperature(IMinerBase miner, int index, int position)
        {
            return GetSelectedTemp(miner, index, position, d => d.PcbTemperatureList);
        }

        public int GetChipTemperature(IMinerBase miner, int index, int position)
        {
            return GetSelectedTemp(miner, index, position, d => d.ChipTemperatureList);
        }

        public int GetPicTemperature(IMinerBase miner, int index, int position)
        {
            return GetSelectedTemp(miner, index, position, d => d.PicTemperatureList);
        }

        /// <summary>
        /// Copies each device's non-empty selected list into a list of lists, so index counts only
        /// devices that have readings. For example, devices with lists [], [60,61] and [62] give
        /// index 0 = [60,61], and position 1 returns 61. Missing data or an index or position past
        /// the end returns 0, which looks the same as a real reading of 0.
        /// </summary>
        private int GetSelectedTemp(IMinerBase miner, int index, int position, Func<CaldeRia.Infrastructure.Contracts.Status.DeviceStatus, List<int>> inputListFunc)
        {
            List<List<int>> temperatureList;
            List<CaldeRia.Infrastructure.Contracts.Status.DeviceStatus> deviceList =
                (miner as MinerBase)?.StatusUpdate?.DeviceStatusList;

            temperatureList = new List<List<int>>();

            if (deviceList?.Count > 0)
            {
                List<int> list;

                foreach (var d in deviceList)
                {
                    list = inputListFunc.Invoke(d);

                    if (list?.Count > 0)
                    {
                        temperatureList.Add(new List<int>());

                        foreach (var i in list)
                        {
                            temperatureList[temperatureList.Count - 1].Add(i);
                        }
                    }
                }
            }

            if (temperatureList.Count > index &&
                temperatureList[index].Count > position
               )
                return temperatureList[index][position];

            return 0;
        }

        public int GetInletTemperature(IMinerBase miner)
        {
            MinerBase minerBase = miner as MinerBase;
            // Unlike the methods above, this dereferences the cast result directly, so a miner
            // that is not a MinerBase throws NullReferenceException here.
            return minerBase.GetAvgPicTemperature();
        }
    }
}
