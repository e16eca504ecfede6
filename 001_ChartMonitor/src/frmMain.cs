/*
 * Polls PLC devices on a worker task, logs each sample to CSV files and in-memory lists, and draws
 * those lists as a scrollable strip chart. The constructor reads window history, connection
 * settings and the device list; StartCommunication opens the used connections, starts two UI
 * timers and runs LoggingMainTask. The task and the UI share _Logging: the task appends samples
 * and clears them under _GraphLock, and ViewGraph reads them under the same lock. When not
 * polling, a dropped or opened CSV file replaces _Logging for replay. Closing stops polling and
 * then saves window and view options back to the history file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

using PLCLib;

namespace ChartMonitor {

	public partial class frmMain : Form {

    /// <summary>
    /// Run flags and sample buffers for one logging session. After each MakeRecordData, X holds one
    /// elapsed-seconds value per record and each Y[k] holds item k's value for the same records, so
    /// Count equals X.Count. Because this is a struct held in a field, members are changed in place
    /// through _Logging, and assigning a new value replaces the whole session.
    /// </summary>
    private struct LoggingStatus {
      /// <summary>
      /// The worker loop runs while this is true; clearing it makes LoggingMainTask leave at its
      /// next loop check.
      /// </summary>
      public bool fRun;
      /// <summary>
      /// True while the trigger condition keeps recording switched on; TmrComm_Tick turns the
      /// status label pink while it is set.
      /// </summary>
      public bool fRunLog;
      public Task tkMain;
      public DateTime StartTime;
      /// <summary>
      /// Milliseconds taken by the last round of reads across all connections, shown in the status
      /// bar.
      /// </summary>
      public Int32 Elapsed;
      /// <summary>
      /// CSV file for the current recording run; empty means the next trigger match must start a
      /// new file.
      /// </summary>
      public String Path;
      public Int32 Count;
      public List<Double> X;
      public List<Double>[] Y;

      /// <summary>
      /// Gives Y one empty series so X and Y are non-null before any Reset, which lets the graph
      /// code run before the first start.
      /// </summary>
      public void Initialize() {
        fRun = false;
        fRunLog = false;
        tkMain = null;
        StartTime = DateTime.Now;
        Elapsed = 0;
        Path = "";
        Count = 0;
        X = new List<double>();
        Y = new List<double>[1];
        Y[0] = new List<double>();
      }

      /// <summary>
      /// ItemCount is the total number of logged items across all connections, one Y series each,
      /// so Y[k] lines up with the k-th CSV value column.
      /// </summary>
      public void Reset(Int32 ItemCount) {
        fRun = false;
        fRunLog = false;
        tkMain = null;
        StartTime = DateTime.Now;
        Elapsed = 0;
        Path = "";
        Count = 0;
        X = new List<double>();
        Y = new List<double>[ItemCount];
        for(Int32 i=0; i<ItemCount; i++) {
          Y[i] = new List<double>();
        }
      }

      /// <summary>
      /// Empties the lists but keeps the Y array, so the series count set by Reset is unchanged.
      /// </summary>
      public void ClearData() {
        Count = 0;
        X.Clear();
        for(Int32 i=0; i<Y.Length; i++) {
          Y[i].Clear();
        }
      }

    };

    /// <summary>
    /// Drawing parameters rebuilt by GetGraphInfo before each redraw. VIdx, VDev, VBit and VClr are
    /// parallel arrays with one entry per shown series; VIdx holds the grid row, which is also the
    /// item and Y series index.
    /// </summary>
    private struct GraphInformation {
      public Int32 Count;
      public Int32 ViewCount;
      public Int32[] VIdx;
      public String[] VDev;
      public Boolean[] VBit;
      public Color[] VClr;
      /// <summary>
      /// Seconds per grid division, chosen from cmbXAxis.
      /// </summary>
      public Double XAxis;
      public Int32 YMin;
      public Int32 YMax;
      /// <summary>
      /// Plot rectangle written by __DrawXYAxis; __DrawData and __DrawScaleNumber read it, so the
      /// axes must be drawn first.
      /// </summary>
      public RectangleF AxisRC;
      /// <summary>
      /// While true, scrRec_ValueChanged ignores the ValueChanged events raised by code that
      /// adjusts the scrollbar.
      /// </summary>
      public Boolean fInvalid;
      /// <summary>
      /// Follow mode: set when the newest record lies in the last division of the view, so
      /// GetGraphInfo keeps moving the view to new data.
      /// </summary>
      public Boolean fViewLast;
      /// <summary>
      /// MaxCount is the number of records that fit across the 10 divisions; DivCount is the
      /// records per division.
      /// </summary>
      public Int32 MaxCount;
      public Int32 DivCount;
    };

    private readonly Brush GRP_BACKGROUND_COLOR = Brushes.Black;
    private readonly Color GRP_AXIS_LINE_COLOR = Color.White;
    private readonly Color GRP_SCALE_LINE_COLOR = Color.Gray;
    private readonly Brush GRP_SCALE_STRING_COLOR = Brushes.White;

    /// <summary>
    /// Connection sections are SETTING_SECTION plus the index, one per connection, and the
    /// connection count is clamped to MAX_CNN_COUNT, which matches the four connection menu items.
    /// </summary>
    private const string SETTING_FILE     = "setting.ini";
    private const string SETTING_SECTION  = "PLCCommunication";
    private const string SETTING_SEC_COUNT= "Common";
    private const string SETTING_KEY_COUNT= "Count";
    private const Int32  MAX_CNN_COUNT    = 4;

    private const string DEVICE_SETTING_FILE = "devinfo.ini";

    /// <summary>
    /// Keys of the history file that stores window bounds, window state and the view menu choices.
    /// </summary>
    private const string HISTORY_FILE     = "history.ini";
    private const string HIS_SEC_FORM     = "Form";
    private const string HIS_KEY_FRM_W    = "Width";
    private const string HIS_KEY_FRM_H    = "Height";
    private const string HIS_KEY_FRM_L    = "Left";
    private const string HIS_KEY_FRM_T    = "Top";
    private const string HIS_KEY_FRM_MIN  = "IsMinimized";
    private const string HIS_KEY_FRM_MAX  = "IsMaximized";
    private const string HIS_SEC_VIEW     = "View";
    private const string HIS_KEY_TOPMOST  = "IsTopMost";
    private const string HIS_KEY_STATUS_BAR ="IsStatusBar";
    private const string HIS_KEY_STS_COMM = "IsCommStatus";
    private const string HIS_KEY_STS_ERROR= "IsError";
    private const string HIS_KEY_STS_INTERVAL="IsInterval";
    private const string HIS_KEY_STS_TIME = "IsTime";
    private const string HIS_KEY_STS_SETTING="IsSetting";
    private const string HIS_KEY_OPACITY  = "Opacity";
    private const string HIS_KEY_DEV_INFO = "IsDevInfo";

    /// <summary>
    /// Bounds, in ms, offered by the sampling-interval dialog.
    /// </summary>
    private const Int32  MIN_INTERVAL     = 250;
    private const Int32  MAX_INTERVAL     = 60000;
    /// <summary>
    /// Opacity is stored in the history file as a whole percentage between 15 and 100; the Double
    /// forms are used by the View menu.
    /// </summary>
    private const Int32  MIN_OPACITY_I    = 15;
    private const Int32  MAX_OPACITY_I    = 100;
    private const Double MIN_OPACITY      = 0.15;
    private const Double MAX_OPACITY      = 1.00;

    private const String LOGDATA_DIR      = "LogData";

    /// <summary>
    /// The graph timer never fires faster than this, even when sampling is faster.
    /// </summary>
    private const Int32  MIN_GRAPH_REFRESH_TM  = 250;

    /// <summary>
    /// At most eight series are drawn, which also matches the eight bit lanes of height
    /// AxisRC.Height / 8.
    /// </summary>
    private const Int32  MAX_GRP_VIEW_COUNT    = 8;

    private const float  GRP_AXIS_LINE_WIDTH   = 1.0f;
    private const float  GRP_SCALE_LINE_WIDTH  = 0.5f;
    private const float  GRP_DATA_LINE_WIDTH   = 1.0f;
    private const Int32  GRP_X_SCALE_NUM       = 10;   // 横軸の目盛りの数
    private const Int32  GRP_Y_SCALE_NUM       = 8;    // 縦軸の目盛りの数
    /// <summary>
    /// Clamp limits for the plot margins computed in __DrawXYAxis.
    /// </summary>
    private const float  GRP_MIN_MARGIN_X      = 30;
    private const float  GRP_MAX_MARGIN_X      = 60;
    private const float  GRP_MIN_MARGIN_Y      = 20;
    private const float  GRP_MAX_MARGIN_Y      = 40;

    private const String __FONT_NAME      = "MS UI Gothic";
    private const float  __FONT_SIZE      = 9.0f;

    /// <summary>
    /// One connection object per configured connection; the array length is fixed here, while
    /// SetupCommunication may replace elements.
    /// </summary>
    private readonly PLCComm[] _PLC;
    private LoggingInformation _DevInfo;
    /// <summary>
    /// Per connection, the device names read in one random-read call; _ReadData holds the matching
    /// words, addressed later by an item's ConnectionIndex and DataIndex.
    /// </summary>
    private String[][]         _ReadDev;
    private Int16[][]          _ReadData;
    /// <summary>
    /// Bit i is set when connection i has at least one device to read; for example devices on
    /// connections 0 and 2 give 1 | 4 = 5.
    /// </summary>
    private Int32              _UseCnn;
    private LoggingStatus      _Logging;
    private GraphInformation   _GrpInfo;
    /// <summary>
    /// Held by the sampling task while it clears the samples and by ViewGraph while it reads them.
    /// </summary>
    private readonly Object    _GraphLock = new Object();

    /// <summary>
    /// Set while ViewDeviceInfo fills the grid so the grid change handlers do nothing.
    /// </summary>
    private Boolean _fViewing;
    /// <summary>
    /// Last bounds seen in the normal window state; these are saved instead of the current bounds
    /// so a window closed minimized or maximized reopens at its normal size.
    /// </summary>
    private Int32   _LastFormW;
    private Int32   _LastFormH;
    private Int32   _LastFormX;
    private Int32   _LastFormY;
    /// <summary>
    /// False until the first Activated event; it keeps construction-time combo and panel events
    /// from redrawing.
    /// </summary>
    private Boolean _f1stAct;
    /// <summary>
    /// Row whose View check tmrGrid_Tick will undo.
    /// </summary>
    private Int32   _RowIndexForView;

    /// <summary>
    /// Column order of dgvInfo: device name, View check box, line colour.
    /// </summary>
    private const Int32 COL_IDX_DEVICE = 0;
    private const Int32 COL_IDX_VIEW   = 1;
    private const Int32 COL_IDX_COLOR  = 2;

		/// <summary>
		/// Order matters here: history first for the window geometry, then the connection objects,
		/// and only then the device list, because CheckDeviceInfo validates each device against
		/// _PLC.
		/// </summary>
		public frmMain() {

			InitializeComponent();

      ReadHistory();

      IniFileAccess IniFile = new IniFileAccess(System.IO.Path.Combine(Application.StartupPath, SETTING_FILE));
			// A missing count means one connection; the clamp turns 0 into 1 and 6 into 4.
			Int32 iCount = IniFile.GetValueInt(SETTING_SEC_COUNT, SETTING_KEY_COUNT, 1);
			if(iCount < 1) {
				iCount = 1;
			}
			if(iCount > MAX_CNN_COUNT) {
				iCount = MAX_CNN_COUNT;
			}
			_PLC = new PLCComm[iCount];

			// Each visible submenu item's name ends in its connection index, which
			// MnuEdit0_0_Click parses.
			mnuEdit0_0.Visible = (iCount >= 1);
			mnuEdit0_1.Visible = (iCount >= 2);
			mnuEdit0_2.Visible = (iCount >= 3);
			mnuEdit0_3.Visible = (iCount >= 4);

			for(Int32 i=0; i<iCount; i++) {
				CommParameter param = new CommParameter();
				param.ReadFromFile(IniFile, SETTING_SECTION + i.ToString());
				if(i == 0) {
					// The status bar shows the summary of connection 0 only.
					stsSetting.Text = param.GetSummary();
				}
				_PLC[i] = param.CreatePLCObject();
			}

      ReadDeviceInfoFromFile(Path.Combine(Application.StartupPath, DEVICE_SETTING_FILE));
      ViewDeviceInfo();

      cmbXAxis.BeginUpdate();
      cmbXAxis.Items.Clear();
      // Item order must match the switch in GetGraphInfo that maps the selected index to seconds
      // per division.
      cmbXAxis.Items.Add(  "0.5s/div" );   // 0
      cmbXAxis.Items.Add(    "1s/div" );   // 1
      cmbXAxis.Items.Add(    "2s/div" );   // 2
      cmbXAxis.Items.Add(    "5s/div" );   // 3
      cmbXAxis.Items.Add(   "10s/div" );   // 4
      cmbXAxis.Items.Add(   "20s/div" );   // 5
      cmbXAxis.Items.Add(   "50s/div" );   // 6
      cmbXAxis.Items.Add(  "100s/div" );   // 7
      // Index 1 is 1 s/div, which agrees with XAxis below.
      cmbXAxis.SelectedIndex = 1;
      cmbXAxis.EndUpdate();
      _GrpInfo.XAxis = 1.0f;

      // Default vertical range is 0 to 4000, also shown in the two clickable labels.
      _GrpInfo.YMin =    0; lblMinY.Text = _GrpInfo.YMin.ToString();
      _GrpInfo.YMax = 4000; lblMaxY.Text = _GrpInfo.YMax.ToString();

      // Gives X and Y empty lists so the first ViewGraph call has something to read.
      _Logging.Initialize();

      _f1stAct = false;
		}

    /// <summary>
    /// Missing keys take the defaults, and negative sizes or positions fall back to them too, so a
    /// Left of -8 becomes 200.
    /// </summary>
    private void ReadHistory() {

      IniFileAccess IniFile = new IniFileAccess(System.IO.Path.Combine(Application.StartupPath, HISTORY_FILE));
      IniFile.ReadFile();

      Int32 val;

      val = IniFile.GetValueInt(HIS_SEC_FORM, HIS_KEY_FRM_W, 600);
      if(val < 0) { val = 600; }
      Width = val;
      _LastFormW = val;

      val = IniFile.GetValueInt(HIS_SEC_FORM, HIS_KEY_FRM_H, 400);
      if(val < 0) { val = 400; }
      Height = val;
      _LastFormH = val;

      val = IniFile.GetValueInt(HIS_SEC_FORM, HIS_KEY_FRM_L, 200);
      if(val < 0) { val = 200; }
      Left = val;
      _LastFormX = val;

      val = IniFile.GetValueInt(HIS_SEC_FORM, HIS_KEY_FRM_T, 200);
      if(val < 0) { val = 200; }
      Top = val;
      _LastFormY = val;

      // If both state flags are set, Maximized is applied second and wins.
      val = IniFile.GetValueInt(HIS_SEC_FORM, HIS_KEY_FRM_MIN, 0);
      if(val != 0) {
        WindowState = FormWindowState.Minimized;
      }

      val = IniFile.GetValueInt(HIS_SEC_FORM, HIS_KEY_FRM_MAX, 0);
      if(val != 0) {
        WindowState = FormWindowState.Maximized;
      }

      val = IniFile.GetValueInt(HIS_SEC_VIEW, HIS_KEY_TOPMOST, 0);
      bool f = (val!=0);
      TopMost = f; mnuView0.Checked = f;

      val = IniFile.GetValueInt(HIS_SEC_VIEW, HIS_KEY_STATUS_BAR, 1);
      f = (val!=0);
      stsApp.Visible = f; mnuView1.Checked = f;

      val = IniFile.GetValueInt(HIS_SEC_VIEW, HIS_KEY_STS_COMM, 1);
      f = (val!=0);
      stsConnection.Visible = f; mnuView2_0.Checked = f;

      val = IniFile.GetValueInt(HIS_SEC_VIEW, HIS_KEY_STS_ERROR, 1);
      f = (val!=0);
      stsError.Visible = f; mnuView2_1.Checked = f;

      val = IniFile.GetValueInt(HIS_SEC_VIEW, HIS_KEY_STS_INTERVAL, 1);
      f = (val!=0);
      stsInterval.Visible = f; mnuView2_2.Checked = f;

      val = IniFile.GetValueInt(HIS_SEC_VIEW, HIS_KEY_STS_TIME, 1);
      f = (val!=0);
      stsTime.Visible = f; mnuView2_3.Checked = f;

      val = IniFile.GetValueInt(HIS_SEC_VIEW, HIS_KEY_STS_SETTING, 1);
      f = (val!=0);
      stsSetting.Visible = f; mnuView2_4.Checked = f;

      // Stored percent is clamped before use; 5 becomes 15, giving opacity 0.15.
      val = IniFile.GetValueInt(HIS_SEC_VIEW, HIS_KEY_OPACITY, MAX_OPACITY_I);
      if(val < MIN_OPACITY_I) { val = MIN_OPACITY_I; }
      if(val > MAX_OPACITY_I) { val = MAX_OPACITY_I; }
      Opacity = (Double)val / 100.0;

      val = IniFile.GetValueInt(HIS_SEC_VIEW, HIS_KEY_DEV_INFO, 1);
      f = (val!=0);
      pnlInfo.Visible =f; mnuView7.Checked = f;
    }

    /// <summary>
    /// Saves the last normal bounds plus the current window state and menu check marks.
    /// </summary>
    private void WriteHistory() {

      IniFileAccess IniFile = new IniFileAccess(System.IO.Path.Combine(Application.StartupPath, HISTORY_FILE));
      // Reading first keeps any other keys already in the file, which WriteFile writes back with
      // the updated values.
      IniFile.ReadFile();  // 編集を開始する前に呼び出しておく

      IniFile.SetValue(HIS_SEC_FORM, HIS_KEY_FRM_W, _LastFormW);
      IniFile.SetValue(HIS_SEC_FORM, HIS_KEY_FRM_H, _LastFormH);
      IniFile.SetValue(HIS_SEC_FORM, HIS_KEY_FRM_L, _LastFormX);
      IniFile.SetValue(HIS_SEC_FORM, HIS_KEY_FRM_T, _LastFormY);
      IniFile.SetValue(HIS_SEC_FORM, HIS_KEY_FRM_MIN, WindowState==FormWindowState.Minimized ? 1 : 0);
      IniFile.SetValue(HIS_SEC_FORM, HIS_KEY_FRM_MAX, WindowState==FormWindowState.Maximized ? 1 : 0);

      IniFile.SetValue(HIS_SEC_VIEW, HIS_KEY_TOPMOST, TopMost?1:0);
      IniFile.SetValue(HIS_SEC_VIEW, HIS_KEY_STATUS_BAR, mnuView1.Checked?1:0);
      IniFile.SetValue(HIS_SEC_VIEW, HIS_KEY_STS_COMM, mnuView2_0.Checked?1:0);
      IniFile.SetValue(HIS_SEC_VIEW, HIS_KEY_STS_ERROR, mnuView2_1.Checked?1:0);
      IniFile.SetValue(HIS_SEC_VIEW, HIS_KEY_STS_INTERVAL, mnuView2_2.Checked?1:0);
      IniFile.SetValue(HIS_SEC_VIEW, HIS_KEY_STS_TIME, mnuView2_3.Checked?1:0);
      IniFile.SetValue(HIS_SEC_VIEW, HIS_KEY_STS_SETTING, mnuView2_4.Checked?1:0);
      // Rounded to a whole percent, so an opacity of 0.8500001 is stored as 85.
      Int32 val = (Int32)Math.Round(Opacity * 100.0);
      if(val < MIN_OPACITY_I) { val = MIN_OPACITY_I; }
      if(val > MAX_OPACITY_I) { val = MAX_OPACITY_I; }
      IniFile.SetValue(HIS_SEC_VIEW, HIS_KEY_OPACITY, val);
      IniFile.SetValue(HIS_SEC_VIEW, HIS_KEY_DEV_INFO, mnuView7.Checked?1:0);

      IniFile.WriteFile(); // 最後に保存を実施
    }

    /// <summary>
    /// Reloads the device list; the start menu item is enabled only when every device checks out
    /// against the current connections.
    /// </summary>
    private void ReadDeviceInfoFromFile(String path) {
      _DevInfo = LoggingInformation.ReadFromFile(path);

      mnuEdit1.Enabled = CheckDeviceInfo();

      stsInterval.Text = _DevInfo.Interval.ToString() + "ms";
    }

    /// <summary>
    /// Validates the device list and, as a side effect, rewrites each Device with the name returned
    /// by RemakeDevice and turns off IsView for every viewed item after the eighth. It returns
    /// false at the first bad item, leaving the items before it already rewritten. An item is bad
    /// when its connection index is out of range, its name cannot be remade, or its device kind
    /// does not match its data type (bit device for BIT, word device otherwise).
    /// </summary>
    private Boolean CheckDeviceInfo() {

      if(_DevInfo == null) {
        return false;
      }

      if(_DevInfo.Items.Count < 1) {
        return false;
      }

      // The trigger device passes the same checks as a logged item.
      if(_DevInfo.UseTrigger) {
        Int32 idx = _DevInfo.TriggerInfo.ConnectionIndex;
        if(idx < 0 || idx >= _PLC.Length) {
          return false;
        }
        String dev = _PLC[idx].RemakeDevice(_DevInfo.TriggerInfo.Device, 0);
        if(String.IsNullOrEmpty(dev)) {
          return false;
        }
        if(_DevInfo.TriggerInfo.DataType == DeviceInformation.DatType.BIT) {
          if(!_PLC[idx].IsBitDevice(dev)) {
            return false;
          }
        }
        else {
          if(!_PLC[idx].IsWordDevice(dev)) {
            return false;
          }
        }
        _DevInfo.TriggerInfo.Device = dev;
      }

      Int32 view_count = 0;
      foreach(DeviceInformation item in _DevInfo.Items) {
        Int32 idx = item.ConnectionIndex;
        if(idx < 0 || idx >= _PLC.Length) {
          return false;
        }
        String dev = _PLC[idx].RemakeDevice(item.Device, 0);
        if(String.IsNullOrEmpty(dev)) {
          return false;
        }
        if(item.DataType == DeviceInformation.DatType.BIT) {
          if(!_PLC[idx].IsBitDevice(dev)) {
            return false;
          }
        }
        else {
          if(!_PLC[idx].IsWordDevice(dev)) {
            return false;
          }
        }
        // With ten items marked for view, the ninth and tenth are hidden.
        if(item.IsView) {
          view_count++;
          if(view_count > MAX_GRP_VIEW_COUNT) {
            item.IsView = false;
          }
        }
        item.Device = dev;
      }

      return true;
    }

    /// <summary>
    /// Fills the grid with one row per item in item order, so a grid row index equals the item
    /// index used elsewhere.
    /// </summary>
    private void ViewDeviceInfo() {
      _fViewing = true;

      dgvInfo.Rows.Clear();
      if(_DevInfo != null) {
        // Rows.Add with a count of zero throws, hence the guard.
        if(_DevInfo.Items.Count > 0) {
          dgvInfo.Rows.Add(_DevInfo.Items.Count);
        }
        for(Int32 i=0; i<_DevInfo.Items.Count; i++) {
          dgvInfo[COL_IDX_DEVICE, i].Value = _DevInfo.Items[i].Device;
          dgvInfo[COL_IDX_VIEW,   i].Value = _DevInfo.Items[i].IsView;
          dgvInfo[COL_IDX_COLOR,  i].Style.BackColor  = _DevInfo.Items[i].LineColor;
          String ToolTipText;
          // A tooltip with device and name is set only when the item has a name.
          if(String.IsNullOrEmpty(_DevInfo.Items[i].Name)) {
            ToolTipText = "";
          }
          else {
            ToolTipText = _DevInfo.Items[i].Device + ", " + _DevInfo.Items[i].Name;
          }
          dgvInfo[COL_IDX_DEVICE, i].ToolTipText = ToolTipText;
          dgvInfo[COL_IDX_VIEW,   i].ToolTipText = ToolTipText;
          dgvInfo[COL_IDX_COLOR,  i].ToolTipText = ToolTipText;
        }
      }

      _fViewing = false;
    }

    #region 通信開始／停止処理
    /// <summary>
    /// Lets the user edit one connection, replaces its object, saves the section and reloads the
    /// device list so device names are validated against the new connection. Recorded data is
    /// cleared only when the vendor or protocol changed.
    /// </summary>
    private void SetupCommunication(Int32 idx) {

			PLCComm.VenderNames venderOld = _PLC[idx].VenderName;
			PLCComm.ProtocolNames protocolOld = _PLC[idx].ProtocolName;

			CommParameter param = new CommParameter();
			param.GetFromObject(_PLC[idx]);

			SetupComm frm = new SetupComm(param);
			if(frm.ShowDialog(this) == DialogResult.OK) {
				param = frm.GetParameter();
				_PLC[idx] = param.CreatePLCObject();

				// The summary shown is that of the connection just edited, whatever its index.
				stsSetting.Text = param.GetSummary();

				String SectionName = SETTING_SECTION + idx.ToString();
				String File = Path.Combine(Application.StartupPath, SETTING_FILE);
				param.WriteToFile(File, SectionName);

        ReadDeviceInfoFromFile(Path.Combine(Application.StartupPath, DEVICE_SETTING_FILE));

				if(venderOld != _PLC[idx].VenderName
				|| protocolOld != _PLC[idx].ProtocolName) {
					_Logging.ClearData();
				}
			}
		}

    /// <summary>
    /// Builds the per-connection read lists, sizes the sample buffers, creates the log folder,
    /// opens each used connection, starts both timers and finally launches the worker task. With
    /// item counts 2, 0 and 1 on three connections, _UseCnn becomes 5 and Y gets 3 series.
    /// </summary>
    private void StartCommunication() {
      if(_Logging.fRun) { return; }

      if(_DevInfo == null) { return; }

      Int32 Pow = 1;
      Int32 MaxItemCount = 0;
      Int32 ItemCount = 0;
      _ReadDev = new String[_PLC.Length][];
      _ReadData = new Int16[_PLC.Length][];
      _UseCnn  = 0;
      for(Int32 i=0; i<_PLC.Length; i++) {
        // ItemCount receives, by reference, the number of devices on connection i.
        _ReadDev[i] = _DevInfo.GetDeviceNames(i, _PLC[i], ref ItemCount);
        if(ItemCount > 0) {
          _ReadData[i] = new Int16[_ReadDev[i].Length];
          _UseCnn |= Pow;
        }
        Pow <<= 1;
        MaxItemCount += ItemCount;
      }
      // Nothing to read on any connection, so nothing is started.
      if(_UseCnn == 0) { return; }

      _Logging.Reset(MaxItemCount);

// ログ格納フォルダを生成 ---------------------------------------------------------

      try {
        // CreateDirectory does nothing when the folder already exists; failure to create it
        // cancels the start.
        Directory.CreateDirectory(Path.Combine(Application.StartupPath, LOGDATA_DIR));
      }
      catch {
        return;
      }

// 通信関連の処理 -----------------------------------------------------------------

      Pow = 1;
      for(Int32 i=0; i<_PLC.Length; i++) {
        if((_UseCnn & Pow) != 0) {
          // Only connections in the mask are opened; a non-zero return is treated as an error
          // code.
          Int32 iRet = _PLC[i].Open();
          if(iRet != 0) {
            SetErrorCode(iRet);
            // fRun is still false here, so StopCommunication only closes connections, stops timers
            // and returns.
            StopCommunication();
            return;
          }
        }
        Pow <<= 1;
      }

      // File drops are refused while polling; the drag handlers also check fRun.
      AllowDrop = false;

// 描画関連の初期化 ---------------------------------------------------------------

      _GrpInfo.Count = 0;

      // For example a 100 ms interval gives a 250 ms redraw timer, and 1000 ms gives 1000 ms.
      tmrGraph.Interval = (_DevInfo.Interval<MIN_GRAPH_REFRESH_TM) ? MIN_GRAPH_REFRESH_TM : _DevInfo.Interval;

      tmrGraph.Start();

      // Draws the empty axes at once, before any sample exists.
      ViewGraph(true);
    
// 取得処理を別スレッドで開始する ---------------------------------------------------
      
      _Logging.fRun = true;
      _Logging.fRunLog = false;

      stsConnection.Text = "通信中";
      stsConnection.BackColor = Color.Lime;
      // tmrComm refreshes the connection colour and the read time in the status bar.
      tmrComm.Start();

      // The task starts only after fRun is true; otherwise its while loop would end at once.
      _Logging.tkMain = Task.Run(() => {
        LoggingMainTask();
      });
    }

    /// <summary>
    /// Closes every connection and stops both timers; when the task is running it also clears fRun
    /// and waits for the task. It is called from the UI and, through Invoke, from the worker task.
    /// </summary>
    private void StopCommunication() {

			for(Int32 i=0; i<_PLC.Length; i++) {
				_PLC[i].Close();
			}

      tmrComm.Stop();
      tmrGraph.Stop();

      AllowDrop = true;

      // The status reset below happens only when a session was running.
      if(!_Logging.fRun) {
        return;
      }

      _Logging.fRun = false;
      // Wait returns after 3000 ms even if the task has not finished; the null check skips it when
      // no task exists.
      _Logging.tkMain?.Wait(3000);

      _Logging.fRunLog = false;

      stsConnection.Text = "通信停止";
      stsConnection.BackColor = SystemColors.Control;
      stsTime.Text = "---";
    }
    #endregion

    #region エラーコード関連
    /// <summary>
    /// Zero means no error and leaves the label alone; other codes show as eight hex digits, for
    /// example 0xC059 as 0x0000C059.
    /// </summary>
    private void SetErrorCode(Int32 err) {
      if(err != 0) {
        stsError.Text = " エラーコード： 0x" + err.ToString("X8");
      }
    }

    private void ClearErrorCode() {
      stsError.Text = " エラーコード： ---";
    }
    #endregion

    #region データ取得タスク
    /// <summary>
    /// Worker loop: wait until LimitTime, read every connection, evaluate the trigger, open or roll
    /// over the CSV file, append one record, then compute the next LimitTime. The schedule is
    /// anchored to StartTime, so with a 100 ms interval the sixth record is due at StartTime + 500
    /// ms however long earlier reads took. Every UI change goes through Invoke, and any failure
    /// stops communication and ends the loop.
    /// </summary>
    private void LoggingMainTask() {

      DateTime BeforeTime;
      DateTime CurrentTime;
      DateTime LimitTime;
      TimeSpan TimeSpan;

      Int32 RecCount = 0;
      Int32 FileCount = 0;
      bool fMatch;
      Int16 RetData0, RetData1;

      Int32 Trig = 0;
      Int32 iRet;

			String DirectoryPath = Path.Combine(Application.StartupPath, LOGDATA_DIR);
			String FileName = "";

      if(_DevInfo == null) {
        return;
      }
      if(_ReadDev == null) {
        return;
      }
      if(_ReadData == null) {
        return;
      }

      // Yields briefly before the first pass.
      System.Threading.Thread.Sleep(1);

      // The first pass runs at once.
      LimitTime = DateTime.Now;

      while(_Logging.fRun) {

        try {
          CurrentTime = DateTime.Now;

          // Polls in 1 ms steps until the next sample is due.
          if(CurrentTime < LimitTime) {
            Task.Delay(1).Wait();
            continue;
          }

          BeforeTime = CurrentTime;

// データ取得コマンドを実施する ------------------------------------------

          Boolean fErr = false;
          // One random read per connection that has devices; the first failure shows its code,
          // stops communication and ends the loop.
          for(Int32 i=0; i<_PLC.Length; i++) {
            if(_ReadDev[i].Length != 0) {
              iRet = _PLC[i].ReadDeviceRandom(_ReadDev[i], _ReadDev[i].Length, ref _ReadData[i]);
              if(iRet != 0) {
                // Invoke runs these on the UI thread, which owns the status labels and timers.
                Invoke(new Action<Int32>(SetErrorCode), iRet);
                Invoke(new System.Windows.Forms.MethodInvoker(StopCommunication));
                fErr = true;
                break;
              }
            }
          }
          if(fErr) { break; }

          // Read time floored to whole milliseconds, so 12.7 ms is shown as 12.
          TimeSpan = DateTime.Now.Subtract(BeforeTime);
          _Logging.Elapsed = (Int32)Math.Round(Math.Floor(TimeSpan.TotalMilliseconds));

// データ格納判定 -----------------------------------------------------------

          if(_DevInfo.UseTrigger) {
						// The trigger value comes from the same read buffer as the logged items.
						RetData0 = _ReadData[_DevInfo.TriggerInfo.ConnectionIndex][_DevInfo.TriggerInfo.DataIndex];
            // Types comparing at or above INT32 take a second word from the following index.
            if(_DevInfo.TriggerInfo.DataType >= DeviceInformation.DatType.INT32) {
              RetData1 = _ReadData[_DevInfo.TriggerInfo.ConnectionIndex][_DevInfo.TriggerInfo.DataIndex + 1];
            }
            else {
              RetData1 = 0;
            }
            switch(_DevInfo.TriggerInfo.DataType) {
              // For a BIT trigger the word is masked, so word 0x0024 with mask 0x0004 gives 4,
              // which is non-zero.
              case DeviceInformation.DatType.BIT:    Trig =  RetData0; Trig &= _DevInfo.TriggerInfo.BitMask; break;
              case DeviceInformation.DatType.INT16:  Trig =  RetData0; break;
              case DeviceInformation.DatType.UINT16: Trig =  DataConvert.S2U(RetData0); break;
              case DeviceInformation.DatType.BCD16:{
                  Int16 i16Val = 0;
                  // A word that fails BCD conversion gives a trigger value of 0.
                  if(DataConvert.BCD2BIN(RetData0, ref i16Val)) {
                    Trig =  i16Val;
                  }
                  else {
                    Trig = 0;
                  }
                }
                break;
              case DeviceInformation.DatType.INT32:
              // UINT32 keeps the same 32 bits in the Int32 trigger value.
              case DeviceInformation.DatType.UINT32: Trig =  DataConvert.Word2DoubleWord(RetData0, RetData1); break;
              case DeviceInformation.DatType.BCD32:{
                  Int32 i32Val = 0;
                  Trig = DataConvert.Word2DoubleWord(RetData0, RetData1);
                  if(DataConvert.BCD2BIN(Trig, ref i32Val)) {
                    Trig =  i32Val;
                  }
                  else {
                    Trig = 0;
                  }
                }
                break;
                default:  Trig =  0; break;
            }
            // Compare decides whether this sample meets the trigger condition.
            fMatch = _DevInfo.Compare(Trig);
          }
          else {
            // Without a trigger every sample is recorded.
            fMatch = true;
          }

// 保存開始／停止制御 -------------------------------------------------------

          if(!_Logging.fRunLog){
            // A match while not recording starts recording; if no file is open, the buffers are
            // cleared and a new file name is made from the sample time in yyyyMMdd_HHmmss form.
            if(fMatch) {
              if(String.IsNullOrEmpty(_Logging.Path)) {
                // The lock keeps ViewGraph from reading the lists while they are cleared.
                lock(_GraphLock) { _Logging.ClearData(); }
                _Logging.StartTime = BeforeTime;
                // Resetting the graph count makes the next GetGraphInfo see a change and redraw.
                _GrpInfo.Count = 0;
                FileName = BeforeTime.ToString("yyyyMMdd_HHmmss");
                _Logging.Path = Path.Combine(DirectoryPath, FileName + ".csv");
                RecCount = 0;
              }
              _Logging.fRunLog = true;
            }
          }
          else if(!fMatch) {
            // When the condition stops matching, the path is cleared so the next match opens a new
            // file.
            _Logging.Path = "";
            _Logging.fRunLog = false;
          }

// 保存ファイル切り替え

          if(!String.IsNullOrEmpty(_Logging.Path) && !File.Exists(_Logging.Path)) {
            // A path whose file does not exist yet, either a new run or a rollover name, clears
            // the buffers and writes a header first. The first file starts its time axis at this
            // sample; a rollover file starts at the scheduled LimitTime, so its times restart near
            // zero.
            lock(_GraphLock) { _Logging.ClearData(); }
            if(FileCount == 0) {
              _Logging.StartTime = BeforeTime;
            }
            else {
              _Logging.StartTime = LimitTime;
            }
            _GrpInfo.Count = 0;
            RecCount = 0;
            // A header that cannot be written stops communication.
            if(!MakeHeaderData()) {
              Invoke(new System.Windows.Forms.MethodInvoker(StopCommunication));
              break;
            }
          }

// ----------------

          if(fMatch || _Logging.fRunLog) {
            // Appends one CSV row and one entry to each buffer; a failed write stops
            // communication.
            if(!MakeRecordData(BeforeTime)) {
              Invoke(new System.Windows.Forms.MethodInvoker(StopCommunication));
              break;
            }
            RecCount++;
            // After MaxRecordCount records the next name gets a suffix, so with 1000 records per
            // file the 1001st record goes to name_1.csv; that file does not exist yet, which
            // triggers the header and reset above on the next pass.
            if(RecCount >= _DevInfo.MaxRecordCount) {
              FileCount++;
              _Logging.Path = Path.Combine(DirectoryPath, FileName + "_" + FileCount.ToString() + ".csv");
            }
          }

// 待ち時間計算 ------------------------------------------------------------

          if(RecCount > 0) {
            // Next due time; with StartTime t0, a 200 ms interval and 3 records, it is t0 + 600
            // ms.
            LimitTime = _Logging.StartTime.AddMilliseconds(_DevInfo.Interval * RecCount);
            // An overdue schedule makes the next pass run without waiting; at a rollover LimitTime
            // becomes now, which the new file then takes as its StartTime.
            if(DateTime.Now >= LimitTime) {
              Task.Delay(1);
              if(RecCount >= _DevInfo.MaxRecordCount) {
                LimitTime = DateTime.Now;
              }
            }
          }
          else {
            // While nothing is recorded, for example while waiting for the trigger, polling
            // repeats one interval after this pass began.
            LimitTime = BeforeTime.AddMilliseconds(_DevInfo.Interval);
          }
        }
        catch  {
          // Any exception in a pass stops communication and ends the loop.
          Invoke(new System.Windows.Forms.MethodInvoker(StopCommunication));
          break;
        }
      }
    }

    /// <summary>
    /// Writes the two header lines that OpenLogDataFile checks: "Interval,&lt;ms&gt;" and "Time"
    /// followed by one column per item. Items whose connection index is beyond the connection array
    /// are left out, the same rule MakeRecordData uses.
    /// </summary>
    private Boolean MakeHeaderData() {
      StringBuilder sb = new StringBuilder();

      sb.Append("Interval," + _DevInfo.Interval.ToString() + "\r\n");

      sb.Append("Time");
			foreach(DeviceInformation Item in _DevInfo.Items) {
				if(Item.ConnectionIndex < _PLC.Length) {
					sb.Append("," + Item.Device);
				}
			}
			sb.Append("\r\n");

      try {
        File.AppendAllText(_Logging.Path, sb.ToString());
      }
      catch {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Builds one CSV row: seconds since StartTime with three decimals (1.5 s is written as 1.500),
    /// then one value per item. It also adds the unrounded seconds to X and each value to
    /// Y[ItemIdx].
    /// </summary>
    private Boolean MakeRecordData(DateTime tm) {
      StringBuilder sb = new StringBuilder();

      TimeSpan ElaTime = tm.Subtract(_Logging.StartTime);
      Double Sec = ElaTime.TotalSeconds;

      sb.Append(Sec.ToString("F3"));
      _Logging.X.Add(Sec);

      Int16 RetData0, RetData1 = 0;
      // ItemIdx counts only included items, so Y[ItemIdx] matches the CSV column order.
      Int32 ItemIdx = 0;
			foreach(DeviceInformation Item in _DevInfo.Items) {
				if(Item.ConnectionIndex < _PLC.Length) {
					RetData0 = _ReadData[Item.ConnectionIndex][Item.DataIndex];
					if(Item.DataType >= DeviceInformation.DatType.INT32) {
            RetData1 = _ReadData[Item.ConnectionIndex][Item.DataIndex + 1];
          }
					switch(Item.DataType) {
						// 値がTrueの場合はビットマスクで論理積をとる
						case DeviceInformation.DatType.BIT:
							// BIT values are recorded as 1 when any masked bit is set, otherwise
							// 0.
							if((RetData0 & Item.BitMask) != 0) {
								sb.Append(",1");
								_Logging.Y[ItemIdx].Add(1);
							}
							else {
								sb.Append(",0");
								_Logging.Y[ItemIdx].Add(0);
							}
							break;
						// 値を符号付で表示
						case DeviceInformation.DatType.INT16:
							sb.Append(","+RetData0.ToString());
							_Logging.Y[ItemIdx].Add(RetData0);
							break;
						// 値を符号なしで表示
						case DeviceInformation.DatType.UINT16:
							// The word is converted to UInt16 by DataConvert.S2U before recording.
							UInt16 u16val = DataConvert.S2U(RetData0);
							sb.Append(","+u16val.ToString());
							_Logging.Y[ItemIdx].Add(u16val);
							break;
            case DeviceInformation.DatType.BCD16:
              Int16 bcd16val = 0;
              // A word that fails BCD conversion is recorded as 0.
              if(!DataConvert.BCD2BIN(RetData0, ref bcd16val)) {
                bcd16val = 0;
              }
              sb.Append(","+bcd16val.ToString());
              _Logging.Y[ItemIdx].Add(bcd16val);
              break;
						// 値を符号付で表示
						case DeviceInformation.DatType.INT32:
							Int32 val32 = DataConvert.Word2DoubleWord(RetData0, RetData1);
							sb.Append(","+val32.ToString());
							_Logging.Y[ItemIdx].Add(val32);
							break;
						// 値を符号なしで表示
						case DeviceInformation.DatType.UINT32:
							UInt32 u32val = DataConvert.S2U(DataConvert.Word2DoubleWord(RetData0, RetData1));
							sb.Append(","+u32val.ToString());
							_Logging.Y[ItemIdx].Add(u32val);
							break;
            case DeviceInformation.DatType.BCD32:
              Int32 bcd32val = 0;
              if(!DataConvert.BCD2BIN(DataConvert.Word2DoubleWord(RetData0, RetData1), ref bcd32val)) {
                bcd32val = 0;
              }
              sb.Append(","+bcd32val.ToString());
              _Logging.Y[ItemIdx].Add(bcd32val);
              break;
						//	それ以外の全てはありえない
						default:
							// An unknown type makes the method return false, and the caller stops
							// communication.
							return false;
					}
					ItemIdx++;
				}
			}
      sb.Append("\r\n");

      // Count is the record count used by the graph and the scrollbar code.
      _Logging.Count++;

      try {
        File.AppendAllText(_Logging.Path, sb.ToString());
      }
      catch {
        return false;
      }

      return true;
    }
    #endregion

    #region グラフ描画処理
    /// <summary>
    /// Redraws the chart into a new bitmap under _GraphLock. GetGraphInfo returns true when the
    /// record count changed; the graph timer passes false so unchanged data is not redrawn, while
    /// user actions pass true to force a redraw.
    /// </summary>
    private void ViewGraph(bool fRefresh) {
      lock(_GraphLock) {
        // 描画情報取得
        bool fImgInvalid;

        fImgInvalid = GetGraphInfo();
        if(!fImgInvalid && !fRefresh) {
          return;
        }

        Bitmap bmpDraw;
        try {
          // The Bitmap constructor throws for a zero width or height, for example when the picture
          // has no area, and then nothing is drawn.
          bmpDraw = new Bitmap(picGraph.Width, picGraph.Height);
        }
        catch {
          return;
        }

        Graphics gDraw;
        gDraw = Graphics.FromImage(bmpDraw);
        gDraw.FillRectangle(GRP_BACKGROUND_COLOR, 0, 0, bmpDraw.Width, bmpDraw.Height);

        // Drawn first because it sets AxisRC for the later steps.
        __DrawXYAxis(gDraw);

        // Data and labels need at least one shown series and at least two records.
        if(_GrpInfo.ViewCount > 0 && _Logging.Count > 1) {
          __DrawData(gDraw);
          __DrawScaleNumber(gDraw);
        }

        gDraw.Dispose();

        // The previous image is disposed before being replaced.
        if(picGraph.Image != null) {
          picGraph.Image.Dispose();
        }
        picGraph.Image = bmpDraw;
      }
    }

    /// <summary>
    /// Rebuilds _GrpInfo from the grid, the combo box and the record count, then sets up the
    /// scrollbar. fInvalid is true throughout so the ValueChanged events caused here are ignored.
    /// Returns true when the record count changed since the last call.
    /// </summary>
    private bool GetGraphInfo() {
      Int32 i;
      bool fRet = false;

      // ここで、グラフ表示用の構造体を更新する
      Int32 idx = 0;

      if(_DevInfo == null) {
        return false;
      }

      _GrpInfo.fInvalid = true;
      if(_GrpInfo.Count != _Logging.Count) {
        fRet = true;
      }
      _GrpInfo.Count = _Logging.Count;
      _GrpInfo.ViewCount = 0;
      for(i=0; i<dgvInfo.RowCount; i++) {
        // The grid's View cell, not IsView, decides which series are drawn.
        if((Boolean)dgvInfo[COL_IDX_VIEW, i].Value == true) {
          _GrpInfo.ViewCount++;
        }
      }
      if(_GrpInfo.ViewCount < 1) {
        // With no series shown the arrays get length one and drawing is skipped because ViewCount
        // is 0.
        _GrpInfo.VIdx = new Int32[1];
        _GrpInfo.VDev = new String[1];
        _GrpInfo.VBit = new bool[1];
        _GrpInfo.VClr = new Color[1];
      }
      else {
        _GrpInfo.VIdx = new Int32[_GrpInfo.ViewCount];
        _GrpInfo.VDev = new String[_GrpInfo.ViewCount];
        _GrpInfo.VBit = new bool[_GrpInfo.ViewCount];
        _GrpInfo.VClr = new Color[_GrpInfo.ViewCount];
        for(i=0; i<dgvInfo.RowCount; i++) {
          if((Boolean)dgvInfo[COL_IDX_VIEW, i].Value == true) {
            _GrpInfo.VIdx[idx] = i;
            _GrpInfo.VDev[idx] = _DevInfo.Items[i].Device;
            // BIT items and items flagged IsDigital have VBit set and are drawn as steps.
            if(_DevInfo.Items[i].DataType == DeviceInformation.DatType.BIT || _DevInfo.Items[i].IsDigital) {
              _GrpInfo.VBit[idx] = true;
            }
            else {
              _GrpInfo.VBit[idx] = false;
            }
            _GrpInfo.VClr[idx] = dgvInfo[COL_IDX_COLOR, i].Style.BackColor;
            idx++;
          }
        }
      }

      // Combo index to seconds per division, in the same order the constructor added the items.
      _GrpInfo.XAxis = 1.0f;
      switch(cmbXAxis.SelectedIndex) {
        case 0:    _GrpInfo.XAxis =   0.5f; break;
        case 1:    _GrpInfo.XAxis =   1.0f; break;
        case 2:    _GrpInfo.XAxis =   2.0f; break;
        case 3:    _GrpInfo.XAxis =   5.0f; break;
        case 4:    _GrpInfo.XAxis =  10.0f; break;
        case 5:    _GrpInfo.XAxis =  20.0f; break;
        case 6:    _GrpInfo.XAxis =  50.0f; break;
        case 7:    _GrpInfo.XAxis = 100.0f; break;
        default:   _GrpInfo.XAxis =   1.0f; break;
      }

      // Records across the 10 divisions; at 1 s/div and 100 ms this is 10000 / 100 = 100 with
      // DivCount 10, and at 0.5 s/div and 300 ms it is ceil(16.7) = 17 with DivCount 1.
      _GrpInfo.MaxCount = (Int32)Math.Ceiling(_GrpInfo.XAxis * 1000 * 10 / _DevInfo.Interval);
      _GrpInfo.DivCount = _GrpInfo.MaxCount / GRP_X_SCALE_NUM;

      // With fewer records than fit in one view the scrollbar is parked at 0 and disabled.
      if(_GrpInfo.Count < _GrpInfo.MaxCount) {
        scrRec.Value = 0;
        scrRec.Maximum = _GrpInfo.Count;
        scrRec.SmallChange = _GrpInfo.Count;
        scrRec.LargeChange = _GrpInfo.Count;
        scrRec.Enabled = false;
      }
      else {
        // SmallChange steps one division and LargeChange one full view.
        scrRec.Maximum = _GrpInfo.Count - 1;
        scrRec.SmallChange = _GrpInfo.DivCount;
        scrRec.LargeChange = _GrpInfo.MaxCount;
        scrRec.Enabled = true;
        if(_Logging.fRunLog && _GrpInfo.fViewLast) {
          _GrpInfo.fInvalid = true;
          // Follow mode places the newest record in the tenth division; with 250 records and
          // DivCount 10 the view starts at record 160.
          idx = _GrpInfo.Count - _GrpInfo.DivCount * 9;
          if(idx > scrRec.Maximum) { idx = scrRec.Maximum; }
          scrRec.Value = idx;
          _GrpInfo.fInvalid = false;
        }
      }
      _GrpInfo.fInvalid = false;

      return fRet;
    }

    /// <summary>
    /// Margins are width/12 clamped to 30..60 on both sides and height/10 clamped to 20..40 at top
    /// and bottom. For a 548 x 368 picture this gives a plot at (45.7, 36.8) of size 456.7 x 294.4.
    /// Draws nine dashed vertical and seven dashed horizontal interior lines, then the solid frame.
    /// </summary>
    private void __DrawXYAxis(Graphics g) {

      RectangleF rc = new RectangleF();
      rc.Width = g.VisibleClipBounds.Width / 12; if(rc.Width < GRP_MIN_MARGIN_X) { rc.Width = GRP_MIN_MARGIN_X; }; if(rc.Width > GRP_MAX_MARGIN_X) { rc.Width = GRP_MAX_MARGIN_X; }
      rc.Width = g.VisibleClipBounds.Width - rc.Width - rc.Width;
      rc.X = g.VisibleClipBounds.Width / 12; if(rc.X < GRP_MIN_MARGIN_X) { rc.X = GRP_MIN_MARGIN_X; }; if(rc.X > GRP_MAX_MARGIN_X) { rc.X = GRP_MAX_MARGIN_X; }
      rc.Height = g.VisibleClipBounds.Height / 10; if(rc.Height < GRP_MIN_MARGIN_Y) { rc.Height = GRP_MIN_MARGIN_Y; }; if(rc.Height > GRP_MAX_MARGIN_Y) { rc.Height = GRP_MAX_MARGIN_Y; }
      rc.Height = g.VisibleClipBounds.Height - rc.Height - rc.Height;
      rc.Y = g.VisibleClipBounds.Height / 10; if(rc.Y < GRP_MIN_MARGIN_Y) { rc.Y = GRP_MIN_MARGIN_Y; }; if(rc.Y > GRP_MAX_MARGIN_Y) { rc.Y = GRP_MAX_MARGIN_Y; }

      PointF point1 = new PointF();
      PointF point2 = new PointF();

      Pen pen = new Pen(GRP_SCALE_LINE_COLOR, GRP_SCALE_LINE_WIDTH);
      pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

      // Only interior lines are drawn; the frame covers the edges.
      float fDivision = rc.Width / GRP_X_SCALE_NUM;
      point1.X = rc.X + fDivision;
      point1.Y = rc.Y;
      point2.X = rc.X + fDivision;
      point2.Y = rc.Y + rc.Height;
      for(Int32 i=1; i<=GRP_X_SCALE_NUM-1; i++) {
        g.DrawLine(pen, point1, point2);
        point1.X += fDivision; point2.X += fDivision;
      }
      fDivision = rc.Height / GRP_Y_SCALE_NUM;
      point1.X = rc.X;
      point1.Y = rc.Y + fDivision;
      point2.X = rc.X + rc.Width;
      point2.Y = rc.Y + fDivision;
      for(Int32 i=1; i<=GRP_Y_SCALE_NUM-1; i++) {
        g.DrawLine(pen, point1, point2);
        point1.Y += fDivision; point2.Y += fDivision;
      }
      pen.Dispose();

      pen = new Pen(GRP_AXIS_LINE_COLOR, GRP_AXIS_LINE_WIDTH);
      g.DrawRectangle(pen, rc.X, rc.Y, rc.Width, rc.Height);
      pen.Dispose();

      _GrpInfo.AxisRC = rc;
    }

    /// <summary>
    /// Draws up to MaxCount segments per shown series, starting at the record chosen by the
    /// scrollbar. X scale is pixels per second, e.g. 456.7 / 10 = 45.7 at 1 s/div; Y scale is
    /// negative because screen Y grows downward, e.g. 294.4 / 4000 = 0.0736 per unit. A value of
    /// 2000 with YMin 0 lands at 331.2 - 147.2 = 184.
    /// </summary>
    private void __DrawData(Graphics g) {

      Pen pen;
      Int32 i,j;
      Int32 cnt = 0;
      int SelectedRecIndex = scrRec.Value;

      PointF dstPoint = new PointF();
      PointF wrkPoint = new PointF();
      PointF point1, point2;

      float fAxisX, fAxisY, fTimeOffset, fOffsetY;
      double dElapsed;

      if(_DevInfo == null) {
        return;
      }
      
      fAxisX = (Single)(_GrpInfo.AxisRC.Width / (_GrpInfo.XAxis * 10));
      fAxisY = _GrpInfo.AxisRC.Height / (_GrpInfo.YMax - _GrpInfo.YMin) * -1;

      // The left-edge time is the first shown record's time truncated to the interval's precision:
      // whole seconds for multiples of 1000 ms, tenths for 100, hundredths for 10. With X = 12.37
      // s and 200 ms the edge is 12.3 s.
      if(_DevInfo.Interval % 1000 == 0) {
        dElapsed = Math.Floor(_Logging.X[SelectedRecIndex]);
      }
      else if(_DevInfo.Interval % 100 == 0) {
        dElapsed = Math.Floor(_Logging.X[SelectedRecIndex] * 10) / 10;
      }
      else if(_DevInfo.Interval % 10 == 0) {
        dElapsed = Math.Floor(_Logging.X[SelectedRecIndex] * 100) / 100;
      }
      else {
        dElapsed = _Logging.X[SelectedRecIndex];
      }
      fTimeOffset = (Single)dElapsed;
      fOffsetY = _GrpInfo.YMin;

      // Starts at the number of BIT series minus one; series are drawn from last to first and the
      // lane index falls after each bit series, so the first bit series in view order takes the
      // top lane.
      Int32 BitCount = -1;
      for(i=0; i<_GrpInfo.ViewCount; i++) {
        if(_DevInfo.Items[_GrpInfo.VIdx[i]].DataType == DeviceInformation.DatType.BIT) {
          BitCount++;
        }
      }
      _GrpInfo.fViewLast = false;
      for(i=_GrpInfo.ViewCount-1; i>=0; i--) {
        Boolean fLastOfView = false;
        if(_DevInfo.Items[_GrpInfo.VIdx[i]].DataType == DeviceInformation.DatType.BIT) {
          Single fLinePitch = (_GrpInfo.AxisRC.Height / 8);
          Single LineY1, LineY0;  // Y座標はY座標の値 0, 1 それぞれ
          // Each lane is a quarter lane inset at both ends; with pitch 36.8, top 36.8 and lane 0,
          // level 0 sits at 64.4 and level 1 at 46.
          LineY0 = (_GrpInfo.AxisRC.Y + fLinePitch * (BitCount + 1) - fLinePitch * 0.125f) - (fLinePitch * 0.125f);
          LineY1 = (_GrpInfo.AxisRC.Y + fLinePitch * BitCount + fLinePitch * 0.125f) + (fLinePitch * 0.125f);

          dstPoint.X = (Single)((_Logging.X[SelectedRecIndex]-fTimeOffset) * fAxisX) + _GrpInfo.AxisRC.X;
          if(_Logging.Y[_GrpInfo.VIdx[i]][SelectedRecIndex] == 0) {
            dstPoint.Y = LineY0;
          }
          else {
            dstPoint.Y = LineY1;
          }
          pen = new Pen(_GrpInfo.VClr[i], GRP_DATA_LINE_WIDTH);
          for(j=1; j<=_GrpInfo.MaxCount; j++) {
            cnt = SelectedRecIndex + j;
            if(cnt >= _Logging.Count) {
              break;
            }
            wrkPoint.X = (Single)((_Logging.X[cnt]-fTimeOffset) * fAxisX) + _GrpInfo.AxisRC.X;
            if(_Logging.Y[_GrpInfo.VIdx[i]][cnt] == 0) {
              wrkPoint.Y = LineY0;
            }
            else {
              wrkPoint.Y = LineY1;
            }
            // A point past the right edge is pulled back to it and ends this series after the
            // segment.
            if(wrkPoint.X > _GrpInfo.AxisRC.X + _GrpInfo.AxisRC.Width) {
              wrkPoint.X = _GrpInfo.AxisRC.X + _GrpInfo.AxisRC.Width;
              fLastOfView = true;
            }
            if(wrkPoint.Y == dstPoint.Y) {
              g.DrawLine(pen, dstPoint, wrkPoint);
            }
            else {
              // A level change is drawn as a horizontal run at the old level, then a vertical
              // edge.
              g.DrawLine(pen, dstPoint.X, dstPoint.Y, wrkPoint.X, dstPoint.Y);
              g.DrawLine(pen, wrkPoint.X, dstPoint.Y, wrkPoint.X, wrkPoint.Y);
            }
            if(fLastOfView) {
              break;
            }
            dstPoint = wrkPoint;
          }
          // Follow mode is set when the records ran out after more than MaxCount - DivCount steps,
          // i.e. the newest point is in the last division; with MaxCount 100 and DivCount 10, j
          // must exceed 90.
          if(cnt >= _Logging.Count && j > (_GrpInfo.MaxCount - _GrpInfo.DivCount)) {
            _GrpInfo.fViewLast = true;
          }
          pen.Dispose();
          BitCount--;
        }
        else {
          dstPoint.X = (Single)((_Logging.X[SelectedRecIndex]-fTimeOffset) * fAxisX) + _GrpInfo.AxisRC.X;
          dstPoint.Y = (Single)((_Logging.Y[_GrpInfo.VIdx[i]][SelectedRecIndex]-fOffsetY) * fAxisY) + _GrpInfo.AxisRC.Y + _GrpInfo.AxisRC.Height;
          pen = new Pen(_GrpInfo.VClr[i], GRP_DATA_LINE_WIDTH);
          for(j=1; j<=_GrpInfo.MaxCount; j++) {
            cnt = SelectedRecIndex + j;
            if(cnt >= _Logging.Count) {
              break;
            }
            wrkPoint.X = (Single)((_Logging.X[cnt]-fTimeOffset) * fAxisX) + _GrpInfo.AxisRC.X;
            wrkPoint.Y = (Single)((_Logging.Y[_GrpInfo.VIdx[i]][cnt]-fOffsetY) * fAxisY) + _GrpInfo.AxisRC.Y + _GrpInfo.AxisRC.Height;

            // Both ends are clamped to the plot's top and bottom so out-of-range values draw along
            // the frame.
            point1 = dstPoint;
            if(point1.Y < _GrpInfo.AxisRC.Y) { point1.Y = _GrpInfo.AxisRC.Y; }
            if(point1.Y > _GrpInfo.AxisRC.Y + _GrpInfo.AxisRC.Height) { point1.Y = _GrpInfo.AxisRC.Y + _GrpInfo.AxisRC.Height; }

            point2 = wrkPoint;
            if(point2.Y < _GrpInfo.AxisRC.Y) { point2.Y = _GrpInfo.AxisRC.Y; }
            if(point2.Y > _GrpInfo.AxisRC.Y + _GrpInfo.AxisRC.Height) { point2.Y = _GrpInfo.AxisRC.Y + _GrpInfo.AxisRC.Height; }
            if(point2.X > _GrpInfo.AxisRC.X + _GrpInfo.AxisRC.Width) { point2.X = _GrpInfo.AxisRC.X + _GrpInfo.AxisRC.Width; fLastOfView = true; }

            // Digital word items are drawn as steps too when the value changes.
            if(_GrpInfo.VBit[i] && wrkPoint.Y != dstPoint.Y) {
              g.DrawLine(pen, point1.X, point1.Y, point2.X, point1.Y);
              g.DrawLine(pen, point2.X, point1.Y, point2.X, point2.Y);
            }
            else {
              g.DrawLine(pen, point1, point2);
            }
            if(fLastOfView) {
              break;
            }
            dstPoint = wrkPoint;
          }
          if(cnt >= _Logging.Count && j > (_GrpInfo.MaxCount - _GrpInfo.DivCount)) {
            _GrpInfo.fViewLast = true;
          }
          pen.Dispose();
        }
      }
    }

    /// <summary>
    /// Writes eleven time labels under the vertical grid lines, the names of the BIT series beside
    /// their lanes on the left, and nine value labels on the right from YMin at the bottom to YMax
    /// at the top. The left-edge time uses the same truncation as __DrawData so labels line up with
    /// the data.
    /// </summary>
    private void __DrawScaleNumber(Graphics g) {
      if(_DevInfo == null) {
        return;
      }

      Font Font = new Font(__FONT_NAME, __FONT_SIZE);
      StringFormat format = new StringFormat();
      format.Alignment = StringAlignment.Center;
      format.LineAlignment = StringAlignment.Center;
      RectangleF rc = new RectangleF();
      
      // X軸のスケール

      rc.X = _GrpInfo.AxisRC.X - _GrpInfo.AxisRC.Width / 10 / 2;
      rc.Y = _GrpInfo.AxisRC.Y + _GrpInfo.AxisRC.Height;
      rc.Width = _GrpInfo.AxisRC.Width / 10;
      rc.Height = g.VisibleClipBounds.Height - _GrpInfo.AxisRC.Y - _GrpInfo.AxisRC.Height;

      String ScaleNum;
      // Time covered by one division in ms, used for the time labels.
      double spc = 1000 * _GrpInfo.XAxis;
      double dElapsed;

      if(_DevInfo.Interval % 1000 == 0) {
        dElapsed = Math.Floor(_Logging.X[scrRec.Value]);
      }
      else if(_DevInfo.Interval % 100 == 0) {
        dElapsed = Math.Floor(_Logging.X[scrRec.Value] * 10) / 10;
      }
      else if(_DevInfo.Interval % 10 == 0) {
        dElapsed = Math.Floor(_Logging.X[scrRec.Value] * 100) / 100;
      }
      else {
        dElapsed = _Logging.X[scrRec.Value];
      }

      for(Int32 i=0; i<=GRP_X_SCALE_NUM; i++) {
        // With a start of 12.3 s at 1 s/div the labels read 12.3s, 13.3 and so on up to 22.3s;
        // only the first and last carry the unit.
        ScaleNum = ((dElapsed * 1000 + (spc * i))/1000).ToString();
        if(i==0 || i==GRP_X_SCALE_NUM) {
          ScaleNum += "s";
        }

        g.DrawString(ScaleNum, Font, GRP_SCALE_STRING_COLOR, rc, format);

        rc.X += rc.Width;
      }

      // Y軸のスケール -------------------

      rc.X = 0;
      rc.Y = _GrpInfo.AxisRC.Y;
      rc.Width = _GrpInfo.AxisRC.X;
      rc.Height = _GrpInfo.AxisRC.Height / 8;

      // Bit-lane names go top-down in view order, matching the lane order __DrawData uses.
      for(Int32 i=0; i<_GrpInfo.ViewCount; i++) {
        if(_DevInfo.Items[_GrpInfo.VIdx[i]].DataType == DeviceInformation.DatType.BIT) {
          ScaleNum = _GrpInfo.VDev[i].ToString();

          g.DrawString(ScaleNum, Font, GRP_SCALE_STRING_COLOR, rc, format);

          rc.Y += rc.Height;
        }
      }

      rc.X = _GrpInfo.AxisRC.X + _GrpInfo.AxisRC.Width;
      // The first value label is centred on the bottom edge and each next one sits one eighth of
      // the height higher; 0..4000 gives steps of 500.
      rc.Y = _GrpInfo.AxisRC.Y + _GrpInfo.AxisRC.Height - _GrpInfo.AxisRC.Height / 8 / 2;
      rc.Width = g.VisibleClipBounds.Width - _GrpInfo.AxisRC.X - _GrpInfo.AxisRC.Width;
      rc.Height = _GrpInfo.AxisRC.Height / 8;
      spc = (_GrpInfo.YMax - _GrpInfo.YMin) / 8.0;

      for(Int32 i=0; i<=8; i++) {
        ScaleNum = (_GrpInfo.YMin + (spc * i)).ToString();

        g.DrawString(ScaleNum, Font, GRP_SCALE_STRING_COLOR, rc, format);
        rc.Y -= rc.Height;
      }

      Font.Dispose();
      format.Dispose();
    }

    #endregion 

    #region リプレイ機能

    /// <summary>
    /// Loads a CSV file written by this form for replay. The file needs the interval line, the
    /// header and at least two records, and its header must list the current devices in order. Rows
    /// are parsed into a fresh session; any mismatch or parse failure returns false and leaves the
    /// current state unchanged.
    /// </summary>
    private Boolean OpenLogDataFile(String path) {
      if(_DevInfo == null || _DevInfo.Items.Count < 1) { return false; }

      try {
        LoggingStatus Status;

        var lines = File.ReadAllLines(path);
        if(lines.Length < 4) { return false; }

        var columns = lines[0].Split(',');
        if(columns.Length != 2) { return false; }
        Int32 interval;
        if(!Int32.TryParse(columns[1], out interval)) { return false; }

        columns = lines[1].Split(',');
        // Device names must equal the names CheckDeviceInfo stored, which are the same ones
        // MakeHeaderData writes.
        if(columns.Length != _DevInfo.Items.Count + 1) { return false; }
        for(Int32 i=0; i<_DevInfo.Items.Count; i++) {
          if(columns[i+1] != _DevInfo.Items[i].Device ) { return false; }
        }

        Status = new LoggingStatus();
        Status.Reset(_DevInfo.Items.Count);

        for(Int32 i=2; i<lines.Length; i++) {
          columns = lines[i].Split(',');
          if(columns.Length != _DevInfo.Items.Count + 1) { return false; }

          Double dVal;
          if(!Double.TryParse(columns[0], out dVal)) { return false; }
          Status.X.Add(dVal);
          for(Int32 j=0; j<_DevInfo.Items.Count; j++) {
            if(!Double.TryParse(columns[j+1], out dVal)) { return false; }
            Status.Y[j].Add(dVal);
          }
          Status.Count++;
        }

        // The file's interval replaces the current one, which changes MaxCount and the label
        // truncation.
        _DevInfo.Interval = interval;
        stsInterval.Text = _DevInfo.Interval.ToString() + "ms";

        // Replaces the whole session, including the run flags, which Reset left false.
        _Logging = Status;
        ViewGraph(true);
      }
      catch {
        return false;
      }
      return true;
    }

    #endregion 

    //========================
    //=== イベントハンドラ ===
    //========================

    #region フォームのイベントハンドラ

    private void frmMain_Move(object sender, EventArgs e) {
      // Only the normal state is recorded, so the off-screen position of a minimized window is not
      // saved.
      if(WindowState == FormWindowState.Normal) {
        _LastFormX = Left;
        _LastFormY = Top;
      }
    }

    private void frmMain_Resize(object sender, EventArgs e) {
      if(WindowState == FormWindowState.Normal) {
        _LastFormW = Width;
        _LastFormH = Height;
        _LastFormX = Left;
        _LastFormY = Top;
      }
    }

    /// <summary>
    /// Polling stops and connections close before the history is written.
    /// </summary>
    private void frmMain_FormClosing(object sender, FormClosingEventArgs e) {
      StopCommunication();
      WriteHistory();
    }

    private void frmMain_Shown(object sender, EventArgs e) {
      // フォーム表示時にフォーカスを奪われないように、フォーカスされるオブジェクトに nullを設定しておく
      ActiveControl = null;;

      // Sizes the picture to the panel and draws the empty axes once the form is on screen.
      picGraph.Size = pnlGraph.ClientSize;
      ViewGraph(true);
    }

    private void frmMain_Activated(object sender, EventArgs e) {
      // Focus is cleared only on the first activation; later activations keep the user's focus.
      if(!_f1stAct) {
        ActiveControl = null;;
      }
      _f1stAct = true;
      // Drops during polling are still refused by the fRun checks in the drag handlers.
      AllowDrop = true;
    }

    private void frmMain_DragEnter(object sender, DragEventArgs e) {
      // Only file drops are accepted, and only while not polling.
      if(!_Logging.fRun && e.Data.GetDataPresent(DataFormats.FileDrop)) {
        e.Effect = DragDropEffects.Copy;
      }
      else {
        e.Effect = DragDropEffects.None;
      }
    }

    private void frmMain_DragDrop(object sender, DragEventArgs e) {
      if(_Logging.fRun) { return; }
      String[] FileName = (String[])e.Data.GetData(DataFormats.FileDrop, false);
      // Tries each dropped .csv file in order and stops at the first that loads.
      for(Int32 i=0; i<FileName.Length; i++) {
        if(FileName[i].ToUpper().EndsWith(".CSV")) {
          if(OpenLogDataFile(FileName[i])) {
            break;
          }
        }
      }
    }

    #endregion
    #region メニューのイベントハンドラ

    private void mnuFile0_Click(object sender, EventArgs e) {
      // The index is the text after "mnuFile": 0 opens a log file, 1 closes the form.
      Int32 i = Int32.Parse(((ToolStripMenuItem)sender).Name.Substring(7));
      switch(i) {
        case 0:
          if(_Logging.fRun) {
            return;
          }
          // The dialog starts in the log folder the first time, if that folder exists.
          if(String.IsNullOrEmpty(dlgOpen.InitialDirectory)) {
            String path = Path.Combine(Application.StartupPath, LOGDATA_DIR);
            if(Directory.Exists(path)) {
              dlgOpen.InitialDirectory = path;
            }
          }
          if(dlgOpen.ShowDialog(this) == DialogResult.OK) {
            OpenLogDataFile(dlgOpen.FileName);
          }
          break;
        case 1:
          Close();
          break;
      }
    }

    private void mnuEdit0_Click(object sender, EventArgs e) {
      // The text after "mnuEdit" selects the action: 1 starts and 2 stops polling; the parent item
      // gives 0, which does nothing.
      Int32 i = Int32.Parse(((ToolStripMenuItem)sender).Name.Substring(7));
      switch(i) {
        case 1:
          StartCommunication();
          break;
        case 2:
          StopCommunication();
          break;
      }
    }

		private void MnuEdit0_0_Click(object sender, EventArgs e) {
      // The text after "mnuEdit0_" is the connection index, for example "mnuEdit0_2" gives 2.
      Int32 idx = Int32.Parse(((ToolStripMenuItem)sender).Name.Substring(9));

			if(_Logging.fRun) { return; }

			SetupCommunication(idx);
		}

    private void mnuView0_Click(object sender, EventArgs e) {
      // The text after "mnuView" selects the action; 3 to 6 set opacity, moving in 0.05 steps
      // within 0.15..1.0, so 0.20 stepped down twice stays at 0.15.
      Int32 i = Int32.Parse(((ToolStripMenuItem)sender).Name.Substring(7));
			Double d;
			switch(i) {
        case 0:
          mnuView0.Checked = !mnuView0.Checked;
          TopMost = mnuView0.Checked;
          break;
        case 1:
          mnuView1.Checked = !mnuView1.Checked;
          stsApp.Visible = mnuView1.Checked;
          break;
				case 3:
					Opacity = 1.00;
					break;
				case 4:
					d = Opacity + 0.05;
					if(d > MAX_OPACITY) {
						d = MAX_OPACITY;
					}
					Opacity = d;
					break;
				case 5:
					d = Opacity - 0.05;
					if(d < MIN_OPACITY) {
						d = MIN_OPACITY;
					}
					Opacity = d;
					break;
				case 6:
					Opacity = MIN_OPACITY;
					break;
        case 7:
          mnuView7.Checked = !mnuView7.Checked;
          pnlInfo.Visible = mnuView7.Checked;
          break;
			}
    }

    private void mnuView2_0_Click(object sender, EventArgs e) {
			// The text after "mnuView2_" selects which status label to toggle.
			Int32 i = Int32.Parse(((ToolStripMenuItem)sender).Name.Substring(9));
			switch(i) {
        case 0:
          mnuView2_0.Checked = !mnuView2_0.Checked;
          stsConnection.Visible = mnuView2_0.Checked;
          break;
        case 1:
          mnuView2_1.Checked = !mnuView2_1.Checked;
          stsError.Visible = mnuView2_1.Checked;
          break;
        case 2:
          mnuView2_2.Checked = !mnuView2_2.Checked;
          stsInterval.Visible = mnuView2_2.Checked;
          break;
        case 3:
          mnuView2_3.Checked = !mnuView2_3.Checked;
          stsTime.Visible = mnuView2_3.Checked;
          break;
        case 4:
          mnuView2_4.Checked = !mnuView2_4.Checked;
          stsSetting.Visible = mnuView2_4.Checked;
          break;
      }
    }

    private void mnuHelp0_Click(object sender, EventArgs e) {
			Int32 i = Int32.Parse(((ToolStripMenuItem)sender).Name.Substring(7));
			switch(i) {
        case 0:
					VersionForm frm = new VersionForm(Assembly.GetExecutingAssembly());
					frm.ShowDialog(this);
					frm.Close();
          break;
			}
    }

    #endregion
    #region ステータスバーのイベントハンドラ

    private void stsConnection_DoubleClick(object sender, EventArgs e) {
      // Double-click toggles polling; starting requires the start menu item to be enabled, which
      // means the device list passed CheckDeviceInfo.
      if(_Logging.fRun) {
        StopCommunication();
      }
      else if(mnuEdit1.Enabled) {
        StartCommunication();
      }
    }

    private void stsError_DoubleClick(object sender, EventArgs e) {
      ClearErrorCode();
    }

    private void stsInterval_DoubleClick(object sender, EventArgs e) {
      // The interval can change only while not polling and while no records are held, for example
      // not after a log file was loaded.
      if(_Logging.fRun || _Logging.Count > 0) { return; }
      if(_DevInfo == null) { return; }

      InputInteger frm = new InputInteger("データ取得間隔設定[ms単位]", _DevInfo.Interval, MIN_INTERVAL, MAX_INTERVAL, InputInteger.LimitType.FromMinToMax);
      if(frm.ShowDialog(this) == DialogResult.OK) {
        _DevInfo.Interval = frm.ResultToINT32;
        stsInterval.Text = _DevInfo.Interval.ToString() + "ms";
      }
    }

    private void stsSetting_DoubleClick(object sender, EventArgs e) {
			// Double-clicking the setting label edits connection 0.
			if(_Logging.fRun) { return; }
			SetupCommunication(0);
		}

    #endregion
    #region 測定値確認関連のイベントハンドラ

    private void TmrComm_Tick(object sender, EventArgs e) {
      // Pink while recording, lime while polling and waiting for the trigger.
      if(_Logging.fRun) {
        if(_Logging.fRunLog) {
          stsConnection.BackColor = Color.Pink;
        }
        else {
          stsConnection.BackColor = Color.Lime;
        }
        stsTime.Text = _Logging.Elapsed.ToString() + "ms";
      }
      else {
        stsConnection.BackColor = SystemColors.Control;
        stsTime.Text = "---";
      }
    }

    #endregion
    #region 描画関連のイベントハンドラ

    private void cmbXAxis_SelectedIndexChanged(object sender, EventArgs e) {
      // The constructor's SelectedIndex assignment raises this event before the form is active; it
      // is ignored then.
      if(!_f1stAct) { return; }

      ViewGraph(true);
    }

    private void lblMinY_Click(object sender, EventArgs e) {
      // YMax - 1 is passed as the upper limit, keeping YMax - YMin at least 1 for the Y scale
      // division. The graph is redrawn even after a cancel.
      InputInteger frm = new InputInteger("Y軸 最小値を入力", _GrpInfo.YMin, Int32.MinValue, _GrpInfo.YMax - 1, InputInteger.LimitType.Free);
      if(frm.ShowDialog(this) == DialogResult.OK) {
        _GrpInfo.YMin = frm.ResultToINT32;
        lblMinY.Text = _GrpInfo.YMin.ToString();
			}
      frm.Close();
      frm.Dispose(); frm = null;

      ViewGraph(true);
    }

    private void lblMaxY_Click(object sender, EventArgs e) {
      InputInteger frm = new InputInteger("Y軸 最大値を入力", _GrpInfo.YMax, _GrpInfo.YMin + 1, Int32.MaxValue, InputInteger.LimitType.Free);
      if(frm.ShowDialog(this) == DialogResult.OK) {
        _GrpInfo.YMax = frm.ResultToINT32;
        lblMaxY.Text = _GrpInfo.YMax.ToString();
			}
      frm.Close();
      frm.Dispose(); frm = null;

      ViewGraph(true);
    }

    private void scrRec_ValueChanged(object sender, EventArgs e) {
      // Changes made by GetGraphInfo are ignored.
      if(_GrpInfo.fInvalid) { return; }
      // SmallChange and LargeChange differ only when the scrollbar is enabled; moving near the end
      // turns follow mode back on, e.g. with Maximum 249, MaxCount 100 and DivCount 10, at value
      // 139 or more.
      if(_Logging.fRunLog && scrRec.SmallChange != scrRec.LargeChange) {
        if(scrRec.Value >= (scrRec.Maximum - _GrpInfo.MaxCount - _GrpInfo.DivCount)) {
          _GrpInfo.fViewLast = true;
        }
      }
      ViewGraph(true);
    }

    private void pnlGraph_Resize(object sender, EventArgs e) {
      if(!_f1stAct) { return; }

      picGraph.Size = pnlGraph.ClientSize;
      ViewGraph(true);
    }

    private void pnlSetting_Resize(object sender, EventArgs e) {
      // The scrollbar takes the panel width minus 312 px, but never less than 60 px.
      Int32 w = pnlSetting.Width - 312;
      if(w < 60) { w = 60; }
      scrRec.Width = w;
    }

    private void tmrGraph_Tick(object sender, EventArgs e) {
      if(_Logging.fRun) {
        // Timer redraws skip the drawing when the record count has not changed.
        ViewGraph(false);
      }
    }

    #endregion
    #region デバイス情報一覧関連のイベントハンドラ

    /// <summary>
    /// Column 1 is the View check box. An eighth-plus-one check is undone on the next tmrGrid tick
    /// rather than inside this handler; otherwise the graph is redrawn with the new selection.
    /// </summary>
    private void dgvInfo_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
      if(_fViewing) { return; }
      if(e.RowIndex < 0) { return; }
      if(e.ColumnIndex != 1) { return; }

      Int32 cnt = 0;
      Int32 i;
      for(i=0; i<dgvInfo.RowCount; i++) {
        if((Boolean)dgvInfo[1, i].Value) {
          cnt++;
        }
      }
      if(cnt > MAX_GRP_VIEW_COUNT) {
        _RowIndexForView = e.RowIndex;
        tmrGrid.Interval = 1;
        tmrGrid.Start();
      }
      else {
        ViewGraph(true);
      }
    }

    private void tmrGrid_Tick(object sender, EventArgs e) {
      // One-shot: the timer stops itself, and unchecking the row raises CellValueChanged again,
      // which then redraws with the count back at eight.
      tmrGrid.Stop();
      dgvInfo[1, _RowIndexForView].Value = false;
      // Moves the current cell to the colour column of the same row.
      dgvInfo.CurrentCell = dgvInfo[2, _RowIndexForView];
    }

    private void dgvInfo_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
      if(_fViewing) { return; }
      if(dgvInfo.CurrentCell.RowIndex < 0) { return; }

      // Commits a check box click at once so CellValueChanged fires on the click instead of when
      // the cell loses focus.
      if(dgvInfo.CurrentCell.ColumnIndex==1 && dgvInfo.IsCurrentCellDirty) {
        dgvInfo.CommitEdit(DataGridViewDataErrorContexts.Commit);
      }
    }

    private void dgvInfo_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
      // When the current cell is in the colour column, colour cells are painted without the focus
      // rectangle so the swatch is shown in full.
      if(e.RowIndex >= 0 && e.ColumnIndex == 2) {
        if(dgvInfo.CurrentCell.ColumnIndex == 2) {
          DataGridViewPaintParts Parts = e.PaintParts & ~DataGridViewPaintParts.Focus;
          e.Paint(e.ClipBounds, Parts);
          e.Handled = true;
        }
      }
    }
    #endregion
  }
}
