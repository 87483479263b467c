using System;
using System.Collections.Generic;
using System.Globalization;
using CaldeRia.Infrastructure.Definition;
using GARVARO.Infrastructure.Utils;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// ImplicitFields.AllPublic numbers public members by their alphabetical order, so adding,
    /// removing or renaming a public member can shift the tags of others and break data from
    /// another build.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public class StatsStatus
    {
        public StatsStatus()
        {
        }

        /// <summary>
        /// A fixed culture keeps the compile time text the same on every machine, whatever its
        /// regional settings.
        /// </summary>
        private static CultureInfo Culture = new CultureInfo("en-US");

        public KnownHardware KnownHardware { get; set; }

        /// <summary>
        /// ASIC 型号描述
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// ASIC频率
        /// </summary>
        public double Frequency { get; set; }

        /// <summary>
        /// ASIC Acs1
        /// </summary>
        public string ChainAcs1 { get; set; }

        /// <summary>
        /// ASIC Acs2
        /// </summary>
        public string ChainAcs2 { get; set; }

        /// <summary>
        /// ASIC Acs3
        /// </summary>
        public string ChainAcs3 { get; set; }

        /// <summary>
        /// ASIC Acs4
        /// </summary>
        public string ChainAcs4 { get; set; }

        /// <summary>
        /// 风扇1
        /// </summary>
        public string Fan1 { get; set; }

        /// <summary>
        /// 风扇2
        /// </summary>
        public string Fan2 { get; set; }

        /// <summary>
        /// 风扇列表
        /// </summary>
        public List<AsicFan> FanList { get; set; } = new List<AsicFan>();

        /// <summary>
        /// 每个设备风扇个数
        /// </summary>
        public int FansPerDevice { get; set; }

        /// <summary>
        /// 温度1
        /// </summary>
        public string Temp1 { get; set; }

        /// <summary>
        /// 温度2
        /// </summary>
        public string Temp2 { get; set; }

        /// <summary>
        /// 温度3
        /// </summary>
        public string Temp3 { get; set; }

        /// <summary>
        /// 温度4
        /// </summary>
        public string Temp4 { get; set; }

        /// <summary>
        /// 温度5
        /// </summary>
        public string Temp5 { get; set; }

        /// <summary>
        /// 温度6
        /// </summary>
        public string Temp6 { get; set; }

        /// <summary>
        /// 温度7
        /// </summary>
        public string Temp7 { get; set; }

        /// <summary>
        /// 温度8
        /// </summary>
        public string Temp8 { get; set; }

        /// <summary>
        /// 温度9
        /// </summary>
        public string Temp9 { get; set; }
        /// <summary>
        /// ASIC温度1
        /// </summary>
        public string ChipTemp1 { get; set; }

        /// <summary>
        /// ASIC温度2
        /// </summary>
        public string ChipTemp2 { get; set; }

        /// <summary>
        /// ASIC温度3
        /// </summary>
        public string ChipTemp3 { get; set; }

        /// <summary>
        /// ASIC温度4
        /// </summary>
        public string ChipTemp4 { get; set; }

        /// <summary>
        /// ASIC温度5
        /// </summary>
        public string ChipTemp5 { get; set; }

        /// <summary>
        /// ASIC温度6
        /// </summary>
        public string ChipTemp6 { get; set; }

        /// <summary>
        /// ASIC温度7
        /// </summary>
        public string ChipTemp7 { get; set; }

        /// <summary>
        /// ASIC温度8
        /// </summary>
        public string ChipTemp8 { get; set; }

        /// <summary>
        /// ASIC温度9
        /// </summary>
        public string ChipTemp9 { get; set; }
        /// <summary>
        /// WhatsMiner ASIC 温度 Temp3_1
        /// </summary>
        public string Temp3_1 { get; set; }
        /// <summary>
        /// WhatsMiner ASIC 温度 Temp3_2
        /// </summary>
        public string Temp3_2 { get; set; }
        /// <summary>
        /// WhatsMiner ASIC 温度 Temp3_3
        /// </summary>
        public string Temp3_3 { get; set; }
        /// <summary>
        /// WhatsMiner ASIC 温度 Temp3_4
        /// </summary>
        public string Temp3_4 { get; set; }
        /// <summary>
        /// WhatsMiner 编译时间
        /// </summary>
        public DateTime CompileTime { get; set; }
        /// <summary>
        /// WhatsMiner 编译时间 (日期时间格式化后的值)
        /// </summary>
        public string CompileTimeStr { get; set; }

        /// <summary>
        /// 固件版本
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Cgminer 版本
        /// </summary>
        public string CgminerVersion { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Built anew on each read from the nine temperature strings; empty, "0" and unparsable
        /// entries are dropped, so the list can be shorter than nine and the index no longer
        /// matches the sensor number.
        /// </summary>
        public List<int> TempList
        {
            get { return ToList(new string[] { Temp1, Temp2, Temp3, Temp4 , Temp5, Temp6, Temp7, Temp8, Temp9 }); }
        }

        /// <summary>
        /// Same filtering as TempList, so a missing chip reading shifts later values down by one
        /// position.
        /// </summary>
        public List<int> ChipTempList
        {
            get { return ToList(new string[] { ChipTemp1, ChipTemp2, ChipTemp3, ChipTemp4, ChipTemp5, ChipTemp6, ChipTemp7, ChipTemp8, ChipTemp9 }); }
        }

        /// <summary>
        /// Order follows FanList; a null FanList throws here, and the property initializer only
        /// guards freshly built objects.
        /// </summary>
        public List<int> FanRpmList
        {
            get {
                List<int> list = new List<int>();
                foreach (var item in FanList)
                {
                    list.Add(item.Rpm);
                }
                return list;
            }
        }

        public KnownFirmware KnownFirmware { get; set; }

        /// <summary>
        /// Skips null, empty and the literal "0". A value that parses to zero in another form, such
        /// as "0.0", is kept as 0.
        /// </summary>
        private List<int> ToList(string[] strs)
        {
            List<int> list = new List<int>();
            foreach (var item in strs)
            {
                if (!string.IsNullOrEmpty(item) && item != "0")
                {
                    if (StringHelper.GetDoubleInput(item, out double value))
                    {
                        // Parsed as double before converting, so a reading like "65.5" becomes an
                        // integer by SafeConvert's rounding.
                        list.Add(SafeConvert.ToInt32(value));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Years 2011 to 2049 only; the DateTime default of year 1 and other implausible dates give
        /// an empty string.
        /// </summary>
        public string GetCompileTime()
        {
            if (CompileTime.Year > 2010 && CompileTime.Year < 2050)
            {
                // Example: 5 March 2021 14:07:09 gives "3/5/2021 14:07:09"; the hour has no
                // leading zero and uses the 24-hour clock.
                return CompileTime.ToString("M/d/yyyy H:mm:ss", Culture);
            }
            return string.Empty;
        }
    }
}
