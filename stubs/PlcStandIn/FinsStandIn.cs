// A stand-in for a PLC: answers the FINS frames that PLC_Fins sends, over TCP (with the FINS/TCP
// header and the node-address exchange) and UDP (bare FINS frames), from DeviceMemory.
using System.Collections.Generic;

namespace PlcStandIn
{
    public class FinsStandIn : StandIn
    {
        /// <summary>
        /// End code for an area code that this stand-in does not hold, or a command it does not
        /// know.
        /// </summary>
        public const int ERR_AREA = 0x1101;

        // Word areas by area code; each bit area (code) addresses the bits of a word area.
        private static readonly Dictionary<int, string> _Words = new Dictionary<int, string>();
        private static readonly Dictionary<int, string> _Bits = new Dictionary<int, string>();
        private const int AREA_TC_FLAG = 0x09;
        private int _NextNode;

        static FinsStandIn()
        {
            string[] names = { "CIO", "W", "H", "A" };
            for (int i = 0; i < 4; i++) { _Words[0xB0 + i] = names[i]; _Bits[0x30 + i] = names[i]; }
            _Words[0x82] = "D"; _Bits[0x02] = "D";
            _Words[0x98] = "E"; _Bits[0x0A] = "E";
            _Words[0x89] = "TC";
            for (int i = 0; i < 16; i++) { _Words[0xA0 + i] = "E" + i.ToString("X"); _Bits[0x20 + i] = "E" + i.ToString("X"); }
            for (int i = 0; i < 9; i++) { _Words[0x60 + i] = "E1" + i; _Bits[0xE0 + i] = "E1" + i; }
        }

        protected override int RequestLength(byte[] buf, int count)
        {
            return count < 8 ? 0 : 8 + BE(buf, 4, 4);
        }

        private static int BE(byte[] b, int idx, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++) v = (v << 8) | b[idx + i];
            return v;
        }

        private static void AddBE(List<byte> l, int v, int n)
        {
            for (int i = n - 1; i >= 0; i--) l.Add((byte)(v >> (8 * i)));
        }

        protected override byte[] Answer(byte[] req, bool udp)
        {
            var rep = new List<byte>();
            if (udp) return Fins(req, 0).ToArray();

            int cmd = BE(req, 8, 4);
            if (cmd == 0)
            {
                // Node-address request: give the client a node of 1..254.
                lock (this) { _NextNode = _NextNode % 254 + 1; }
                rep.AddRange(new byte[] { 0x46, 0x49, 0x4E, 0x53 });
                AddBE(rep, 16, 4); AddBE(rep, 1, 4); AddBE(rep, 0, 4);
                AddBE(rep, _NextNode, 4); AddBE(rep, 255, 4);
                return rep.ToArray();
            }
            List<byte> f = Fins(req, 16);
            rep.AddRange(new byte[] { 0x46, 0x49, 0x4E, 0x53 });
            AddBE(rep, 8 + f.Count, 4); AddBE(rep, 2, 4); AddBE(rep, 0, 4);
            rep.AddRange(f);
            return rep.ToArray();
        }

        /// <summary>
        /// Answers the FINS frame at req[idx..]: the response header has the addresses swapped and
        /// the SID echoed, then the command, the end code and the data.
        /// </summary>
        private List<byte> Fins(byte[] req, int idx)
        {
            var rep = new List<byte> { 0xC0, 0, 2, req[idx + 6], req[idx + 7], req[idx + 8], req[idx + 3], req[idx + 4], req[idx + 5], req[idx + 9], req[idx + 10], req[idx + 11] };
            var data = new List<byte>();
            int end = Execute(req, idx + 12, BE(req, idx + 10, 2), data);
            AddBE(rep, end, 2);
            if (end == 0) rep.AddRange(data);
            return rep;
        }

        private int Execute(byte[] req, int i, int cmd, List<byte> data)
        {
            int area, addr, bit, count;
            string dev;
            switch (cmd)
            {
                case 0x0101:    // memory read: words, or one byte per timer/counter flag
                    area = req[i]; addr = BE(req, i + 1, 2); count = BE(req, i + 4, 2);
                    for (int n = 0; n < count; n++)
                    {
                        if (area == AREA_TC_FLAG) data.Add((byte)Memory.GetWord("TCF", addr + n));
                        else if (_Words.TryGetValue(area, out dev)) AddBE(data, Memory.GetWord(dev, addr + n), 2);
                        else return ERR_AREA;
                    }
                    return 0;
                case 0x0102:    // memory write: words, or bits with a bit area code
                    area = req[i]; addr = BE(req, i + 1, 2); bit = req[i + 3]; count = BE(req, i + 4, 2);
                    i += 6;
                    for (int n = 0; n < count; n++)
                    {
                        if (_Words.TryGetValue(area, out dev)) { Memory.SetWord(dev, addr + n, BE(req, i, 2)); i += 2; }
                        else if (_Bits.TryGetValue(area, out dev)) SetBit(dev, addr + (bit + n) / 16, (bit + n) % 16, req[i++]);
                        else if (area == AREA_TC_FLAG) Memory.SetWord("TCF", addr + n, req[i++]);
                        else return ERR_AREA;
                    }
                    return 0;
                case 0x0104:    // multiple read: each item is its area code and its data
                    for (; i + 4 <= req.Length; i += 4)
                    {
                        area = req[i]; addr = BE(req, i + 1, 2); bit = req[i + 3];
                        data.Add((byte)area);
                        if (_Words.TryGetValue(area, out dev)) AddBE(data, Memory.GetWord(dev, addr), 2);
                        else if (_Bits.TryGetValue(area, out dev)) data.Add((byte)((Memory.GetWord(dev, addr) >> bit) & 1));
                        else if (area == AREA_TC_FLAG) data.Add((byte)Memory.GetWord("TCF", addr));
                        else return ERR_AREA;
                    }
                    return 0;
            }
            return ERR_AREA;
        }

        private void SetBit(string dev, int addr, int bit, int on)
        {
            int w = Memory.GetWord(dev, addr);
            Memory.SetWord(dev, addr, on != 0 ? w | (1 << bit) : w & ~(1 << bit));
        }
    }
}
