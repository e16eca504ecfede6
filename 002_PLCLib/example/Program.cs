using System;
using System.Collections.Generic;
using PLCLib;

namespace PlcExample
{
    /// <summary>
    /// PlcExample &lt;ini&gt; &lt;section&gt; [-log FILE] &lt;command&gt; [args]: runs one command on one line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The ini path, the section and a command are the least that is needed.
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: PlcExample <ini> <section> [-log FILE] read DEV N | write DEV V... | set DEV | reset DEV | inverse DEV | rread DEV... | rwrite DEV=V... | devices");
                return 1;
            }
            var prm = new CommParameter();
            prm.ReadFromFile(args[0], args[1]);
            PLCComm plc = prm.CreatePLCObject();
            // a indexes the first argument after the section, moved past "-log FILE" when that is
            // present.
            int a = 2;
            if (args[a] == "-log")
            {
                plc.IsLogging = true;
                plc.LogPath = args[a + 1];
                a += 2;
            }
            string cmd = args[a];
            // rest holds only the arguments after the command.
            var rest = new List<string>(args).GetRange(a + 1, args.Length - a - 1);

            int ret = plc.Open();
            if (ret == PLCComm.RET_OK)
            {
                ret = Run(plc, cmd, rest);
            }
            // Close runs whether Open or the command failed, and it does nothing when no socket
            // was opened.
            plc.Close();
            if (ret != PLCComm.RET_OK)
            {
                // Library codes are negative and print as two's complement: RET_RECV_TIMEOUT (-10)
                // prints "FFFFFFF6".
                Console.WriteLine("error 0x" + ret.ToString("X"));
                return 2;
            }
            return 0;
        }

        private static int Run(PLCComm plc, string cmd, List<string> rest)
        {
            short[] data;
            int ret;
            switch (cmd)
            {
                case "read":
                    // "read DEV N" reads N words starting at DEV.
                    data = new short[int.Parse(rest[1])];
                    ret = plc.ReadDeviceBlock(rest[0], data.Length, ref data);
                    if (ret == PLCComm.RET_OK) Print(plc, rest[0], data);
                    return ret;
                case "write":
                    data = rest.GetRange(1, rest.Count - 1).ConvertAll(short.Parse).ToArray();
                    return plc.WriteDeviceBlock(rest[0], data.Length, ref data);
                case "set":
                    return plc.SetBit(rest[0]);
                case "reset":
                    return plc.ResetBit(rest[0]);
                case "inverse":
                    return plc.InverseBit(rest[0]);
                case "rread":
                    data = new short[rest.Count];
                    ret = plc.ReadDeviceRandom(rest.ToArray(), data.Length, ref data);
                    if (ret == PLCComm.RET_OK)
                    {
                        for (int i = 0; i < data.Length; i++) Console.WriteLine(rest[i] + " " + data[i]);
                    }
                    return ret;
                case "rwrite":
                    // Each argument is DEV=V. "D0=12" gives the device "D0" and the value 12.
                    string[] devs = rest.ConvertAll(s => s.Split('=')[0]).ToArray();
                    data = rest.ConvertAll(s => short.Parse(s.Split('=')[1])).ToArray();
                    return plc.WriteDeviceRandom(devs, data.Length, ref data);
                case "devices":
                    foreach (var d in plc.GetAvailableDeviceInfo())
                    {
                        Console.WriteLine(d.Name + "\t" + (d.fBit ? "bit " : "") + (d.fWord ? "word " : "") + (d.fHex ? "hex " : "") + "\t" + d.Description);
                    }
                    return PLCComm.RET_OK;
            }
            Console.Error.WriteLine("unknown command: " + cmd);
            return PLCComm.RET_INVALID_ARGUMENT;
        }

        private static void Print(PLCComm plc, string dev, short[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                // The ushort cast shows a negative word as four hex digits, so -1 prints 0xFFFF.
                Console.WriteLine(plc.RemakeDeviceWord(dev, i) + " " + data[i] + " (0x" + ((ushort)data[i]).ToString("X4") + ")");
            }
        }
    }
}
