/*
 * Checks that communication settings written to one section of an INI-style file read back
 * unchanged, and still match after being carried by the client object built from them, while other
 * sections stay intact. It also checks how the Mitsubishi client orders device names, and how each
 * vendor and protocol pair moves a register bit by words.
 */
using System.Collections.Generic;
using System.IO;
using PLCLib;
using Xunit;

public class PLCLibTests
{
    [Theory]
    [InlineData(PLCComm.VenderNames.MITSUBISHI, PLCComm.ProtocolNames.MC3E)]
    [InlineData(PLCComm.VenderNames.MITSUBISHI, PLCComm.ProtocolNames.SLMP)]
    [InlineData(PLCComm.VenderNames.OMRON, PLCComm.ProtocolNames.FINS)]
    [InlineData(PLCComm.VenderNames.KEYENCE, PLCComm.ProtocolNames.MC3E)]
    [InlineData(PLCComm.VenderNames.KEYENCE, PLCComm.ProtocolNames.HiLink)]
    [InlineData(PLCComm.VenderNames.YOKOGAWA, PLCComm.ProtocolNames.PCLink)]
    public void CommParameterSurvivesFileAndClient(PLCComm.VenderNames vender, PLCComm.ProtocolNames protocol)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "[Other]\r\nKey=kept\r\n");
        // Each field is given a distinct value, so any field dropped or swapped on the way fails
        // the checks below.
        var prm = new CommParameter { Vender = vender, Protocol = protocol, IPAddress = "127.0.0.1", PortNumber = 1234, IsUDP = true, IsAscii = true, Timeout = 500, PCNumber = 3, ReqUnitIONumber = 0x3E0, DA1 = 7, CPUNumber = 2 };
        prm.WriteToFile(path, "PLCCommunication1");

        var back = new CommParameter();
        back.ReadFromFile(path, "PLCCommunication1");
        var copy = new CommParameter();
        // This second copy goes through CreatePLCObject and then GetFromObject, so every field
        // must also survive the client object.
        copy.GetFromObject(back.CreatePLCObject());
        foreach (var p in new[] { back, copy })
        {
            Assert.Equal(vender, p.Vender);
            Assert.Equal(protocol, p.Protocol);
            Assert.Equal("127.0.0.1:1234", p.IPAddress + ":" + p.PortNumber);
            Assert.True(p.IsUDP && p.IsAscii);
            Assert.Equal(new[] { 500, 3, 0x3E0, 7, 2 }, new[] { p.Timeout, p.PCNumber, p.ReqUnitIONumber, p.DA1, p.CPUNumber });
        }
        Assert.Equal("kept", new IniFileAccess(path).GetValueString("Other", "Key", ""));
        File.Delete(path);
    }

    [Fact]
    public void DeviceListSortsInDeviceOrder()
    {
        // X numbers are hex, so X2 (0x2) sorts before X1F (0x1F). D9 sorts before D100 by value,
        // not as text.
        var lst = new List<string> { "D100", "M20", "D9", "M3", "X1F", "X2" };
        lst.Sort(new PLC_Mc());
        // Device kinds come out as X, then M, then D.
        Assert.Equal(new[] { "X2", "X1F", "M3", "M20", "D9", "D100" }, lst.ToArray());
    }

    /// <summary>
    /// RemakeDeviceWord moves a register bit by whole words, keeping its bit.
    /// </summary>
    [Theory]
    [InlineData(PLCComm.VenderNames.MITSUBISHI, PLCComm.ProtocolNames.MC3E, "D100.3", "D00102.3")]
    [InlineData(PLCComm.VenderNames.MITSUBISHI, PLCComm.ProtocolNames.SLMP, "D100.3", "D00102.3")]
    [InlineData(PLCComm.VenderNames.KEYENCE, PLCComm.ProtocolNames.MC3E, "DM100.3", "DM00102.3")]
    [InlineData(PLCComm.VenderNames.KEYENCE, PLCComm.ProtocolNames.HiLink, "DM100.03", "DM00102.3")]
    [InlineData(PLCComm.VenderNames.YOKOGAWA, PLCComm.ProtocolNames.PCLink, "D20.2", "D00022.2")]
    public void RemakeDeviceWordMovesARegisterBitByWords(PLCComm.VenderNames vender, PLCComm.ProtocolNames protocol, string device, string moved)
    {
        // Only the vendor and protocol are set, and no connection is opened before
        // RemakeDeviceWord is called.
        var plc = new CommParameter { Vender = vender, Protocol = protocol }.CreatePLCObject();
        // For example, D100.3 moved by 2 gives D00102.3: the word number is padded to five digits
        // and the bit is kept. A HiLink bit written as .03 comes back as .3.
        Assert.Equal(moved, plc.RemakeDeviceWord(device, 2));
    }
}
