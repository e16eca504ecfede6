// A stand-in for a PLC: answers the YOKOGAWA PC-link commands that PLC_PcLink sends, in ASCII
// (WRD, WWR, WRR, WRW, BWR, ending in CR LF) and in binary (commands 11, 12, 14, 15 and 02 hex),
// from DeviceMemory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PlcStandIn
{
    public class PcLinkStandIn : StandIn
    {
        /// <summary>
        /// Error code for a device that this stand-in does not hold, or a command it does not
        /// know: "ER03" in ASCII, end code 03 in binary.
        /// </summary>
        public const int ERR_DEVICE = 0x03;

        /// <summary>
        /// Any number parses for these devices and every word starts at zero, whereas a real CPU
        /// has a fixed range for each device and refuses numbers outside it.
        /// </summary>
        private static readonly string[] _Names = { "TU", "TP", "CU", "CP", "X", "Y", "I", "E", "L", "D", "R", "W", "M", "Z", "V", "B", "F" };
        private static readonly int[] _Codes = { 0x14, 0x21, 0x03, 0x31, 0x18, 0x19, 0x09, 0x05, 0x0C, 0x04, 0x12, 0x17, 0x0D, 0x1A, 0x16, 0x02, 0x06 };
        // Bit devices hold points; a word access packs 16 points from the number, bit 0 first.
        private static readonly string[] _Points = { "X", "Y", "I", "E", "L", "TU", "CU", "M" };

        protected override int RequestLength(byte[] buf, int count)
        {
            if (buf[0] == 0x30)
            {
                int lf = Array.IndexOf(buf, (byte)0x0A, 0, count);
                return lf < 0 ? 0 : lf + 1;
            }
            return count < 4 ? 0 : 4 + ((buf[2] << 8) | buf[3]);
        }

        protected override byte[] Answer(byte[] req, bool udp)
        {
            var data = new List<int>();
            if (req[0] == 0x30)
            {
                string body = Encoding.ASCII.GetString(req, 5, req.Length - 7);
                int end;
                try { end = Ascii(Encoding.ASCII.GetString(req, 2, 3), body, data); }
                catch (Exception) { end = ERR_DEVICE; }
                string head = "1" + (char)req[1];
                string rep = end != 0 ? head + "ER" + end.ToString("X2") : head + "OK" + string.Concat(data.Select(w => w.ToString("X4")));
                return Encoding.ASCII.GetBytes(rep + "\r\n");
            }
            int code;
            try { code = Binary(req[0], req, data); }
            catch (Exception) { code = ERR_DEVICE; }
            if (code != 0) data.Clear();
            var b = new List<byte> { (byte)(req[0] + 0x80), (byte)code, (byte)(data.Count * 2 >> 8), (byte)(data.Count * 2) };
            foreach (int w in data) { b.Add((byte)(w >> 8)); b.Add((byte)w); }
            return b.ToArray();
        }

        private int Ascii(string cmd, string body, List<int> data)
        {
            string[] f = body.Split(',');
            string dev;
            int num;
            switch (cmd)
            {
                case "WRD":     // dev,nn
                    if (!Parse(f[0], out dev, out num)) return ERR_DEVICE;
                    for (int i = 0; i < int.Parse(f[1]); i++) data.Add(Read(dev, num, i));
                    return 0;
                case "WWR":     // dev,nn,XXXX...
                    if (!Parse(f[0], out dev, out num)) return ERR_DEVICE;
                    for (int i = 0; i < int.Parse(f[1]); i++) Write(dev, num, i, Convert.ToInt32(f[2].Substring(i * 4, 4), 16));
                    return 0;
                case "WRR":     // nn dev1,dev2,...
                    f[0] = f[0].Substring(2);
                    foreach (string s in f)
                    {
                        if (!Parse(s, out dev, out num)) return ERR_DEVICE;
                        data.Add(Read(dev, num, 0));
                    }
                    return 0;
                case "WRW":     // nn dev1,XXXX,dev2,XXXX,...
                    f[0] = f[0].Substring(2);
                    for (int i = 0; i + 1 < f.Length; i += 2)
                    {
                        if (!Parse(f[i], out dev, out num)) return ERR_DEVICE;
                        Write(dev, num, 0, Convert.ToInt32(f[i + 1], 16));
                    }
                    return 0;
                case "BWR":     // dev,nnn,0|1...
                    if (!Parse(f[0], out dev, out num) || !_Points.Contains(dev)) return ERR_DEVICE;
                    for (int i = 0; i < int.Parse(f[1]); i++) Memory.SetWord(dev, num + i, f[2][i] == '1' ? 1 : 0);
                    return 0;
            }
            return ERR_DEVICE;
        }

        private int Binary(int cmd, byte[] req, List<int> data)
        {
            int i = 4, n;
            string dev;
            int num;
            switch (cmd)
            {
                case 0x11:      // dev, count
                    if ((dev = Dev(req, ref i, out num)) == null) return ERR_DEVICE;
                    n = BE(req, ref i, 2);
                    for (int k = 0; k < n; k++) data.Add(Read(dev, num, k));
                    return 0;
                case 0x12:      // dev, count, words
                    if ((dev = Dev(req, ref i, out num)) == null) return ERR_DEVICE;
                    n = BE(req, ref i, 2);
                    for (int k = 0; k < n; k++) Write(dev, num, k, BE(req, ref i, 2));
                    return 0;
                case 0x14:      // count, devs
                    n = BE(req, ref i, 2);
                    for (int k = 0; k < n; k++)
                    {
                        if ((dev = Dev(req, ref i, out num)) == null) return ERR_DEVICE;
                        data.Add(Read(dev, num, 0));
                    }
                    return 0;
                case 0x15:      // count, (dev, word)...
                    n = BE(req, ref i, 2);
                    for (int k = 0; k < n; k++)
                    {
                        if ((dev = Dev(req, ref i, out num)) == null) return ERR_DEVICE;
                        Write(dev, num, 0, BE(req, ref i, 2));
                    }
                    return 0;
                case 0x02:      // dev, count, one byte per point
                    if ((dev = Dev(req, ref i, out num)) == null || !_Points.Contains(dev)) return ERR_DEVICE;
                    n = BE(req, ref i, 2);
                    for (int k = 0; k < n; k++) Memory.SetWord(dev, num + k, req[i++] != 0 ? 1 : 0);
                    return 0;
            }
            return ERR_DEVICE;
        }

        private static int BE(byte[] b, ref int i, int n)
        {
            int v = 0;
            for (int k = 0; k < n; k++) v = (v << 8) | b[i++];
            return v;
        }

        /// <summary>
        /// A binary device reference: 2-byte code and 4-byte number, big endian.
        /// </summary>
        private static string Dev(byte[] b, ref int i, out int num)
        {
            int k = Array.IndexOf(_Codes, BE(b, ref i, 2));
            num = BE(b, ref i, 4);
            return k < 0 ? null : _Names[k];
        }

        private static bool Parse(string s, out string dev, out int num)
        {
            dev = _Names.FirstOrDefault(x => s.StartsWith(x));
            num = 0;
            return dev != null && int.TryParse(s.Substring(dev.Length), out num);
        }

        private int Read(string dev, int num, int i)
        {
            return _Points.Contains(dev) ? Memory.GetPoints(dev, num + i * 16) : Memory.GetWord(dev, num + i);
        }

        private void Write(string dev, int num, int i, int value)
        {
            // Inputs are read only: the refusal comes back as ERR_DEVICE.
            if (dev == "X") throw new InvalidOperationException("X is an input");
            if (_Points.Contains(dev)) Memory.SetPoints(dev, num + i * 16, value);
            else Memory.SetWord(dev, num + i, value);
        }
    }
}
