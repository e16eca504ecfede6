using System;
using System.IO;
using PLCLib;
using PlcStandIn;
using Xunit;

public class PlcClientTests
{
    /// <summary>
    /// A client of the given protocol opened on a stand-in, with the word device, the bit device's
    /// word and one of its points, and the point's mask in that word.
    /// </summary>
    internal static PLCComm Open(StandIn s, PLCComm.VenderNames vender, PLCComm.ProtocolNames protocol, bool ascii, bool udp)
    {
        var prm = new CommParameter { Vender = vender, Protocol = protocol, IPAddress = "127.0.0.1", PortNumber = s.Port, IsAscii = ascii, IsUDP = udp, Timeout = 2000 };
        PLCComm plc = prm.CreatePLCObject();
        Assert.Equal(PLCComm.RET_OK, plc.Open());
        return plc;
    }

    /// <summary>
    /// Block write and read back, SetBit/ResetBit/InverseBit seen in a word read, random write
    /// and random read.
    /// </summary>
    internal static void RunJobs(PLCComm plc, string word, string bitWord, string bit, int mask, string word2)
    {
        short[] data = { 1234, -2, 0x5678 };
        Assert.Equal(0, plc.WriteDeviceBlock(word, 3, ref data));
        var back = new short[3];
        Assert.Equal(0, plc.ReadDeviceBlock(word, 3, ref back));
        Assert.Equal(data, back);

        Bits(plc, bitWord, bit, mask);

        short[] rdata = { 77, 0x0F0F };
        Assert.Equal(0, plc.WriteDeviceRandom(new[] { word2, bitWord }, 2, ref rdata));
        var rback = new short[3];
        Assert.Equal(0, plc.ReadDeviceRandom(new[] { bitWord, word, word2 }, 3, ref rback));
        Assert.Equal(new short[] { 0x0F0F, 1234, 77 }, rback);
    }

    /// <summary>
    /// SetBit, InverseBit and ResetBit on a point, seen in a word read of the word that holds it.
    /// </summary>
    internal static void Bits(PLCComm plc, string bitWord, string bit, int mask)
    {
        var w = new short[1];
        Assert.Equal(0, plc.SetBit(bit));
        Assert.Equal(0, plc.ReadDeviceBlock(bitWord, 1, ref w));
        Assert.Equal(mask, w[0] & 0xFFFF);
        Assert.Equal(0, plc.InverseBit(bit));
        Assert.Equal(0, plc.ReadDeviceBlock(bitWord, 1, ref w));
        Assert.Equal(0, w[0]);
        Assert.Equal(0, plc.InverseBit(bit));
        Assert.Equal(0, plc.ResetBit(bit));
        Assert.Equal(0, plc.ReadDeviceBlock(bitWord, 1, ref w));
        Assert.Equal(0, w[0]);
    }

    [Theory]
    [InlineData(PLCComm.VenderNames.MITSUBISHI, PLCComm.ProtocolNames.MC3E, false, false)]
    [InlineData(PLCComm.VenderNames.MITSUBISHI, PLCComm.ProtocolNames.MC3E, true, false)]
    [InlineData(PLCComm.VenderNames.MITSUBISHI, PLCComm.ProtocolNames.MC3E, false, true)]
    [InlineData(PLCComm.VenderNames.MITSUBISHI, PLCComm.ProtocolNames.SLMP, false, false)]
    [InlineData(PLCComm.VenderNames.MITSUBISHI, PLCComm.ProtocolNames.SLMP, true, false)]
    [InlineData(PLCComm.VenderNames.MITSUBISHI, PLCComm.ProtocolNames.SLMP, false, true)]
    public void MitsubishiClientsWorkThroughTheStandIn(PLCComm.VenderNames vender, PLCComm.ProtocolNames protocol, bool ascii, bool udp)
    {
        using (var s = new Mc3EStandIn().Start(0))
        {
            PLCComm plc = Open(s, vender, protocol, ascii, udp);
            RunJobs(plc, "D100", "M16", "M19", 0x8, "D200");
            // X is numbered in hex in ASCII frames.
            Assert.Equal(0, plc.SetBit("X1A"));
            var w = new short[1];
            Assert.Equal(0, plc.ReadDeviceBlock("X10", 1, ref w));
            Assert.Equal(1 << 10, w[0]);
            plc.Close();
        }
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void KeyenceMcClientWorksThroughTheStandIn(bool ascii, bool udp)
    {
        using (var s = new Mc3EStandIn().Start(0))
        {
            PLCComm plc = Open(s, PLCComm.VenderNames.KEYENCE, PLCComm.ProtocolNames.MC3E, ascii, udp);
            RunJobs(plc, "DM100", "R1000", "R1015", 0x8000, "DM200");
            plc.Close();
            // R relays are X on the wire: channel 10 bit 15 is X175 (0xAF), the same in both modes.
            Assert.Equal(0, s.Memory.GetWord("X", 175));
            plc.Open();
            Assert.Equal(0, plc.SetBit("R1015"));
            plc.Close();
            Assert.Equal(1, s.Memory.GetWord("X", 175));
        }
    }

    [Fact]
    public void ErrorPathsAndFrameLog()
    {
        var plc = new CommParameter { IPAddress = "127.0.0.1", Timeout = 500 }.CreatePLCObject();
        var data = new short[1];
        Assert.Equal(PLCComm.RET_NOT_OPENED, plc.ReadDeviceBlock("D0", 1, ref data));
        using (var s = new Mc3EStandIn().Start(0))
        {
            plc.PortNumber = s.Port;
            string log = Path.GetTempFileName();
            plc.IsLogging = true;
            plc.LogPath = log;
            Assert.Equal(0, plc.Open());
            Assert.Equal(PLCComm.RET_INVALID_ARGUMENT, plc.ReadDeviceBlock("QQ0", 1, ref data));
            Assert.Equal(0, plc.ReadDeviceBlock("D0", 1, ref data));
            plc.Close();
            string[] lines = File.ReadAllLines(log);
            Assert.Equal(2, lines.Length);
            Assert.Contains("SEND 50 00", lines[0]);
            Assert.Contains("RECV D0 00", lines[1]);
            File.Delete(log);
        }
        // Nothing listens on the stand-in's port once it is stopped.
        Assert.NotEqual(0, plc.Open());
    }
}

public class FinsClientTests
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FinsClientWorksThroughTheStandIn(bool udp)
    {
        using (var s = new FinsStandIn().Start(0))
        {
            PLCComm plc = PlcClientTests.Open(s, PLCComm.VenderNames.OMRON, PLCComm.ProtocolNames.FINS, false, udp);
            PlcClientTests.RunJobs(plc, "D100", "W10", "W10.03", 0x8, "D200");
            plc.Close();
        }
    }

