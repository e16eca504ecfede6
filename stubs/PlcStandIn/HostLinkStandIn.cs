// A stand-in for a PLC: answers the KEYENCE host-link commands (ASCII, ending in CR) that
// PLC_HiLink sends (RDS, WRS and WR), from DeviceMemory.
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace PlcStandIn
{
    public class HostLinkStandIn : StandIn
    {
        // Longest names first, so that a prefix such as C does not catch CR or CTH.
        private static readonly string[] _Names = { "CTHC", "CTHS", "CTCC", "CTCS", "CTH", "CTC", "MR", "LR", "CR", "VB", "DM", "EM", "FM", "ZF", "TM", "TC", "TS", "CC", "CS", "CM", "VM", "R", "B", "W", "Z", "T", "C" };
        // Points numbered channel x 100 + bit; B and VB points are numbered in hex.
        private static readonly string[] _Channels = { "R", "MR", "LR", "CR" };
        private static readonly string[] _Points = { "R", "MR", "LR", "CR", "B", "VB" };
        // Contacts read as 12-character records of contact, current value and set value.
        private static readonly string[] _Records = { "T", "C", "CTH", "CTC" };

        protected override int RequestLength(byte[] buf, int count)
        {
            int cr = Array.IndexOf(buf, (byte)0x0D, 0, count);
            return cr < 0 ? 0 : cr + 1;
        }

        protected override byte[] Answer(byte[] req, bool udp)
        {
            string[] w = Encoding.ASCII.GetString(req).TrimEnd('\r', '\n').Split(' ');
            string rep;
            try
            {
                rep = Execute(w);
            }
            catch (Exception)
            {
                rep = "E1";
            }
            return Encoding.ASCII.GetBytes(rep + "\r\n");
        }

        private string Execute(string[] w)
        {
            string dev;
            int num;
            switch (w[0])
            {
                case "RDS":
                    if (!Parse(w[1].Replace(".H", ""), out dev, out num)) return "E0";
                    int n = int.Parse(w[2]);
                    if (_Records.Contains(dev))
                    {
                        return string.Join(" ", Enumerable.Range(num, n).Select(i => (Memory.GetWord(dev, i) & 1) + "," + Memory.GetWord(dev + "C", i).ToString("X4") + "," + Memory.GetWord(dev + "S", i).ToString("X4")));
                    }
                    return string.Join(" ", Enumerable.Range(0, n).Select(i => Read(dev, num, i).ToString("X4")));
                case "WRS":
                    if (!Parse(w[1].Replace(".H", ""), out dev, out num) || _Records.Contains(dev)) return "E0";
                    for (int i = 0; i < int.Parse(w[2]); i++) Write(dev, num, i, int.Parse(w[3 + i], NumberStyles.HexNumber));
                    return "OK";
                case "WR":
                    if (!Parse(w[1], out dev, out num) || !_Points.Contains(dev)) return "E0";
                    Memory.SetWord(dev, Flat(dev, num), w[2] == "1" ? 1 : 0);
                    return "OK";
            }
            return "E1";
        }

        /// <summary>
        /// Splits a device into its name and number; false for a device the stand-in does not
        /// hold.
        /// </summary>
        private static bool Parse(string s, out string dev, out int num)
        {
            dev = _Names.FirstOrDefault(x => s.StartsWith(x));
            num = 0;
            if (dev == null) return false;
            bool hex = dev == "B" || dev == "VB" || dev == "W";
            return int.TryParse(s.Substring(dev.Length), hex ? NumberStyles.HexNumber : NumberStyles.Integer, null, out num);
        }

        private static int Flat(string dev, int num)
        {
            return _Channels.Contains(dev) ? num / 100 * 16 + num % 100 : num;
        }

        /// <summary>
        /// The i-th word from num: a word device's word, or 16 points of a bit device.
        /// </summary>
        private int Read(string dev, int num, int i)
        {
            return _Points.Contains(dev) ? Memory.GetPoints(dev, Flat(dev, num) + i * 16) : Memory.GetWord(dev, num + i);
        }

        private void Write(string dev, int num, int i, int value)
        {
            if (_Points.Contains(dev)) Memory.SetPoints(dev, Flat(dev, num) + i * 16, value);
            else Memory.SetWord(dev, num + i, value);
        }
    }
}
