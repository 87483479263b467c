// Stand-in for the OpenHardwareMonitor library: a computer with CPU and memory sensors read from /proc and /sys (no GPU sensors).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace OpenHardwareMonitor.Hardware
{
    public enum HardwareType
    {
        CPU,
        GpuNvidia,
        GpuAti,
        RAM
    }

    public enum SensorType
    {
        Voltage,
        Clock,
        Temperature,
        Load,
        Fan,
        Control,
        Power,
        Data
    }

    public delegate void SensorEventHandler(ISensor sensor);

    public interface ISensor
    {
        SensorType SensorType { get; }
        string Name { get; }
        float? Value { get; }
        float? Max { get; }
        void ResetMin();
        void ResetMax();
    }

    public interface IHardware
    {
        HardwareType HardwareType { get; }
        string Name { get; }
        ISensor[] Sensors { get; }
        void Update();
    }

    public interface IVisitor
    {
        void VisitHardware(IHardware hardware);
        void VisitSensor(ISensor sensor);
    }

    public class SensorVisitor : IVisitor
    {
        private readonly SensorEventHandler handler;

        public SensorVisitor(SensorEventHandler handler)
        {
            this.handler = handler;
        }

        public void VisitHardware(IHardware hardware)
        {
            foreach (ISensor sensor in hardware.Sensors)
                VisitSensor(sensor);
        }

        public void VisitSensor(ISensor sensor)
        {
            handler(sensor);
        }
    }

    internal sealed class Sensor : ISensor
    {
        public Sensor(SensorType type, string name)
        {
            SensorType = type;
            Name = name;
        }

        public SensorType SensorType { get; }
        public string Name { get; }
        public float? Value { get; private set; }
        public float? Min { get; private set; }
        public float? Max { get; private set; }

        public void Set(float? value)
        {
            Value = value;
            if (value == null)
                return;
            if (Min == null || value < Min)
                Min = value;
            if (Max == null || value > Max)
                Max = value;
        }

        public void ResetMin()
        {
            Min = null;
        }

        public void ResetMax()
        {
            Max = null;
        }
    }

    public class Computer
    {
        private readonly List<IHardware> hardware = new List<IHardware>();

        public bool CPUEnabled { get; set; }
        public bool GPUEnabled { get; set; }
        public bool RAMEnabled { get; set; }

        public IHardware[] Hardware
        {
            get { return hardware.ToArray(); }
        }

        public void Open()
        {
            hardware.Clear();
            if (CPUEnabled && File.Exists("/proc/stat"))
                hardware.Add(new LinuxCpu());
            if (RAMEnabled && File.Exists("/proc/meminfo"))
                hardware.Add(new LinuxMemory());
            foreach (IHardware hw in hardware)
                hw.Update();
        }

        public void Accept(IVisitor visitor)
        {
            foreach (IHardware hw in hardware)
                visitor.VisitHardware(hw);
        }
    }

    internal sealed class LinuxCpu : IHardware
    {
        // Read by the caller through reflection, as on the real library.
        private int? coreCount;
        private object[] cpuidThreads;

        private readonly List<Sensor> sensors = new List<Sensor>();
        private readonly Sensor total = new Sensor(SensorType.Load, "CPU Total");
        private readonly Sensor package = new Sensor(SensorType.Temperature, "CPU Package");
        private readonly Sensor[] coreLoads;
        private readonly Sensor[] coreClocks;
        private long[][] lastTimes;

        public LinuxCpu()
        {
            string[] info = File.ReadAllLines("/proc/cpuinfo");
            Name = CpuInfo(info, "model name") ?? "CPU";
            int threads = ReadStat().Length - 1;
            int cores;
            coreCount = int.TryParse(CpuInfo(info, "cpu cores"), out cores) ? cores : threads;
            int perCore = Math.Max(1, threads / Math.Max(1, coreCount.Value));
            cpuidThreads = Enumerable.Range(0, coreCount.Value).Select(i => (object) new object[perCore]).ToArray();
            coreLoads = Enumerable.Range(0, threads).Select(i => new Sensor(SensorType.Load, "CPU Core #" + (i + 1))).ToArray();
            coreClocks = Enumerable.Range(0, threads).Select(i => new Sensor(SensorType.Clock, "CPU Core #" + (i + 1))).ToArray();
            sensors.Add(total);
            sensors.AddRange(coreLoads);
            sensors.AddRange(coreClocks);
            if (PackageTempFile() != null)
                sensors.Add(package);
        }

        public HardwareType HardwareType
        {
            get { return HardwareType.CPU; }
        }

        public string Name { get; }

        public ISensor[] Sensors
        {
            get { return sensors.ToArray(); }
        }

        public void Update()
        {
            long[][] times = ReadStat();
            if (lastTimes != null && lastTimes.Length == times.Length)
            {
                total.Set(Load(lastTimes[0], times[0]));
                for (int i = 0; i < coreLoads.Length && i + 1 < times.Length; i++)
                    coreLoads[i].Set(Load(lastTimes[i + 1], times[i + 1]));
            }
            lastTimes = times;

            string[] mhz = File.ReadAllLines("/proc/cpuinfo").Where(l => l.StartsWith("cpu MHz")).ToArray();
            for (int i = 0; i < coreClocks.Length && i < mhz.Length; i++)
                coreClocks[i].Set(ParseFloat(mhz[i].Substring(mhz[i].IndexOf(':') + 1)));

            string temp = PackageTempFile();
            if (temp != null)
                package.Set(ParseFloat(File.ReadAllText(temp)) / 1000f);
        }

        private static string CpuInfo(string[] info, string key)
        {
            string line = info.FirstOrDefault(l => l.StartsWith(key));
            return line == null ? null : line.Substring(line.IndexOf(':') + 1).Trim();
        }

        private static long[][] ReadStat()
        {
            return File.ReadAllLines("/proc/stat").Where(l => l.StartsWith("cpu"))
                .Select(l => l.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(long.Parse).ToArray())
                .ToArray();
        }

        private static float? Load(long[] before, long[] after)
        {
            long busy = 0, all = 0;
            for (int i = 0; i < after.Length && i < before.Length; i++)
            {
                long d = after[i] - before[i];
                all += d;
                // idle and iowait
                if (i != 3 && i != 4)
                    busy += d;
            }
            return all <= 0 ? (float?) null : 100f * busy / all;
        }

        private static string PackageTempFile()
        {
            const string zones = "/sys/class/thermal";
            if (!Directory.Exists(zones))
                return null;
            foreach (string zone in Directory.GetDirectories(zones, "thermal_zone*"))
            {
                string type = Path.Combine(zone, "type");
                if (File.Exists(type) && File.ReadAllText(type).Trim() == "x86_pkg_temp")
                    return Path.Combine(zone, "temp");
            }
            return null;
        }

        internal static float? ParseFloat(string text)
        {
            float value;
            return float.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (float?) null;
        }
    }

    internal sealed class LinuxMemory : IHardware
    {
        private readonly Sensor used = new Sensor(SensorType.Data, "Memory Used");
        private readonly Sensor available = new Sensor(SensorType.Data, "Memory Available");

        public HardwareType HardwareType
        {
            get { return HardwareType.RAM; }
        }

        public string Name
        {
            get { return "Generic Memory"; }
        }

        public ISensor[] Sensors
        {
            get { return new ISensor[] {used, available}; }
        }

        public void Update()
        {
            Dictionary<string, float> kb = File.ReadAllLines("/proc/meminfo")
                .Select(l => l.Split(':'))
                .Where(p => p.Length == 2)
                .ToDictionary(p => p[0], p => LinuxCpu.ParseFloat(p[1].Replace("kB", "")) ?? 0f);
            const float kbPerGiB = 1024f * 1024f;
            available.Set(kb["MemAvailable"] / kbPerGiB);
            used.Set((kb["MemTotal"] - kb["MemAvailable"]) / kbPerGiB);
        }
    }
}
