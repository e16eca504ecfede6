namespace ChartMonitor {
	partial class frmMain : System.Windows.Forms.Form {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.StatusStrip stsApp;
    private System.Windows.Forms.ToolStripStatusLabel stsConnection;
    private System.Windows.Forms.ToolStripStatusLabel stsError;
    private System.Windows.Forms.ToolStripStatusLabel stsInterval;
    private System.Windows.Forms.ToolStripStatusLabel stsTime;
    private System.Windows.Forms.ToolStripStatusLabel stsSetting;
    private System.Windows.Forms.MenuStrip mnuApp;
    private System.Windows.Forms.ToolStripMenuItem mnuFile;
    private System.Windows.Forms.ToolStripMenuItem mnuFile1;
    private System.Windows.Forms.ToolStripMenuItem mnuEdit;
		private System.Windows.Forms.ToolStripMenuItem mnuEdit0;
		private System.Windows.Forms.ToolStripSeparator sepEdit0;
		private System.Windows.Forms.ToolStripMenuItem mnuEdit1;
    private System.Windows.Forms.ToolStripMenuItem mnuEdit2;
    private System.Windows.Forms.ToolStripMenuItem mnuView;
    private System.Windows.Forms.ToolStripMenuItem mnuView0;
    private System.Windows.Forms.ToolStripSeparator sepView0;
    private System.Windows.Forms.ToolStripMenuItem mnuView1;
    private System.Windows.Forms.ToolStripMenuItem mnuView2;
	private System.Windows.Forms.ToolStripMenuItem mnuView2_0;
	private System.Windows.Forms.ToolStripMenuItem mnuView2_1;
	private System.Windows.Forms.ToolStripMenuItem mnuView2_2;
	private System.Windows.Forms.ToolStripMenuItem mnuView2_3;
	private System.Windows.Forms.ToolStripMenuItem mnuView2_4;
	private System.Windows.Forms.ToolStripSeparator sepView1;
    private System.Windows.Forms.ToolStripMenuItem mnuView3;
    private System.Windows.Forms.ToolStripMenuItem mnuView4;
    private System.Windows.Forms.ToolStripMenuItem mnuView5;
    private System.Windows.Forms.ToolStripMenuItem mnuView6;
    private System.Windows.Forms.ToolStripMenuItem mnuHelp;
    private System.Windows.Forms.ToolStripMenuItem mnuHelp0;

		private System.Windows.Forms.ToolStripMenuItem mnuEdit0_0;
		private System.Windows.Forms.ToolStripMenuItem mnuEdit0_1;
		private System.Windows.Forms.ToolStripMenuItem mnuEdit0_2;
		private System.Windows.Forms.ToolStripMenuItem mnuEdit0_3;
		private System.Windows.Forms.Timer tmrComm;
    private System.Windows.Forms.Panel pnlSetting;
    private System.Windows.Forms.Label Label1;
    private System.Windows.Forms.PictureBox picGraph;
    private System.Windows.Forms.ComboBox cmbXAxis;
    private System.Windows.Forms.Label lblMaxY;
    private System.Windows.Forms.Label lblMinY;
    private System.Windows.Forms.Label Label2;
    private System.Windows.Forms.HScrollBar scrRec;
    private System.Windows.Forms.Timer tmrGraph;
    private System.Windows.Forms.Panel pnlInfo;
    private System.Windows.Forms.DataGridView dgvInfo;
    private System.Windows.Forms.ToolStripSeparator sepView2;
	private System.Windows.Forms.ToolStripMenuItem mnuView7;
		private System.Windows.Forms.DataGridViewTextBoxColumn colDevice;
		private System.Windows.Forms.DataGridViewCheckBoxColumn colView;
		private System.Windows.Forms.DataGridViewTextBoxColumn colColor;
		private System.Windows.Forms.Panel pnlGraph;
		private System.Windows.Forms.Timer tmrGrid;
		private System.Windows.Forms.ToolStripMenuItem mnuFile0;
		private System.Windows.Forms.ToolStripSeparator sepFile0;
		private System.Windows.Forms.OpenFileDialog dlgOpen;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if(disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows フォーム デザイナで生成されたコード

    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディタで変更しないでください
    /// </summary>
    private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
			this.stsApp = new System.Windows.Forms.StatusStrip();
			this.stsConnection = new System.Windows.Forms.ToolStripStatusLabel();
			this.stsError = new System.Windows.Forms.ToolStripStatusLabel();
			this.stsInterval = new System.Windows.Forms.ToolStripStatusLabel();
			this.stsTime = new System.Windows.Forms.ToolStripStatusLabel();
			this.stsSetting = new System.Windows.Forms.ToolStripStatusLabel();
			this.mnuApp = new System.Windows.Forms.MenuStrip();
			this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFile0 = new System.Windows.Forms.ToolStripMenuItem();
			this.sepFile0 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuFile1 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEdit0 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEdit0_0 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEdit0_1 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEdit0_2 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEdit0_3 = new System.Windows.Forms.ToolStripMenuItem();
			this.sepEdit0 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuEdit1 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEdit2 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView0 = new System.Windows.Forms.ToolStripMenuItem();
			this.sepView0 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuView1 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView2 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView2_0 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView2_1 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView2_2 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView2_3 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView2_4 = new System.Windows.Forms.ToolStripMenuItem();
			this.sepView1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuView3 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView4 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView5 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView6 = new System.Windows.Forms.ToolStripMenuItem();
			this.sepView2 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuView7 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelp0 = new System.Windows.Forms.ToolStripMenuItem();
			this.tmrComm = new System.Windows.Forms.Timer(this.components);
			this.pnlSetting = new System.Windows.Forms.Panel();
			this.scrRec = new System.Windows.Forms.HScrollBar();
			this.cmbXAxis = new System.Windows.Forms.ComboBox();
			this.lblMaxY = new System.Windows.Forms.Label();
			this.lblMinY = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.picGraph = new System.Windows.Forms.PictureBox();
			this.tmrGraph = new System.Windows.Forms.Timer(this.components);
			this.pnlInfo = new System.Windows.Forms.Panel();
			this.dgvInfo = new System.Windows.Forms.DataGridView();
			this.colDevice = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colView = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.colColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.pnlGraph = new System.Windows.Forms.Panel();
			this.tmrGrid = new System.Windows.Forms.Timer(this.components);
			this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
			this.stsApp.SuspendLayout();
			this.mnuApp.SuspendLayout();
			this.pnlSetting.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picGraph)).BeginInit();
			this.pnlInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvInfo)).BeginInit();
			this.pnlGraph.SuspendLayout();
			this.SuspendLayout();
			// 
			// stsApp
			// 
			this.stsApp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsConnection,
            this.stsError,
            this.stsInterval,
            this.stsTime,
            this.stsSetting});
			this.stsApp.Location = new System.Drawing.Point(0, 427);
			this.stsApp.Name = "stsApp";
			this.stsApp.Size = new System.Drawing.Size(712, 22);
			this.stsApp.TabIndex = 6;
			this.stsApp.Text = "statusStrip1";
			// 
			// stsConnection
			// 
			this.stsConnection.AutoSize = false;
			this.stsConnection.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.stsConnection.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.stsConnection.DoubleClickEnabled = true;
			this.stsConnection.Name = "stsConnection";
			this.stsConnection.Size = new System.Drawing.Size(68, 17);
			this.stsConnection.Text = "通信停止";
			this.stsConnection.DoubleClick += new System.EventHandler(this.stsConnection_DoubleClick);
			// 
			// stsError
			// 
			this.stsError.AutoSize = false;
			this.stsError.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.stsError.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.stsError.DoubleClickEnabled = true;
			this.stsError.Name = "stsError";
			this.stsError.Size = new System.Drawing.Size(160, 17);
			this.stsError.Text = " エラーコード： ---";
			this.stsError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.stsError.DoubleClick += new System.EventHandler(this.stsError_DoubleClick);
			// 
			// stsInterval
			// 
			this.stsInterval.AutoSize = false;
			this.stsInterval.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.stsInterval.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.stsInterval.DoubleClickEnabled = true;
			this.stsInterval.Name = "stsInterval";
			this.stsInterval.Size = new System.Drawing.Size(60, 17);
			this.stsInterval.Text = "500ms";
			this.stsInterval.DoubleClick += new System.EventHandler(this.stsInterval_DoubleClick);
			// 
			// stsTime
			// 
			this.stsTime.AutoSize = false;
			this.stsTime.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.stsTime.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.stsTime.Name = "stsTime";
			this.stsTime.Size = new System.Drawing.Size(60, 17);
			this.stsTime.Text = "---";
			// 
			// stsSetting
			// 
			this.stsSetting.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.stsSetting.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.stsSetting.DoubleClickEnabled = true;
			this.stsSetting.Margin = new System.Windows.Forms.Padding(4, 3, 0, 2);
			this.stsSetting.Name = "stsSetting";
			this.stsSetting.Size = new System.Drawing.Size(143, 17);
			this.stsSetting.Text = "三菱 TCP 192.168.1.1:5000";
			this.stsSetting.DoubleClick += new System.EventHandler(this.stsSetting_DoubleClick);
			// 
			// mnuApp
			// 
			this.mnuApp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuEdit,
            this.mnuView,
            this.mnuHelp});
			this.mnuApp.Location = new System.Drawing.Point(0, 0);
			this.mnuApp.Name = "mnuApp";
			this.mnuApp.Size = new System.Drawing.Size(712, 24);
			this.mnuApp.TabIndex = 5;
			this.mnuApp.Text = "menuStrip1";
			// 
			// mnuFile
			// 
			this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile0,
            this.sepFile0,
            this.mnuFile1});
			this.mnuFile.Name = "mnuFile";
			this.mnuFile.Size = new System.Drawing.Size(66, 20);
			this.mnuFile.Text = "ファイル(&F)";
			// 
			// mnuFile0
			// 
			this.mnuFile0.Name = "mnuFile0";
			this.mnuFile0.Size = new System.Drawing.Size(109, 22);
			this.mnuFile0.Text = "開く(&O)";
			this.mnuFile0.Click += new System.EventHandler(this.mnuFile0_Click);
			// 
			// sepFile0
			// 
			this.sepFile0.Name = "sepFile0";
			this.sepFile0.Size = new System.Drawing.Size(106, 6);
			// 
			// mnuFile1
			// 
			this.mnuFile1.Name = "mnuFile1";
			this.mnuFile1.Size = new System.Drawing.Size(109, 22);
			this.mnuFile1.Text = "終了(&X)";
			this.mnuFile1.Click += new System.EventHandler(this.mnuFile0_Click);
			// 
			// mnuEdit
			// 
			this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEdit0,
            this.sepEdit0,
            this.mnuEdit1,
            this.mnuEdit2});
			this.mnuEdit.Name = "mnuEdit";
			this.mnuEdit.Size = new System.Drawing.Size(56, 20);
			this.mnuEdit.Text = "編集(&E)";
			// 
			// mnuEdit0
			// 
			this.mnuEdit0.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEdit0_0,
            this.mnuEdit0_1,
            this.mnuEdit0_2,
            this.mnuEdit0_3});
			this.mnuEdit0.Name = "mnuEdit0";
			this.mnuEdit0.Size = new System.Drawing.Size(136, 22);
			this.mnuEdit0.Text = "通信設定(&S)";
			this.mnuEdit0.Click += new System.EventHandler(this.mnuEdit0_Click);
			// 
			// mnuEdit0_0
			// 
			this.mnuEdit0_0.Name = "mnuEdit0_0";
			this.mnuEdit0_0.Size = new System.Drawing.Size(130, 22);
			this.mnuEdit0_0.Text = "通信回線：0";
			this.mnuEdit0_0.Visible = false;
			this.mnuEdit0_0.Click += new System.EventHandler(this.MnuEdit0_0_Click);
			// 
			// mnuEdit0_1
			// 
			this.mnuEdit0_1.Name = "mnuEdit0_1";
			this.mnuEdit0_1.Size = new System.Drawing.Size(130, 22);
			this.mnuEdit0_1.Text = "通信回線：1";
			this.mnuEdit0_1.Visible = false;
			this.mnuEdit0_1.Click += new System.EventHandler(this.MnuEdit0_0_Click);
			// 
			// mnuEdit0_2
			// 
			this.mnuEdit0_2.Name = "mnuEdit0_2";
			this.mnuEdit0_2.Size = new System.Drawing.Size(130, 22);
			this.mnuEdit0_2.Text = "通信回線：2";
			this.mnuEdit0_2.Visible = false;
			this.mnuEdit0_2.Click += new System.EventHandler(this.MnuEdit0_0_Click);
			// 
			// mnuEdit0_3
			// 
			this.mnuEdit0_3.Name = "mnuEdit0_3";
			this.mnuEdit0_3.Size = new System.Drawing.Size(130, 22);
			this.mnuEdit0_3.Text = "通信回線：3";
			this.mnuEdit0_3.Visible = false;
			this.mnuEdit0_3.Click += new System.EventHandler(this.MnuEdit0_0_Click);
			// 
			// sepEdit0
			// 
			this.sepEdit0.Name = "sepEdit0";
			this.sepEdit0.Size = new System.Drawing.Size(133, 6);
			// 
			// mnuEdit1
			// 
			this.mnuEdit1.Name = "mnuEdit1";
			this.mnuEdit1.ShortcutKeys = System.Windows.Forms.Keys.F3;
			this.mnuEdit1.Size = new System.Drawing.Size(136, 22);
			this.mnuEdit1.Text = "通信開始";
			this.mnuEdit1.Click += new System.EventHandler(this.mnuEdit0_Click);
			// 
			// mnuEdit2
			// 
			this.mnuEdit2.Name = "mnuEdit2";
			this.mnuEdit2.ShortcutKeys = System.Windows.Forms.Keys.F2;
			this.mnuEdit2.Size = new System.Drawing.Size(136, 22);
			this.mnuEdit2.Text = "通信停止";
			this.mnuEdit2.Click += new System.EventHandler(this.mnuEdit0_Click);
			// 
			// mnuView
			// 
			this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuView0,
            this.sepView0,
            this.mnuView1,
            this.mnuView2,
            this.sepView1,
            this.mnuView3,
            this.mnuView4,
            this.mnuView5,
            this.mnuView6,
            this.sepView2,
            this.mnuView7});
			this.mnuView.Name = "mnuView";
			this.mnuView.Size = new System.Drawing.Size(57, 20);
			this.mnuView.Text = "表示(&V)";
			// 
			// mnuView0
			// 
			this.mnuView0.Name = "mnuView0";
			this.mnuView0.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
			this.mnuView0.Size = new System.Drawing.Size(185, 22);
			this.mnuView0.Text = "常に手前に表示";
			this.mnuView0.Click += new System.EventHandler(this.mnuView0_Click);
			// 
			// sepView0
			// 
			this.sepView0.Name = "sepView0";
			this.sepView0.Size = new System.Drawing.Size(182, 6);
			// 
			// mnuView1
			// 
			this.mnuView1.Checked = true;
			this.mnuView1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuView1.Name = "mnuView1";
			this.mnuView1.Size = new System.Drawing.Size(185, 22);
			this.mnuView1.Text = "ステータスバー";
			this.mnuView1.Click += new System.EventHandler(this.mnuView0_Click);
			// 
			// mnuView2
			// 
			this.mnuView2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuView2_0,
            this.mnuView2_1,
            this.mnuView2_2,
            this.mnuView2_3,
            this.mnuView2_4});
			this.mnuView2.Name = "mnuView2";
			this.mnuView2.Size = new System.Drawing.Size(185, 22);
			this.mnuView2.Text = "表示項目";
			// 
			// mnuView2_0
			// 
			this.mnuView2_0.Checked = true;
			this.mnuView2_0.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuView2_0.Name = "mnuView2_0";
			this.mnuView2_0.Size = new System.Drawing.Size(144, 22);
			this.mnuView2_0.Text = "通信状態";
			this.mnuView2_0.Click += new System.EventHandler(this.mnuView2_0_Click);
			// 
			// mnuView2_1
			// 
			this.mnuView2_1.Checked = true;
			this.mnuView2_1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuView2_1.Name = "mnuView2_1";
			this.mnuView2_1.Size = new System.Drawing.Size(144, 22);
			this.mnuView2_1.Text = "エラーコード";
			this.mnuView2_1.Click += new System.EventHandler(this.mnuView2_0_Click);
			// 
			// mnuView2_2
			// 
			this.mnuView2_2.Checked = true;
			this.mnuView2_2.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuView2_2.Name = "mnuView2_2";
			this.mnuView2_2.Size = new System.Drawing.Size(144, 22);
			this.mnuView2_2.Text = "モニタ間隔設定";
			this.mnuView2_2.Click += new System.EventHandler(this.mnuView2_0_Click);
			// 
			// mnuView2_3
			// 
			this.mnuView2_3.Checked = true;
			this.mnuView2_3.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuView2_3.Name = "mnuView2_3";
			this.mnuView2_3.Size = new System.Drawing.Size(144, 22);
			this.mnuView2_3.Text = "通信時間";
			this.mnuView2_3.Click += new System.EventHandler(this.mnuView2_0_Click);
			// 
			// mnuView2_4
			// 
			this.mnuView2_4.Checked = true;
			this.mnuView2_4.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuView2_4.Name = "mnuView2_4";
			this.mnuView2_4.Size = new System.Drawing.Size(144, 22);
			this.mnuView2_4.Text = "通信設定";
			this.mnuView2_4.Click += new System.EventHandler(this.mnuView2_0_Click);
			// 
			// sepView1
			// 
			this.sepView1.Name = "sepView1";
			this.sepView1.Size = new System.Drawing.Size(182, 6);
			// 
			// mnuView3
			// 
			this.mnuView3.Name = "mnuView3";
			this.mnuView3.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F8)));
			this.mnuView3.Size = new System.Drawing.Size(185, 22);
			this.mnuView3.Text = "不透明 (標準)";
			this.mnuView3.Click += new System.EventHandler(this.mnuView0_Click);
			// 
			// mnuView4
			// 
			this.mnuView4.Name = "mnuView4";
			this.mnuView4.ShortcutKeys = System.Windows.Forms.Keys.F8;
			this.mnuView4.Size = new System.Drawing.Size(185, 22);
			this.mnuView4.Text = "不透明度: Up";
			this.mnuView4.Click += new System.EventHandler(this.mnuView0_Click);
			// 
			// mnuView5
			// 
			this.mnuView5.Name = "mnuView5";
			this.mnuView5.ShortcutKeys = System.Windows.Forms.Keys.F7;
			this.mnuView5.Size = new System.Drawing.Size(185, 22);
			this.mnuView5.Text = "不透明度: Down";
			this.mnuView5.Click += new System.EventHandler(this.mnuView0_Click);
			// 
			// mnuView6
			// 
			this.mnuView6.Name = "mnuView6";
			this.mnuView6.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F7)));
			this.mnuView6.Size = new System.Drawing.Size(185, 22);
			this.mnuView6.Text = "透明";
			this.mnuView6.Click += new System.EventHandler(this.mnuView0_Click);
			// 
			// sepView2
			// 
			this.sepView2.Name = "sepView2";
			this.sepView2.Size = new System.Drawing.Size(182, 6);
			// 
			// mnuView7
			// 
			this.mnuView7.Checked = true;
			this.mnuView7.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuView7.Name = "mnuView7";
			this.mnuView7.Size = new System.Drawing.Size(185, 22);
			this.mnuView7.Text = "デバイス情報";
			this.mnuView7.Click += new System.EventHandler(this.mnuView0_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelp0});
			this.mnuHelp.Name = "mnuHelp";
			this.mnuHelp.Size = new System.Drawing.Size(62, 20);
			this.mnuHelp.Text = "ヘルプ(&H)";
			// 
			// mnuHelp0
			// 
			this.mnuHelp0.Name = "mnuHelp0";
			this.mnuHelp0.Size = new System.Drawing.Size(145, 22);
			this.mnuHelp0.Text = "バージョン情報...";
			this.mnuHelp0.Click += new System.EventHandler(this.mnuHelp0_Click);
			// 
			// tmrComm
			// 
			this.tmrComm.Tick += new System.EventHandler(this.TmrComm_Tick);
			// 
			// pnlSetting
			// 
			this.pnlSetting.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlSetting.Controls.Add(this.scrRec);
			this.pnlSetting.Controls.Add(this.cmbXAxis);
			this.pnlSetting.Controls.Add(this.lblMaxY);
			this.pnlSetting.Controls.Add(this.lblMinY);
			this.pnlSetting.Controls.Add(this.Label2);
			this.pnlSetting.Controls.Add(this.Label1);
			this.pnlSetting.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlSetting.Location = new System.Drawing.Point(0, 395);
			this.pnlSetting.Name = "pnlSetting";
			this.pnlSetting.Size = new System.Drawing.Size(712, 32);
			this.pnlSetting.TabIndex = 0;
			this.pnlSetting.Resize += new System.EventHandler(this.pnlSetting_Resize);
			// 
			// scrRec
			// 
			this.scrRec.Enabled = false;
			this.scrRec.Location = new System.Drawing.Point(304, 4);
			this.scrRec.Name = "scrRec";
			this.scrRec.Size = new System.Drawing.Size(400, 20);
			this.scrRec.TabIndex = 1;
			this.scrRec.ValueChanged += new System.EventHandler(this.scrRec_ValueChanged);
			// 
			// cmbXAxis
			// 
			this.cmbXAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbXAxis.FormattingEnabled = true;
			this.cmbXAxis.Location = new System.Drawing.Point(36, 4);
			this.cmbXAxis.Name = "cmbXAxis";
			this.cmbXAxis.Size = new System.Drawing.Size(100, 20);
			this.cmbXAxis.TabIndex = 0;
			this.cmbXAxis.SelectedIndexChanged += new System.EventHandler(this.cmbXAxis_SelectedIndexChanged);
			// 
			// lblMaxY
			// 
			this.lblMaxY.BackColor = System.Drawing.Color.White;
			this.lblMaxY.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblMaxY.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblMaxY.Location = new System.Drawing.Point(240, 4);
			this.lblMaxY.Name = "lblMaxY";
			this.lblMaxY.Size = new System.Drawing.Size(60, 20);
			this.lblMaxY.TabIndex = 0;
			this.lblMaxY.Text = "4000";
			this.lblMaxY.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblMaxY.Click += new System.EventHandler(this.lblMaxY_Click);
			// 
			// lblMinY
			// 
			this.lblMinY.BackColor = System.Drawing.Color.White;
			this.lblMinY.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblMinY.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblMinY.Location = new System.Drawing.Point(176, 4);
			this.lblMinY.Name = "lblMinY";
			this.lblMinY.Size = new System.Drawing.Size(60, 20);
			this.lblMinY.TabIndex = 0;
			this.lblMinY.Text = "0";
			this.lblMinY.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblMinY.Click += new System.EventHandler(this.lblMinY_Click);
			// 
			// Label2
			// 
			this.Label2.AutoSize = true;
			this.Label2.Location = new System.Drawing.Point(148, 8);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(24, 12);
			this.Label2.TabIndex = 0;
			this.Label2.Text = "Y軸";
			// 
			// Label1
			// 
			this.Label1.AutoSize = true;
			this.Label1.Location = new System.Drawing.Point(8, 8);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(24, 12);
			this.Label1.TabIndex = 0;
			this.Label1.Text = "X軸";
			// 
			// picGraph
			// 
			this.picGraph.BackColor = System.Drawing.Color.Black;
			this.picGraph.Location = new System.Drawing.Point(0, 0);
			this.picGraph.Name = "picGraph";
			this.picGraph.Size = new System.Drawing.Size(548, 368);
			this.picGraph.TabIndex = 7;
			this.picGraph.TabStop = false;
			// 
			// tmrGraph
			// 
			this.tmrGraph.Tick += new System.EventHandler(this.tmrGraph_Tick);
			// 
			// pnlInfo
			// 
			this.pnlInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlInfo.Controls.Add(this.dgvInfo);
			this.pnlInfo.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlInfo.Location = new System.Drawing.Point(552, 24);
			this.pnlInfo.Name = "pnlInfo";
			this.pnlInfo.Size = new System.Drawing.Size(160, 371);
			this.pnlInfo.TabIndex = 8;
			// 
			// dgvInfo
			// 
			this.dgvInfo.AllowUserToAddRows = false;
			this.dgvInfo.AllowUserToDeleteRows = false;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvInfo.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvInfo.ColumnHeadersHeight = 24;
			this.dgvInfo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDevice,
            this.colView,
            this.colColor});
			this.dgvInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvInfo.Location = new System.Drawing.Point(0, 0);
			this.dgvInfo.MultiSelect = false;
			this.dgvInfo.Name = "dgvInfo";
			this.dgvInfo.RowHeadersVisible = false;
			this.dgvInfo.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvInfo.Size = new System.Drawing.Size(156, 367);
			this.dgvInfo.TabIndex = 0;
			this.dgvInfo.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvInfo_CellPainting);
			this.dgvInfo.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvInfo_CellValueChanged);
			this.dgvInfo.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvInfo_CurrentCellDirtyStateChanged);
			// 
			// colDevice
			// 
			this.colDevice.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			this.colDevice.DefaultCellStyle = dataGridViewCellStyle2;
			this.colDevice.HeaderText = "デバイス";
			this.colDevice.Name = "colDevice";
			this.colDevice.ReadOnly = true;
			this.colDevice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.colDevice.Width = 60;
			// 
			// colView
			// 
			this.colView.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.colView.HeaderText = "表示";
			this.colView.Name = "colView";
			this.colView.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.colView.Width = 40;
			// 
			// colColor
			// 
			this.colColor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.colColor.DefaultCellStyle = dataGridViewCellStyle3;
			this.colColor.HeaderText = "色";
			this.colColor.Name = "colColor";
			this.colColor.ReadOnly = true;
			this.colColor.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.colColor.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.colColor.Width = 32;
			// 
			// pnlGraph
			// 
			this.pnlGraph.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlGraph.Controls.Add(this.picGraph);
			this.pnlGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlGraph.Location = new System.Drawing.Point(0, 24);
			this.pnlGraph.Name = "pnlGraph";
			this.pnlGraph.Size = new System.Drawing.Size(552, 371);
			this.pnlGraph.TabIndex = 9;
			this.pnlGraph.Resize += new System.EventHandler(this.pnlGraph_Resize);
			// 
			// tmrGrid
			// 
			this.tmrGrid.Tick += new System.EventHandler(this.tmrGrid_Tick);
			// 
			// dlgOpen
			// 
			this.dlgOpen.Filter = "ログデータファイル|*.csv";
			// 
			// frmMain
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(712, 449);
			this.Controls.Add(this.pnlGraph);
			this.Controls.Add(this.pnlInfo);
			this.Controls.Add(this.pnlSetting);
			this.Controls.Add(this.stsApp);
			this.Controls.Add(this.mnuApp);
			this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "PLC Chart Monitor";
			this.Activated += new System.EventHandler(this.frmMain_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
			this.Shown += new System.EventHandler(this.frmMain_Shown);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.frmMain_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.frmMain_DragEnter);
			this.Move += new System.EventHandler(this.frmMain_Move);
			this.Resize += new System.EventHandler(this.frmMain_Resize);
			this.stsApp.ResumeLayout(false);
			this.stsApp.PerformLayout();
			this.mnuApp.ResumeLayout(false);
			this.mnuApp.PerformLayout();
			this.pnlSetting.ResumeLayout(false);
			this.pnlSetting.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picGraph)).EndInit();
			this.pnlInfo.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvInfo)).EndInit();
			this.pnlGraph.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

    }

		#endregion
	}
}
