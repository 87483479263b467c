/*
 * Reads the machine's ARP table and turns it into a map from IP address text to formatted MAC
 * text. On Unix the rows are parsed from /proc/net/arp; elsewhere they come from the IpHlpApi
 * GetIpNetTable call and are marshalled row by row into MibIpNetRow. Both paths fill the same
 * struct, so one loop formats every row and skips rows whose MAC text equals ZERO_MAC.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Linq;

namespace GARVARO.Infrastructure.Network
{
    public class ArpCache
    {
        const int NO_ERROR = 0;
        const int ERROR_INSUFFICIENT_BUFFER = 122;

        static readonly string MAC_FORMAT = ResourceStrings.GetString(-280874256);
        static readonly string MAC_DELIMITER = ResourceStrings.GetString(-280873338);
        static readonly string ZERO_MAC = ResourceStrings.GetString(-280874245);

        public ArpCache()
        {
        }

        public Dictionary<string, string> GetTable()
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();
            IntPtr buffer = IntPtr.Zero;

            // Any exception from either path ends the scan, and the entries gathered so far are
            // returned; a failure before the loop therefore gives an empty map.
            try
            {
                MibIpNetRow[] table;
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    // Linux has no IpHlpApi: the rows come from the kernel's table.
                    table = ReadProcNetArp();
                }
                else
                {
                    int count = 0;
                    // This first call passes no buffer and only asks for the needed size in count.
                    // Any result other than ERROR_INSUFFICIENT_BUFFER means the table could not be
                    // sized, and it is thrown.
                    int res = GetIpNetTable(IntPtr.Zero, ref count, false);

                    if (res != ERROR_INSUFFICIENT_BUFFER)
                    {
                        throw new Win32Exception(res);
                    }

                    // The finally block releases this allocation, which is why buffer starts as
                    // IntPtr.Zero: the Unix path and failures before this point leave nothing to
                    // free.
                    buffer = Marshal.AllocCoTaskMem(count);
                    res = GetIpNetTable(buffer, ref count, false);

                    if (res != NO_ERROR)
                    {
                        throw new Win32Exception(res);
                    }

                    int entrySize = Marshal.SizeOf(new MibIpNetRow());
                    // The returned block starts with a 32-bit row count followed by the rows back
                    // to back. The first row therefore lies 4 bytes (the size of an int) past the
                    // start, and row n lies n * entrySize further on.
                    IntPtr currentBuffer = new IntPtr(buffer.ToInt64() + Marshal.SizeOf(count));

                    int entries = Marshal.ReadInt32(buffer);
                    table = new MibIpNetRow[entries];
                    for (int index = 0; index < entries; index++)
                    {
                        table[index] = (MibIpNetRow)Marshal.PtrToStructure(new IntPtr(currentBuffer.ToInt64() + (index * entrySize)), typeof(MibIpNetRow));
                    }
                }

                for (int index = 0; index < table.Length; index++)
                {
                    MibIpNetRow entry = table[index];
                    // BitConverter.GetBytes returns the int's bytes in memory order. That is the
                    // order they had in the native row or, on Unix, the order GetAddressBytes
                    // produced, so the IPAddress is rebuilt byte for byte.
                    IPAddress ip = new IPAddress(BitConverter.GetBytes(entry.Address));
                    string mac = entry.MacByte0.ToString(MAC_FORMAT) + MAC_DELIMITER + entry.MacByte1.ToString(MAC_FORMAT) + MAC_DELIMITER + entry.MacByte2.ToString(MAC_FORMAT) + MAC_DELIMITER + entry.MacByte3.ToString(MAC_FORMAT) + MAC_DELIMITER + entry.MacByte4.ToString(MAC_FORMAT) + MAC_DELIMITER + entry.MacByte5.ToString(MAC_FORMAT);

                    if (!mac.Equals(ZERO_MAC))
                    {
                        String macStr = ip.ToString();
                        if (!String.IsNullOrEmpty(macStr) && !String.IsNullOrEmpty(mac))
                        {
                            // When two rows carry the same address, the later row's MAC replaces
                            // the earlier one.
                            if (ret.ContainsKey(macStr))
                                ret[macStr] = mac;
                            else
                                ret.Add(macStr, mac);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(buffer);
                }
            }

            return ret;
        }

        /// <summary>
        /// The rows of the Linux table, /proc/net/arp: after a heading line, one entry a line with
        /// its address, hardware type, flags, hardware address, mask and device.
        /// </summary>
        private static MibIpNetRow[] ReadProcNetArp()
        {
            List<MibIpNetRow> rows = new List<MibIpNetRow>();
            // Skip(1) drops the heading line. Fields are split on runs of spaces, with the address
            // in field 0 and the colon-separated MAC in field 3; each part of the MAC is parsed as
            // a base-16 byte.
            foreach (string line in File.ReadAllLines("/proc/net/arp").Skip(1))
            {
                string[] fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                byte[] mac = fields[3].Split(':').Select(part => Convert.ToByte(part, 16)).ToArray();
                rows.Add(new MibIpNetRow { Address = BitConverter.ToInt32(IPAddress.Parse(fields[0]).GetAddressBytes(), 0), PhysicalAddressLength = mac.Length, MacByte0 = mac[0], MacByte1 = mac[1], MacByte2 = mac[2], MacByte3 = mac[3], MacByte4 = mac[4], MacByte5 = mac[5] });
            }
            return rows.ToArray();
        }

        /// <summary>
        /// Field order and sizes follow the native row layout that PtrToStructure reads. GetTable
        /// uses only the first six of the eight MAC bytes.
        /// </summary>
        private struct MibIpNetRow
        {
            [MarshalAs(UnmanagedType.U4)]
            public int Index;
            [MarshalAs(UnmanagedType.U4)]
            public int PhysicalAddressLength;
            [MarshalAs(UnmanagedType.U1)]
            public byte MacByte0;
            [MarshalAs(UnmanagedType.U1)]
            public byte MacByte1;
            [MarshalAs(UnmanagedType.U1)]
            public byte MacByte2;
            [MarshalAs(UnmanagedType.U1)]
            public byte MacByte3;
            [MarshalAs(UnmanagedType.U1)]
            public byte MacByte4;
            [MarshalAs(UnmanagedType.U1)]
            public byte MacByte5;
            [MarshalAs(UnmanagedType.U1)]
            public byte MacByte6;
            [MarshalAs(UnmanagedType.U1)]
            public byte MacByte7;
            [MarshalAs(UnmanagedType.U4)]
            public int Address;
            [MarshalAs(UnmanagedType.U4)]
            public int Type;
        }

        [DllImport("IpHlpApi.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern int GetIpNetTable(IntPtr pIpNetTable, [MarshalAs(UnmanagedType.U4)] ref int pdwSize, bool bOrder);

        [DllImport("IpHlpApi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int FreeMibTable(IntPtr memoryPtr);
    }
}
