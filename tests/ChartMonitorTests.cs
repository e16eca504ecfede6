using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ChartMonitor;
using PLCLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ChartMonitorTests
{
    internal static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    internal static object Call(object o, string name, params object[] args)
    {
        return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
    }

    [Fact]
    public void StartListsShippedDevicesAndLineSummary()
    {
        using (var frm = new frmMain())
        {
            var grid = Field<DataGridView>(frm, "dgvInfo");
            Assert.Equal(new object[] { "D00100", "M00000", "D00101", "D00102" }, new[] { grid[0, 0].Value, grid[0, 1].Value, grid[0, 2].Value, grid[0, 3].Value });
            Assert.Equal("三菱, TCP 127.0.0.1:5000", Field<ToolStripStatusLabel>(frm, "stsSetting").Text);
            Assert.True(Field<ToolStripMenuItem>(frm, "mnuEdit1").Enabled);
        }
    }

    [Fact]
    public void ReplayLoadsAllRecordsAndRefusesOtherDevices()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
        using (var frm = new frmMain())
        {
            File.WriteAllText(path, "Interval,500\r\nTime,D00100,M00000,D00101,D00102\r\n0.000,1,0,1234,70000\r\n0.500,2,1,1235,70001\r\n");
            Assert.True((bool)Call(frm, "OpenLogDataFile", path));
            object logging = Field<object>(frm, "_Logging");
            Assert.Equal(2, Field<int>(logging, "Count"));
            Assert.Equal("500ms", Field<ToolStripStatusLabel>(frm, "stsInterval").Text);

            File.WriteAllText(path, "Interval,500\r\nTime,D00100,M00001,D00101,D00102\r\n0.000,1,0,1234,70000\r\n0.500,2,1,1235,70001\r\n");
            Assert.False((bool)Call(frm, "OpenLogDataFile", path));
        }
        File.Delete(path);
    }

    [Fact]
    public void ViewOptionsAreKeptInHistory()
    {
        File.Delete(Path.Combine(Application.StartupPath, "history.ini"));
        var frm = new frmMain();
        Assert.True(Field<ToolStripMenuItem>(frm, "mnuView7").Checked);
        Field<ToolStripMenuItem>(frm, "mnuView7").PerformClick();
        Field<ToolStripMenuItem>(frm, "mnuView2_1").PerformClick();
        Field<ToolStripMenuItem>(frm, "mnuView5").PerformClick();
        frm.Show();
        frm.Close();

        using (var next = new frmMain())
        {
            Assert.False(Field<ToolStripMenuItem>(next, "mnuView7").Checked);
            Assert.False(Field<Panel>(next, "pnlInfo").Visible);
            Assert.False(Field<ToolStripMenuItem>(next, "mnuView2_1").Checked);
            Assert.True(Field<ToolStripMenuItem>(next, "mnuView2_0").Checked);
            Assert.Equal(0.95, next.Opacity, 2);
        }
        File.Delete(Path.Combine(Application.StartupPath, "history.ini"));
    }

    [Theory]
    [InlineData(InputInteger.LimitType.FromMinToMax, "70000", false, 1000)]
    [InlineData(InputInteger.LimitType.FromMinToMax, "abc", false, 1000)]
    [InlineData(InputInteger.LimitType.FromMinToMax, "500", true, 500)]
    [InlineData(InputInteger.LimitType.Free, "70000", true, 60000)]
    [InlineData(InputInteger.LimitType.Free, "-5", true, 250)]
    public void InputIntegerKeepsItsRange(InputInteger.LimitType limit, string text, bool accepted, int result)
    {
        using (var frm = new InputInteger("t", 1000, 250, 60000, limit))
        {
            ((TextBox)frm.Controls[0]).Text = text;
            Assert.Equal(accepted, frm.Accept());
            Assert.Equal(result, frm.ResultToINT32);
        }
    }

    [Fact]
    public void SetupDialogReturnsItsSettingsAndRefusesAnEmptyBox()
    {
        var prm = new CommParameter { Vender = PLCComm.VenderNames.KEYENCE, Protocol = PLCComm.ProtocolNames.HiLink, IsAscii = true, IsUDP = true, IPAddress = "127.0.0.1", PortNumber = 8501, Timeout = 1500 };
        using (var frm = new SetupComm(prm))
        {
            var back = frm.GetParameter();
            Assert.Equal(prm.Vender, back.Vender);
            Assert.Equal(prm.Protocol, back.Protocol);
            Assert.Equal("127.0.0.1:8501:1500", back.IPAddress + ":" + back.PortNumber + ":" + back.Timeout);
            Assert.True(back.IsAscii && back.IsUDP);
            Assert.True((bool)Call(frm, "IsInputOk"));
            Field<TextBox>(frm, "txtPort").Text = "";
            Assert.False((bool)Call(frm, "IsInputOk"));
        }
    }
}
