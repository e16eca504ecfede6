// A stand-in for a PLC: answers the 3E frames (MC protocol and SLMP, binary and ASCII) that
// PLC_Mc, PLC_Slmp and PLC_McKv send, from DeviceMemory.
using System;
using System.Collections.Generic;
using System.Text;

namespace PlcStandIn
{
    public class Mc3EStandIn : StandIn
    {
        /// <summary>
        /// End code for a device code that this stand-in does not hold, or a command it does not
        /// know.
        /// </summary>
        public const int ERR_DEVICE = 0xC056;

        private class Dev
        {
            public string Name;
            public bool Bit;
            public bool Hex;
        }

        private static readonly Dictionary<int, Dev> _ByCode = new Dictionary<int, Dev>();
        private static readonly Dictionary<string, Dev> _ByName = new Dictionary<string, Dev>();

        static Mc3EStandIn()
        {
            // name[/alias], binary code, bit device, hex number in ASCII frames
            Add("SM", 0x91, true, false); Add("SD", 0xA9, false, false);
            Add("X", 0x9C, true, true); Add("Y", 0x9D, true, true);
            Add("M", 0x90, true, false); Add("L", 0x92, true, false);
            Add("F", 0x93, true, false); Add("V", 0x94, true, false);
            Add("B", 0xA0, true, true); Add("D", 0xA8, false, false);
            Add("W", 0xB4, false, true); Add("TS", 0xC1, true, false);
            Add("TC", 0xC0, true, false); Add("TN", 0xC2, false, false);
            Add("SS/STS", 0xC7, true, false); Add("SC/STC", 0xC6, true, false);
            Add("SN/STN", 0xC8, false, false); Add("CS", 0xC4, true, false);
            Add("CC", 0xC3, true, false); Add("CN", 0xC5, false, false);
            Add("SB", 0xA1, true, true); Add("SW", 0xB5, false, true);
            Add("S", 0x98, true, false); Add("DX", 0xA2, true, true);
            Add("DY", 0xA3, true, true); Add("Z", 0xCC, false, false);
            Add("R", 0xAF, false, false); Add("ZR", 0xB0, false, true);
            Add("LTS", 0x51, true, false); Add("LTC", 0x50, true, false);
            Add("LTN", 0x52, false, false); Add("LSTS", 0x59, true, false);
            Add("LSTC", 0x58, true, false); Add("LSTN", 0x5A, false, false);
            Add("LCS", 0x55, true, false); Add("LCC", 0x54, true, false);
            Add("LCN", 0x56, false, false); Add("LZ", 0x62, false, false);
            Add("RD", 0x2C, false, false);
        }

        private static void Add(string names, int code, bool bit, bool hex)
        {
            string[] n = names.Split('/');
            var d = new Dev { Name = n[0], Bit = bit, Hex = hex };
            _ByCode[code] = d;
            foreach (string s in n) _ByName[s] = d;
        }

        protected override int RequestLength(byte[] buf, int count)
        {
            if (buf[0] == 0x50)
            {
                return count < 9 ? 0 : 9 + (buf[7] | (buf[8] << 8));
            }
            return count < 18 ? 0 : 18 + Convert.ToInt32(Encoding.ASCII.GetString(buf, 14, 4), 16);
        }

        /// <summary>
        /// Reads the request fields one after the other, in binary or in ASCII.
        /// </summary>
        private class Reader
        {
            private readonly byte[] _Buf;
            private readonly bool _Ascii;
            public int Idx;

            public Reader(byte[] buf, bool ascii, int idx) { _Buf = buf; _Ascii = ascii; Idx = idx; }

            public string Text(int n)
            {
                string s = Encoding.ASCII.GetString(_Buf, Idx, n);
                Idx += n;
                return s;
            }

            /// <summary>
            /// An unsigned value of n bytes: little endian in binary, 2n hex digits in ASCII.
            /// </summary>
            public int Int(int n)
            {
                if (_Ascii) return Convert.ToInt32(Text(n * 2), 16);
                int v = 0;
                for (int i = 0; i < n; i++) v |= _Buf[Idx + i] << (8 * i);
                Idx += n;
                return v;
            }

            /// <summary>
            /// A device field: 3-byte number and 1-byte code (2 + 6 characters) for the
            /// subcommands 0000/0001, 4-byte number and 2-byte code (4 + 8 characters) for
            /// 0002/0003. Null for a code that the stand-in does not hold.
            /// </summary>
            public Dev Device(int sub, out int num)
            {
                bool wide = (sub & 2) != 0;
                Dev d;
                num = 0;
                if (_Ascii)
                {
                    _ByName.TryGetValue(Text(wide ? 4 : 2).TrimEnd('*'), out d);
                    string n = Text(wide ? 8 : 6);
                    if (d != null) num = Convert.ToInt32(n, d.Hex ? 16 : 10);
                }
                else
                {
                    num = Int(wide ? 4 : 3);
                    _ByCode.TryGetValue(Int(wide ? 2 : 1), out d);
                }
                return d;
            }