    /// <summary>
    /// FINS is binary only and host link ASCII only: Open refuses the other setting.
    /// </summary>
    [Theory]
    [InlineData(PLCComm.VenderNames.OMRON, PLCComm.ProtocolNames.FINS, true)]
    [InlineData(PLCComm.VenderNames.KEYENCE, PLCComm.ProtocolNames.HiLink, false)]
    public void OpenRefusesAFrameTheProtocolLacks(PLCComm.VenderNames vender, PLCComm.ProtocolNames protocol, bool ascii)
    {
        var plc = new CommParameter { Vender = vender, Protocol = protocol, IPAddress = "127.0.0.1", IsAscii = ascii }.CreatePLCObject();
        Assert.Equal(PLCComm.RET_PARAMETER_ERROR, plc.Open());
    }
}

public class HostLinkClientTests
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void HostLinkClientWorksThroughTheStandIn(bool udp)
    {
        using (var s = new HostLinkStandIn().Start(0))
        {
            PLCComm plc = PlcClientTests.Open(s, PLCComm.VenderNames.KEYENCE, PLCComm.ProtocolNames.HiLink, true, udp);
            PlcClientTests.RunJobs(plc, "DM100", "R1000", "R1015", 0x8000, "DM200");
            PlcClientTests.Bits(plc, "DM5", "DM5.03", 0x8);
            // Channel 1000 bit 2 is the 1001st word read from R00000, and written to it.
            s.Memory.SetWord("R", 1000 * 16 + 2, 1);
            var data = new short[1001];
            Assert.Equal(0, plc.ReadDeviceBlock("R0", 1001, ref data));
            Assert.Equal(4, data[1000]);
            data[1000] = 8;
            Assert.Equal(0, plc.WriteDeviceBlock("R0", 1001, ref data));
            Assert.Equal(1, s.Memory.GetWord("R", 1000 * 16 + 3));
            // The stand-in holds no digital trimmer, and its error reply comes back as its code.
            Assert.Equal(0xE0, plc.ReadDeviceBlock("AT0", 1, ref data));
            plc.Close();
        }
    }
}

public class PcLinkClientTests
{
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, false)]
    [InlineData(false, true)]
    public void PcLinkClientWorksThroughTheStandIn(bool ascii, bool udp)
    {
        using (var s = new PcLinkStandIn().Start(0))
        {
            PLCComm plc = PlcClientTests.Open(s, PLCComm.VenderNames.YOKOGAWA, PLCComm.ProtocolNames.PCLink, ascii, udp);
            PlcClientTests.RunJobs(plc, "D1", "I17", "I20", 0x8, "D10");
            PlcClientTests.Bits(plc, "D20", "D20.2", 0x4);
            // Y10320 is the fourth point of the word Y10317.
            Assert.Equal("Y10317", plc.AdjustWordDevice("Y10320"));
            Assert.Equal(0x8, plc.GetBitMaskData("Y10320"));
            Assert.True(plc.IsWordAvailable("Y10317"));
            PlcClientTests.Bits(plc, "Y10317", "Y10320", 0x8);
            // The stand-in refuses to write an input, and its code comes back.
            var data = new short[] { 1, 2 };
            Assert.Equal(PcLinkStandIn.ERR_DEVICE, plc.WriteDeviceRandom(new[] { "D1", "X10201" }, 2, ref data));
            plc.Close();
        }
    }
}
