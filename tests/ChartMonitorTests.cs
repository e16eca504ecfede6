/*
 * Exercises the monitoring form and its dialogs through reflection on their private fields and
 * methods, and runs whole monitoring sessions against a StandIn server on a free loopback port.
 * WithSettings rewrites setting.ini and devinfo.ini in the startup folder, clears LogData, runs
 * the body and restores both files. Monitor opens frmMain, starts a run with mnuEdit1, pumps
 * messages until the first CSV in LogData holds two header lines and three records, then stops it
 * with mnuEdit2. Parallel runs are turned off because these tests share the startup folder's ini
 * files and LogData.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ChartMonitor;
using PLCLib;
using PlcStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ChartMonitorTests
{
    /// <summary>
    /// GetField returns null for an unknown name, so a misspelt field ends in a
    /// NullReferenceException, and the cast needs the field's exact type, for example bool for
    /// fRun.
    /// </summary>
    internal static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    /// <summary>
    /// Only non-public instance methods are found, and any exception thrown inside comes back
    /// wrapped in a TargetInvocationException.
    /// </summary>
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
            // The DataGridView indexer is [column, row], so this reads column 0 of the first four
            // rows, filled from the devinfo.ini in the startup folder.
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
            // The header row matches the loaded device list, so both records load: Count becomes 2
            // and the interval label shows 500ms.
            File.WriteAllText(path, "Interval,500\r\nTime,D00100,M00000,D00101,D00102\r\n0.000,1,0,1234,70000\r\n0.500,2,1,1235,70001\r\n");
            Assert.True((bool)Call(frm, "OpenLogDataFile", path));
            object logging = Field<object>(frm, "_Logging");
            Assert.Equal(2, Field<int>(logging, "Count"));
            Assert.Equal("500ms", Field<ToolStripStatusLabel>(frm, "stsInterval").Text);

            // Only M00000 becomes M00001, and that one column's mismatch is enough for the load to
            // be refused.
            File.WriteAllText(path, "Interval,500\r\nTime,D00100,M00001,D00101,D00102\r\n0.000,1,0,1234,70000\r\n0.500,2,1,1235,70001\r\n");
            Assert.False((bool)Call(frm, "OpenLogDataFile", path));
        }
        File.Delete(path);
    }

    [Fact]
    public void ViewOptionsAreKeptInHistory()
    {
        // Removing history.ini first makes the form start from its defaults, where mnuView7 is
        // checked.
        File.Delete(Path.Combine(Application.StartupPath, "history.ini"));
        var frm = new frmMain();
        Assert.True(Field<ToolStripMenuItem>(frm, "mnuView7").Checked);
        Field<ToolStripMenuItem>(frm, "mnuView7").PerformClick();
        Field<ToolStripMenuItem>(frm, "mnuView2_1").PerformClick();
        Field<ToolStripMenuItem>(frm, "mnuView5").PerformClick();
        // The second form sees these clicks only through history.ini, so the first one is shown
        // and closed before it is built.
        frm.Show();
        frm.Close();

        using (var next = new frmMain())
        {
            Assert.False(Field<ToolStripMenuItem>(next, "mnuView7").Checked);
            Assert.False(Field<Panel>(next, "pnlInfo").Visible);
            Assert.False(Field<ToolStripMenuItem>(next, "mnuView2_1").Checked);
            Assert.True(Field<ToolStripMenuItem>(next, "mnuView2_0").Checked);
            // The three clicks are expected to leave mnuView7 off with pnlInfo hidden, mnuView2_0
            // chosen instead of mnuView2_1, and opacity at 0.95.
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
        // The cases pin the limits: with FromMinToMax, 70000 or abc is refused and 1000 stays;
        // with Free, 70000 is accepted as 60000 and -5 as 250.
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
            // Joined into one string so that a failure shows address, port and timeout together.
            Assert.Equal("127.0.0.1:8501:1500", back.IPAddress + ":" + back.PortNumber + ":" + back.Timeout);
            Assert.True(back.IsAscii && back.IsUDP);
            Assert.True((bool)Call(frm, "IsInputOk"));
            // An empty port box alone is enough for IsInputOk to give false.
            Field<TextBox>(frm, "txtPort").Text = "";
            Assert.False((bool)Call(frm, "IsInputOk"));
        }
    }

    /// <summary>
    /// Runs body with setting.ini pointing line 0 at port and, when given, another devinfo.ini;
    /// the shipped files are put back afterwards.
    /// </summary>
    internal static void WithSettings(int port, string devinfo, Action<string> body, int vender = 0, int protocol = 0, int ascii = 0)
    {
        string dir = Application.StartupPath;
        string setting = Path.Combine(dir, "setting.ini"), dev = Path.Combine(dir, "devinfo.ini"), log = Path.Combine(dir, "LogData");
        string oldSetting = File.ReadAllText(setting), oldDev = File.ReadAllText(dev);
        try
        {
            // Replace changes every occurrence of each exact text, and does nothing where
            // setting.ini holds another value for that key.
            File.WriteAllText(setting, oldSetting.Replace("Port=5000", "Port=" + port).Replace("Vender=0", "Vender=" + vender).Replace("Protocol=0", "Protocol=" + protocol).Replace("Ascii=0", "Ascii=" + ascii));
            if (devinfo != null) File.WriteAllText(dev, devinfo);
            // Removing LogData makes Rows see only the files of this run.
            if (Directory.Exists(log)) Directory.Delete(log, true);
            body(log);
        }
        finally
        {
            // Runs even when body throws, so the shipped files come back after a failed assert;
            // LogData is not restored.
            File.WriteAllText(setting, oldSetting);
            File.WriteAllText(dev, oldDev);
        }
    }

    /// <summary>
    /// DoEvents lets the form's timers and handlers run on this thread; a timeout returns quietly
    /// and leaves the check to the caller's asserts.
    /// </summary>
    private static void Pump(int ms, Func<bool> until)
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();
        while (sw.ElapsedMilliseconds < ms && !until())
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
    }

    private static string[] Rows(string log)
    {
        if (!Directory.Exists(log)) return new string[0];
        string[] files = Directory.GetFiles(log, "*.csv");
        // Only the first CSV is read, and an empty array stands for no folder or no file yet.
        return files.Length == 0 ? new string[0] : File.ReadAllLines(files[0]);
    }

    /// <summary>
    /// Starts a run through the menu on line 0 of the given vendor, waits for three records, stops
    /// it and returns the CSV lines.
    /// </summary>
    internal static string[] Monitor(StandIn s, string devinfo, int vender = 0, int protocol = 0, int ascii = 0)
    {
        string[] rows = null;
        WithSettings(s.Port, devinfo, log =>
        {
            using (var frm = new frmMain())
            {
                frm.Show();
                Field<ToolStripMenuItem>(frm, "mnuEdit1").PerformClick();
                // Five lines are the Interval and Time rows plus three records, so rows[4] is the
                // third record.
                Pump(5000, () => Rows(log).Length >= 5);
                Field<ToolStripMenuItem>(frm, "mnuEdit2").PerformClick();
                Assert.False(Field<bool>(Field<object>(frm, "_Logging"), "fRun"));
                rows = Rows(log);
                frm.Close();
            }
        }, vender, protocol, ascii);
        return rows;
    }

    [Fact]
    public void MonitoringLogsTheStandInsValues()
    {
        using (var s = new Mc3EStandIn().Start(0))
        {
            // D101 0x1234 is expected to log as 1234, and D102/D103 0x1170/1 as 70000, which is 1
            // × 65536 + 0x1170 (4464).
            s.Memory.SetWord("D", 100, 1234);
            s.Memory.SetWord("M", 0, 1);
            s.Memory.SetWord("D", 101, 0x1234);
            s.Memory.SetWord("D", 102, 0x1170);
            s.Memory.SetWord("D", 103, 1);
            string[] rows = Monitor(s, null);
            Assert.True(rows.Length >= 5);
            // With devinfo null the shipped devinfo.ini stays, so its interval and device list
            // appear here.
            Assert.Equal("Interval,1000", rows[0]);
            Assert.Equal("Time,D00100,M00000,D00101,D00102", rows[1]);
            Assert.EndsWith(",1234,1,1234,70000", rows[4]);
        }
    }

    /// <summary>
    /// A line of each other vendor logs its items; memory is "DEV:NUM=VALUE;..." in the stand-in,
    /// items are "TYPE:DEVICE;...".
    /// </summary>
    [Theory]
    [InlineData(1, 0, 0, "D:100=321;W:10=8", "INT16:D100;BIT:W10.03", "Time,D00100,W010.03", ",321,1")]
    [InlineData(2, 2, 1, "DM:100=555;R:175=1;CTHC:1=77", "INT16:DM100;BIT:R1015;INT16:CTHC1", "Time,DM00100,R01015,CTHC1", ",555,1,77")]
    [InlineData(3, 0, 0, "D:1=999;I:20=1", "INT16:D1;BIT:I20", "Time,D00001,I00020", ",999,1")]
    public void OtherVendorLinesLogTheirItems(int vender, int protocol, int ascii, string memory, string items, string header, string tail)
    {
        // Vender 1 gets FinsStandIn, 2 HostLinkStandIn and any other PcLinkStandIn.
        StandIn standIn = vender == 1 ? new FinsStandIn() : vender == 2 ? (StandIn)new HostLinkStandIn() : new PcLinkStandIn();
        using (var s = standIn.Start(0))
        {
            foreach (string m in memory.Split(';'))
            {
                string[] f = m.Split(':', '=');
                // Item R1015 lands on point 175 of R in the host-link memory: 10 × 16 + 15.
                s.Memory.SetWord(f[0], int.Parse(f[1]), int.Parse(f[2]));
            }
            string[] it = items.Split(';');
            // Builds a devinfo.ini with a 250 ms interval and one [DataN] section per item.
            string devinfo = "[Common]\r\nInterval=250\r\nDataCount=" + it.Length + "\r\n";
            for (int i = 0; i < it.Length; i++)
            {
                devinfo += "[Data" + i + "]\r\nDataType=" + it[i].Split(':')[0] + "\r\nDevice=" + it[i].Split(':')[1] + "\r\n";
            }
            string[] rows = Monitor(s, devinfo, vender, protocol, ascii);
            Assert.Equal(header, rows[1]);
            Assert.EndsWith(tail, rows[4]);
        }
    }

    [Fact]
    public void TriggerGatesRowsAndAFailedOpenLeavesNoRun()
    {
        // Logging is held back until bit M1 reads 1.
        const string devinfo = "[Common]\r\nUseTrigger=1\r\nTrigType=BIT\r\nTrigDevice=M1\r\nTrigValue=1\r\nInterval=250\r\nDataCount=1\r\n[Data0]\r\nDataType=INT16\r\nDevice=D100\r\n";
        using (var s = new Mc3EStandIn().Start(0))
        {
            s.Memory.SetWord("D", 100, 42);
            WithSettings(s.Port, devinfo, log =>
            {
                using (var frm = new frmMain())
                {
                    frm.Show();
                    Field<ToolStripMenuItem>(frm, "mnuEdit1").PerformClick();
                    // The condition is never true, so a full second passes with M1 still 0, and no
                    // CSV may appear in that time.
                    Pump(1000, () => false);
                    Assert.Empty(Rows(log));
                    s.Memory.SetWord("M", 1, 1);
                    // Three lines are the two header rows plus the first record taken after M1 is
                    // set.
                    Pump(3000, () => Rows(log).Length >= 3);
                    Field<ToolStripMenuItem>(frm, "mnuEdit2").PerformClick();
                    string[] rows = Rows(log);
                    Assert.Equal(new[] { "Interval,250", "Time,D00100" }, new[] { rows[0], rows[1] });
                    Assert.EndsWith(",42", rows[2]);
                    frm.Close();
                }
            });
        }
        // The stand-in is gone, so opening the line fails.
        int closedPort;
        // Start(0) takes a free port and Dispose closes it, so the run below finds no listener
        // there.
        using (var s = new Mc3EStandIn().Start(0)) closedPort = s.Port;
        WithSettings(closedPort, null, log =>
        {
            using (var frm = new frmMain())
            {
                frm.Show();
                Field<ToolStripMenuItem>(frm, "mnuEdit1").PerformClick();
                Assert.False(Field<bool>(Field<object>(frm, "_Logging"), "fRun"));
                // The error label is expected to show a code containing 0x after the failed open.
                Assert.Contains("0x", Field<ToolStripStatusLabel>(frm, "stsError").Text);
                frm.Close();
            }
        });
    }
}