            /// <summary>
            /// One point of a bit-unit write: a character in ASCII, a nibble (upper first) in
            /// binary.
            /// </summary>
            public int Point(int i)
            {
                if (_Ascii) return Text(1) == "1" ? 1 : 0;
                int v = (i % 2 == 0) ? _Buf[Idx] >> 4 : _Buf[Idx++] & 0xF;
                return v & 1;
            }
        }

        protected override byte[] Answer(byte[] req, bool udp)
        {
            bool ascii = req[0] != 0x50;
            var r = new Reader(req, ascii, ascii ? 22 : 11);
            int cmd = r.Int(2);
            int sub = r.Int(2);
            var data = new List<int>();
            int end = 0;
            try
            {
                end = Execute(r, cmd, sub, data);
            }
            catch (Exception)
            {
                end = ERR_DEVICE;
            }
            if (end != 0) data.Clear();

            var rep = new List<byte>();
            if (ascii)
            {
                var sb = new StringBuilder();
                foreach (int w in data) sb.Append(w.ToString("X4"));
                string body = end.ToString("X4") + sb;
                rep.AddRange(Encoding.ASCII.GetBytes("D000" + Encoding.ASCII.GetString(req, 4, 10) + body.Length.ToString("X4") + body));
            }
            else
            {
                rep.Add(0xD0); rep.Add(0x00);
                for (int i = 2; i < 7; i++) rep.Add(req[i]);
                int len = 2 + data.Count * 2;
                rep.Add((byte)len); rep.Add((byte)(len >> 8));
                rep.Add((byte)end); rep.Add((byte)(end >> 8));
                foreach (int w in data) { rep.Add((byte)w); rep.Add((byte)(w >> 8)); }
            }
            return rep.ToArray();
        }

        /// <summary>
        /// Runs one command. Words to send back go to data; the end code is returned.
        /// </summary>
        private int Execute(Reader r, int cmd, int sub, List<int> data)
        {
            int num;
            Dev d;
            switch (cmd)
            {
                case 0x0401:    // batch read in words
                    if ((sub & 1) != 0) return ERR_DEVICE;
                    d = r.Device(sub, out num);
                    if (d == null) return ERR_DEVICE;
                    int n = r.Int(2);
                    for (int i = 0; i < n; i++) data.Add(Read(d, d.Bit ? num + i * 16 : num + i));
                    return 0;
                case 0x1401:    // batch write, in words or in points
                    d = r.Device(sub, out num);
                    if (d == null) return ERR_DEVICE;
                    int cnt = r.Int(2);
                    for (int i = 0; i < cnt; i++)
                    {
                        if ((sub & 1) != 0) Memory.SetWord(d.Name, num + i, r.Point(i));
                        else Write(d, d.Bit ? num + i * 16 : num + i, r.Int(2));
                    }
                    return 0;
                case 0x0403:    // random read in words (the double-word count is not used)
                    int wc = r.Int(1);
                    r.Int(1);
                    var devs = new List<KeyValuePair<Dev, int>>();
                    for (int i = 0; i < wc; i++)
                    {
                        d = r.Device(sub, out num);
                        if (d == null) return ERR_DEVICE;
                        devs.Add(new KeyValuePair<Dev, int>(d, num));
                    }
                    foreach (var kv in devs) data.Add(Read(kv.Key, kv.Value));
                    return 0;
                case 0x1402:    // random write in words
                    int ww = r.Int(1);
                    r.Int(1);
                    var writes = new List<KeyValuePair<Dev, int[]>>();
                    for (int i = 0; i < ww; i++)
                    {
                        d = r.Device(sub, out num);
                        if (d == null) return ERR_DEVICE;
                        writes.Add(new KeyValuePair<Dev, int[]>(d, new[] { num, r.Int(2) }));
                    }
                    foreach (var kv in writes) Write(kv.Key, kv.Value[0], kv.Value[1]);
                    return 0;
            }
            return ERR_DEVICE;
        }

        private int Read(Dev d, int num)
        {
            return d.Bit ? Memory.GetPoints(d.Name, num) : Memory.GetWord(d.Name, num);
        }

        private void Write(Dev d, int num, int value)
        {
            if (d.Bit) Memory.SetPoints(d.Name, num, value);
            else Memory.SetWord(d.Name, num, value);
        }
    }
}
