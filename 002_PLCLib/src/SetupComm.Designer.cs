namespace PLCLib
{
	partial class SetupComm {
		/// <summary>
		/// Free any resources in use.
		/// </summary>
		/// <param name="disposing">Discard the managed resources if true, otherwise false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Design required methods.
		/// Do not modify it through the code editor.
		/// </summary>
		private void InitializeComponent() {
			cmbVender = new System.Windows.Forms.ComboBox();
			cmbProtocol = new System.Windows.Forms.ComboBox();
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			txtIP0 = new UpDownTextBox();
			txtIP1 = new UpDownTextBox();
			txtIP2 = new UpDownTextBox();
			txtIP3 = new UpDownTextBox();
			grpAscii = new System.Windows.Forms.GroupBox();
			rdoAsc = new UnselectRadioButton();
			rdoBin = new UnselectRadioButton();
			grpUdp = new System.Windows.Forms.GroupBox();
			rdoUdp = new UnselectRadioButton();
			rdoTcp = new UnselectRadioButton();
			label4 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			txtPort = new UpDownTextBox();
			txtBind = new UpDownTextBox();
			label6 = new System.Windows.Forms.Label();
			txtTimeout = new UpDownTextBox();
			tabParameter = new System.Windows.Forms.TabControl();
			tpgSetting = new System.Windows.Forms.TabPage();
			tpgDetail = new System.Windows.Forms.TabPage();
			grpDetailMC = new System.Windows.Forms.GroupBox();
			label17 = new System.Windows.Forms.Label();
			label16 = new System.Windows.Forms.Label();
			label15 = new System.Windows.Forms.Label();
			label14 = new System.Windows.Forms.Label();
			label13 = new System.Windows.Forms.Label();
			label12 = new System.Windows.Forms.Label();
			label7 = new System.Windows.Forms.Label();
			grpMCSize = new System.Windows.Forms.GroupBox();
			rdoMCSize2 = new UnselectRadioButton();
			rdoMCSize0 = new UnselectRadioButton();
			rdoMCSize1 = new UnselectRadioButton();
			txtMCNetwork = new UpDownTextBox();
			txtMCPC = new UpDownTextBox();
			txtMCReqIO = new UpDownTextBox();
			txtMCReqStn = new UpDownTextBox();
			label11 = new System.Windows.Forms.Label();
			txtMCCpuCheck = new UpDownTextBox();
			label10 = new System.Windows.Forms.Label();
			label8 = new System.Windows.Forms.Label();
			label9 = new System.Windows.Forms.Label();
			grpDetailFINS = new System.Windows.Forms.GroupBox();
			label20 = new System.Windows.Forms.Label();
			label19 = new System.Windows.Forms.Label();
			label18 = new System.Windows.Forms.Label();
			txtFINSDA2 = new UpDownTextBox();
			label24 = new System.Windows.Forms.Label();
			label23 = new System.Windows.Forms.Label();
			label22 = new System.Windows.Forms.Label();
			txtFINSDA1 = new UpDownTextBox();
			label21 = new System.Windows.Forms.Label();
			txtFINSDNA = new UpDownTextBox();
			grpDetailPCLink = new System.Windows.Forms.GroupBox();
			label25 = new System.Windows.Forms.Label();
			txtPCCPU = new UpDownTextBox();
			label26 = new System.Windows.Forms.Label();
			label27 = new System.Windows.Forms.Label();
			btnOK = new UnselectButton{};
			btnCancel = new UnselectButton{};

			this.grpAscii.SuspendLayout();
			this.grpUdp.SuspendLayout();
			this.tabParameter.SuspendLayout();
			this.tpgSetting.SuspendLayout();
			this.tpgDetail.SuspendLayout();
			this.grpDetailMC.SuspendLayout();
			this.grpMCSize.SuspendLayout();
			this.grpDetailFINS.SuspendLayout();
			this.grpDetailPCLink.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmbVender
			// 
			this.cmbVender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbVender.FormattingEnabled = true;
			this.cmbVender.Location = new System.Drawing.Point(60, 8);
			this.cmbVender.Name = "cmbVender";
			this.cmbVender.Size = new System.Drawing.Size(160, 20);
			this.cmbVender.TabIndex = 0;
			this.cmbVender.SelectedIndexChanged += new System.EventHandler(this.CmbVender_SelectedIndexChanged);
			this.cmbVender.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// cmbProtocol
			// 
			this.cmbProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbProtocol.FormattingEnabled = true;
			this.cmbProtocol.Location = new System.Drawing.Point(60, 36);
			this.cmbProtocol.Name = "cmbProtocol";
			this.cmbProtocol.Size = new System.Drawing.Size(160, 20);
			this.cmbProtocol.TabIndex = 1;
			this.cmbProtocol.SelectedIndexChanged += new System.EventHandler(this.CmbProtocol_SelectedIndexChanged);
			this.cmbProtocol.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(42, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "メーカー";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(49, 12);
			this.label2.TabIndex = 0;
			this.label2.Text = "プロトコル";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(8, 67);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(51, 12);
			this.label3.TabIndex = 0;
			this.label3.Text = "IPアドレス";
			// 
			// txtIP0
			// 
			this.txtIP0.IMaximum = 255;
			this.txtIP0.IMinimum = 0;
			this.txtIP0.Location = new System.Drawing.Point(60, 64);
			this.txtIP0.Name = "txtIP0";
			this.txtIP0.Size = new System.Drawing.Size(40, 19);
			this.txtIP0.TabIndex = 2;
			this.txtIP0.UMinimum = ((ulong)(0ul));
			this.txtIP0.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// txtIP1
			// 
			this.txtIP1.IMaximum = 255;
			this.txtIP1.IMinimum = 0;
			this.txtIP1.Location = new System.Drawing.Point(100, 64);
			this.txtIP1.Name = "txtIP1";
			this.txtIP1.Size = new System.Drawing.Size(40, 19);
			this.txtIP1.TabIndex = 3;
			this.txtIP1.UMinimum = ((ulong)(0ul));
			this.txtIP1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// txtIP2
			// 
			this.txtIP2.IMaximum = 255;
			this.txtIP2.IMinimum = 0;
			this.txtIP2.Location = new System.Drawing.Point(140, 64);
			this.txtIP2.Name = "txtIP2";
			this.txtIP2.Size = new System.Drawing.Size(40, 19);
			this.txtIP2.TabIndex = 4;
			this.txtIP2.UMinimum = ((ulong)(0ul));
			this.txtIP2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// txtIP3
			// 
			this.txtIP3.IMaximum = 255;
			this.txtIP3.IMinimum = 0;
			this.txtIP3.Location = new System.Drawing.Point(180, 64);
			this.txtIP3.Name = "txtIP3";
			this.txtIP3.Size = new System.Drawing.Size(40, 19);
			this.txtIP3.TabIndex = 5;
			this.txtIP3.UMinimum = ((ulong)(0ul));
			this.txtIP3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// grpAscii
			// 
			this.grpAscii.Controls.Add(this.rdoAsc);
			this.grpAscii.Controls.Add(this.rdoBin);
			this.grpAscii.Location = new System.Drawing.Point(156, 84);
			this.grpAscii.Name = "grpAscii";
			this.grpAscii.Size = new System.Drawing.Size(64, 60);
			this.grpAscii.TabIndex = 10;
			this.grpAscii.TabStop = false;
			// 
			// rdoAsc
			// 
			this.rdoAsc.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoAsc.Location = new System.Drawing.Point(8, 32);
			this.rdoAsc.Name = "rdoAsc";
			this.rdoAsc.SelectionColor = System.Drawing.Color.LightCoral;
			this.rdoAsc.Size = new System.Drawing.Size(48, 24);
			this.rdoAsc.TabIndex = 11;
			this.rdoAsc.TabStop = true;
			this.rdoAsc.Text = "Ascii";
			this.rdoAsc.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.rdoAsc.UseVisualStyleBackColor = true;
			this.rdoAsc.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// rdoBin
			// 
			this.rdoBin.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoBin.Location = new System.Drawing.Point(8, 8);
			this.rdoBin.Name = "rdoBin";
			this.rdoBin.SelectionColor = System.Drawing.Color.LightGreen;
			this.rdoBin.Size = new System.Drawing.Size(48, 24);
			this.rdoBin.TabIndex = 10;
			this.rdoBin.TabStop = true;
			this.rdoBin.Text = "Binary";
			this.rdoBin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.rdoBin.UseVisualStyleBackColor = true;
			this.rdoBin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// grpUdp
			// 
			this.grpUdp.Controls.Add(this.rdoUdp);
			this.grpUdp.Controls.Add(this.rdoTcp);
			this.grpUdp.Location = new System.Drawing.Point(156, 144);
			this.grpUdp.Name = "grpUdp";
			this.grpUdp.Size = new System.Drawing.Size(64, 60);
			this.grpUdp.TabIndex = 10;
			this.grpUdp.TabStop = false;
			// 
			// rdoUdp
			// 
			this.rdoUdp.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoUdp.Location = new System.Drawing.Point(8, 32);
			this.rdoUdp.Name = "rdoUdp";
			this.rdoUdp.SelectionColor = System.Drawing.Color.Gold;
			this.rdoUdp.Size = new System.Drawing.Size(48, 24);
			this.rdoUdp.TabIndex = 13;
			this.rdoUdp.TabStop = true;
			this.rdoUdp.Text = "UDP";
			this.rdoUdp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.rdoUdp.UseVisualStyleBackColor = true;
			this.rdoUdp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// rdoTcp
			// 
			this.rdoTcp.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoTcp.Location = new System.Drawing.Point(8, 8);
			this.rdoTcp.Name = "rdoTcp";
			this.rdoTcp.SelectionColor = System.Drawing.Color.LightBlue;
			this.rdoTcp.Size = new System.Drawing.Size(48, 24);
			this.rdoTcp.TabIndex = 12;
			this.rdoTcp.TabStop = true;
			this.rdoTcp.Text = "TCP";
			this.rdoTcp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.rdoTcp.UseVisualStyleBackColor = true;
			this.rdoTcp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(8, 95);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(57, 12);
			this.label4.TabIndex = 0;
			this.label4.Text = "ポート番号";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(8, 125);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(70, 24);
			this.label5.TabIndex = 0;
			this.label5.Text = "バインドポート\r\n*通常は0";
			// 
			// txtPort
			// 
			this.txtPort.IMaximum = 65535;
			this.txtPort.IMinimum = 0;
			this.txtPort.Location = new System.Drawing.Point(84, 92);
			this.txtPort.Name = "txtPort";
			this.txtPort.Size = new System.Drawing.Size(60, 19);
			this.txtPort.TabIndex = 6;
			this.txtPort.UMinimum = ((ulong)(0ul));
			this.txtPort.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// txtBind
			// 
			this.txtBind.IMaximum = 65535;
			this.txtBind.IMinimum = 0;
			this.txtBind.Location = new System.Drawing.Point(84, 128);
			this.txtBind.Name = "txtBind";
			this.txtBind.Size = new System.Drawing.Size(60, 19);
			this.txtBind.TabIndex = 7;
			this.txtBind.UMinimum = ((ulong)(0ul));
			this.txtBind.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(8, 169);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(58, 24);
			this.label6.TabIndex = 0;
			this.label6.Text = "タイムアウト\r\n[ms]";
			// 
			// txtTimeout
			// 
			this.txtTimeout.IMaximum = 65535;
			this.txtTimeout.IMinimum = 0;
			this.txtTimeout.Location = new System.Drawing.Point(84, 172);
			this.txtTimeout.Name = "txtTimeout";
			this.txtTimeout.Size = new System.Drawing.Size(60, 19);
			this.txtTimeout.TabIndex = 8;
			this.txtTimeout.UMinimum = ((ulong)(0ul));
			this.txtTimeout.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// tabParameter
			// 
			this.tabParameter.Controls.Add(this.tpgSetting);
			this.tabParameter.Controls.Add(this.tpgDetail);
			this.tabParameter.ItemSize = new System.Drawing.Size(116, 18);
			this.tabParameter.Location = new System.Drawing.Point(4, 4);
			this.tabParameter.Name = "tabParameter";
			this.tabParameter.SelectedIndex = 0;
			this.tabParameter.Size = new System.Drawing.Size(236, 236);
			this.tabParameter.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tabParameter.TabIndex = 0;
			this.tabParameter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// tpgSetting
			// 
			this.tpgSetting.Controls.Add(this.label1);
			this.tpgSetting.Controls.Add(this.grpUdp);
			this.tpgSetting.Controls.Add(this.cmbVender);
			this.tpgSetting.Controls.Add(this.grpAscii);
			this.tpgSetting.Controls.Add(this.cmbProtocol);
			this.tpgSetting.Controls.Add(this.txtTimeout);
			this.tpgSetting.Controls.Add(this.label2);
			this.tpgSetting.Controls.Add(this.txtBind);
			this.tpgSetting.Controls.Add(this.label3);
			this.tpgSetting.Controls.Add(this.txtPort);
			this.tpgSetting.Controls.Add(this.label4);
			this.tpgSetting.Controls.Add(this.txtIP3);
			this.tpgSetting.Controls.Add(this.label6);
			this.tpgSetting.Controls.Add(this.txtIP2);
			this.tpgSetting.Controls.Add(this.label5);
			this.tpgSetting.Controls.Add(this.txtIP1);
			this.tpgSetting.Controls.Add(this.txtIP0);
			this.tpgSetting.Location = new System.Drawing.Point(4, 22);
			this.tpgSetting.Name = "tpgSetting";
			this.tpgSetting.Padding = new System.Windows.Forms.Padding(3);
			this.tpgSetting.Size = new System.Drawing.Size(228, 210);
			this.tpgSetting.TabIndex = 0;
			this.tpgSetting.Text = "接続先";
			this.tpgSetting.UseVisualStyleBackColor = true;
			// 
			// tpgDetail
			// 
			this.tpgDetail.Controls.Add(this.grpDetailMC);
			this.tpgDetail.Controls.Add(this.grpDetailFINS);
			this.tpgDetail.Controls.Add(this.grpDetailPCLink);
			this.tpgDetail.Location = new System.Drawing.Point(4, 22);
			this.tpgDetail.Name = "tpgDetail";
			this.tpgDetail.Padding = new System.Windows.Forms.Padding(3);
			this.tpgDetail.Size = new System.Drawing.Size(228, 210);
			this.tpgDetail.TabIndex = 1;
			this.tpgDetail.Text = "詳細";
			this.tpgDetail.UseVisualStyleBackColor = true;
			// 
			// grpDetailMC
			// 
			this.grpDetailMC.Controls.Add(this.label17);
			this.grpDetailMC.Controls.Add(this.label16);
			this.grpDetailMC.Controls.Add(this.label15);
			this.grpDetailMC.Controls.Add(this.label14);
			this.grpDetailMC.Controls.Add(this.label13);
			this.grpDetailMC.Controls.Add(this.label12);
			this.grpDetailMC.Controls.Add(this.label7);
			this.grpDetailMC.Controls.Add(this.grpMCSize);
			this.grpDetailMC.Controls.Add(this.txtMCNetwork);
			this.grpDetailMC.Controls.Add(this.txtMCPC);
			this.grpDetailMC.Controls.Add(this.txtMCReqIO);
			this.grpDetailMC.Controls.Add(this.txtMCReqStn);
			this.grpDetailMC.Controls.Add(this.label11);
			this.grpDetailMC.Controls.Add(this.txtMCCpuCheck);
			this.grpDetailMC.Controls.Add(this.label10);
			this.grpDetailMC.Controls.Add(this.label8);
			this.grpDetailMC.Controls.Add(this.label9);
			this.grpDetailMC.Location = new System.Drawing.Point(8, 8);
			this.grpDetailMC.Name = "grpDetailMC";
			this.grpDetailMC.Size = new System.Drawing.Size(212, 196);
			this.grpDetailMC.TabIndex = 20;
			this.grpDetailMC.TabStop = false;
			this.grpDetailMC.Text = "MCプロトコル or SLMP";
			this.grpDetailMC.Visible = false;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(164, 120);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(41, 12);
			this.label17.TabIndex = 0;
			this.label17.Text = "4～240";
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(170, 96);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(29, 12);
			this.label16.TabIndex = 0;
			this.label16.Text = "0x00";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(166, 72);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(37, 12);
			this.label15.TabIndex = 0;
			this.label15.Text = "0x3FF";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(179, 48);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(11, 12);
			this.label14.TabIndex = 0;
			this.label14.Text = "0";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(179, 24);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(11, 12);
			this.label13.TabIndex = 0;
			this.label13.Text = "0";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(160, 8);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(48, 12);
			this.label12.TabIndex = 0;
			this.label12.Text = "*Default";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(8, 23);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(81, 12);
			this.label7.TabIndex = 0;
			this.label7.Text = "ネットワーク番号";
			// 
			// grpMCSize
			// 
			this.grpMCSize.Controls.Add(this.rdoMCSize2);
			this.grpMCSize.Controls.Add(this.rdoMCSize0);
			this.grpMCSize.Controls.Add(this.rdoMCSize1);
			this.grpMCSize.Location = new System.Drawing.Point(8, 140);
			this.grpMCSize.Name = "grpMCSize";
			this.grpMCSize.Size = new System.Drawing.Size(168, 48);
			this.grpMCSize.TabIndex = 20;
			this.grpMCSize.TabStop = false;
			this.grpMCSize.Text = "アクセスCPU種別";
			// 
			// rdoMCSize2
			// 
			this.rdoMCSize2.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoMCSize2.Location = new System.Drawing.Point(112, 16);
			this.rdoMCSize2.Name = "rdoMCSize2";
			this.rdoMCSize2.SelectionColor = System.Drawing.Color.LightCoral;
			this.rdoMCSize2.Size = new System.Drawing.Size(48, 24);
			this.rdoMCSize2.TabIndex = 27;
			this.rdoMCSize2.TabStop = true;
			this.rdoMCSize2.Text = "A";
			this.rdoMCSize2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.rdoMCSize2.UseVisualStyleBackColor = true;
			this.rdoMCSize2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// rdoMCSize0
			// 
			this.rdoMCSize0.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoMCSize0.Location = new System.Drawing.Point(8, 16);
			this.rdoMCSize0.Name = "rdoMCSize0";
			this.rdoMCSize0.SelectionColor = System.Drawing.Color.LightGreen;
			this.rdoMCSize0.Size = new System.Drawing.Size(48, 24);
			this.rdoMCSize0.TabIndex = 25;
			this.rdoMCSize0.TabStop = true;
			this.rdoMCSize0.Text = "Q/L";
			this.rdoMCSize0.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.rdoMCSize0.UseVisualStyleBackColor = true;
			this.rdoMCSize0.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// rdoMCSize1
			// 
			this.rdoMCSize1.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoMCSize1.Location = new System.Drawing.Point(60, 16);
			this.rdoMCSize1.Name = "rdoMCSize1";
			this.rdoMCSize1.SelectionColor = System.Drawing.Color.Gold;
			this.rdoMCSize1.Size = new System.Drawing.Size(48, 24);
			this.rdoMCSize1.TabIndex = 26;
			this.rdoMCSize1.TabStop = true;
			this.rdoMCSize1.Text = "QnA";
			this.rdoMCSize1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.rdoMCSize1.UseVisualStyleBackColor = true;
			this.rdoMCSize1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// txtMCNetwork
			// 
			this.txtMCNetwork.IMaximum = 255;
			this.txtMCNetwork.IMinimum = 0;
			this.txtMCNetwork.Location = new System.Drawing.Point(96, 20);
			this.txtMCNetwork.Name = "txtMCNetwork";
			this.txtMCNetwork.Size = new System.Drawing.Size(60, 19);
			this.txtMCNetwork.TabIndex = 20;
			this.txtMCNetwork.UMinimum = ((ulong)(0ul));
			this.txtMCNetwork.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// txtMCPC
			// 
			this.txtMCPC.IMaximum = 255;
			this.txtMCPC.IMinimum = 0;
			this.txtMCPC.Location = new System.Drawing.Point(96, 44);
			this.txtMCPC.Name = "txtMCPC";
			this.txtMCPC.Size = new System.Drawing.Size(60, 19);
			this.txtMCPC.TabIndex = 21;
			this.txtMCPC.UMinimum = ((ulong)(0ul));
			this.txtMCPC.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// txtMCReqIO
			// 
			this.txtMCReqIO.DataType = UpDownTextBox.Type.INTH;
			this.txtMCReqIO.IMaximum = 1023;
			this.txtMCReqIO.IMinimum = 0;
			this.txtMCReqIO.Location = new System.Drawing.Point(96, 68);
			this.txtMCReqIO.Name = "txtMCReqIO";
			this.txtMCReqIO.Size = new System.Drawing.Size(60, 19);
			this.txtMCReqIO.TabIndex = 22;
			this.txtMCReqIO.UMinimum = ((ulong)(0ul));
			this.txtMCReqIO.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// txtMCReqStn
			// 
			this.txtMCReqStn.DataType = UpDownTextBox.Type.INTH;
			this.txtMCReqStn.IMaximum = 1023;
			this.txtMCReqStn.IMinimum = 0;
			this.txtMCReqStn.Location = new System.Drawing.Point(96, 92);
			this.txtMCReqStn.Name = "txtMCReqStn";
			this.txtMCReqStn.Size = new System.Drawing.Size(60, 19);
			this.txtMCReqStn.TabIndex = 23;
			this.txtMCReqStn.UMinimum = ((ulong)(0ul));
			this.txtMCReqStn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(8, 113);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(78, 24);
			this.label11.TabIndex = 0;
			this.label11.Text = "CPU監視タイマ\r\n*250ms単位";
			// 
			// txtMCCpuCheck
			// 
			this.txtMCCpuCheck.IMaximum = 65535;
			this.txtMCCpuCheck.IMinimum = 0;
			this.txtMCCpuCheck.Location = new System.Drawing.Point(96, 116);
			this.txtMCCpuCheck.Name = "txtMCCpuCheck";
			this.txtMCCpuCheck.Size = new System.Drawing.Size(60, 19);
			this.txtMCCpuCheck.TabIndex = 24;
			this.txtMCCpuCheck.UMinimum = ((ulong)(0ul));
			this.txtMCCpuCheck.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(8, 95);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(81, 12);
			this.label10.TabIndex = 0;
			this.label10.Text = "要求先 局番号";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(8, 47);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(76, 12);
			this.label8.TabIndex = 0;
			this.label8.Text = "PC番号(局番)";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(8, 71);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(86, 12);
			this.label9.TabIndex = 0;
			this.label9.Text = "要求先 I/O番号";
			// 
			// grpDetailFINS
			// 
			this.grpDetailFINS.Controls.Add(this.label20);
			this.grpDetailFINS.Controls.Add(this.label19);
			this.grpDetailFINS.Controls.Add(this.label18);
			this.grpDetailFINS.Controls.Add(this.txtFINSDA2);
			this.grpDetailFINS.Controls.Add(this.label24);
			this.grpDetailFINS.Controls.Add(this.label23);
			this.grpDetailFINS.Controls.Add(this.label22);
			this.grpDetailFINS.Controls.Add(this.txtFINSDA1);
			this.grpDetailFINS.Controls.Add(this.label21);
			this.grpDetailFINS.Controls.Add(this.txtFINSDNA);
			this.grpDetailFINS.Location = new System.Drawing.Point(8, 8);
			this.grpDetailFINS.Name = "grpDetailFINS";
			this.grpDetailFINS.Size = new System.Drawing.Size(212, 196);
			this.grpDetailFINS.TabIndex = 20;
			this.grpDetailFINS.TabStop = false;
			this.grpDetailFINS.Text = "FINS";
			this.grpDetailFINS.Visible = false;
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(8, 89);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(74, 24);
			this.label20.TabIndex = 0;
			this.label20.Text = "ノードアドレス2\r\n(DA2)";
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(8, 57);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(74, 24);
			this.label19.TabIndex = 0;
			this.label19.Text = "ノードアドレス1\r\n(DA1)";
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(8, 29);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(93, 24);
			this.label18.TabIndex = 0;
			this.label18.Text = "ネットワークアドレス\r\n(DNA)";
			// 
			// txtFINSDA2
			// 
			this.txtFINSDA2.DataType = UpDownTextBox.Type.INTH;
			this.txtFINSDA2.IMaximum = 254;
			this.txtFINSDA2.IMinimum = 0;
			this.txtFINSDA2.Location = new System.Drawing.Point(104, 92);
			this.txtFINSDA2.Name = "txtFINSDA2";
			this.txtFINSDA2.Size = new System.Drawing.Size(60, 19);
			this.txtFINSDA2.TabIndex = 22;
			this.txtFINSDA2.UMinimum = ((ulong)(0ul));
			this.txtFINSDA2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// label24
			// 
			this.label24.AutoSize = true;
			this.label24.Location = new System.Drawing.Point(180, 95);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(11, 12);
			this.label24.TabIndex = 0;
			this.label24.Text = "0";
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(180, 63);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(11, 12);
			this.label23.TabIndex = 0;
			this.label23.Text = "0";
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.Location = new System.Drawing.Point(180, 35);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(11, 12);
			this.label22.TabIndex = 0;
			this.label22.Text = "0";
			// 
			// txtFINSDA1
			// 
			this.txtFINSDA1.IMaximum = 254;
			this.txtFINSDA1.IMinimum = 0;
			this.txtFINSDA1.Location = new System.Drawing.Point(104, 60);
			this.txtFINSDA1.Name = "txtFINSDA1";
			this.txtFINSDA1.Size = new System.Drawing.Size(60, 19);
			this.txtFINSDA1.TabIndex = 21;
			this.txtFINSDA1.UMinimum = ((ulong)(0ul));
			this.txtFINSDA1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.Location = new System.Drawing.Point(156, 12);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(48, 12);
			this.label21.TabIndex = 0;
			this.label21.Text = "*Default";
			// 
			// txtFINSDNA
			// 
			this.txtFINSDNA.IMaximum = 127;
			this.txtFINSDNA.IMinimum = 0;
			this.txtFINSDNA.Location = new System.Drawing.Point(104, 32);
			this.txtFINSDNA.Name = "txtFINSDNA";
			this.txtFINSDNA.Size = new System.Drawing.Size(60, 19);
			this.txtFINSDNA.TabIndex = 20;
			this.txtFINSDNA.UMinimum = ((ulong)(0ul));
			this.txtFINSDNA.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// grpDetailPCLink
			// 
			this.grpDetailPCLink.Controls.Add(this.label25);
			this.grpDetailPCLink.Controls.Add(this.txtPCCPU);
			this.grpDetailPCLink.Controls.Add(this.label26);
			this.grpDetailPCLink.Controls.Add(this.label27);
			this.grpDetailPCLink.Location = new System.Drawing.Point(8, 8);
			this.grpDetailPCLink.Name = "grpDetailPCLink";
			this.grpDetailPCLink.Size = new System.Drawing.Size(212, 196);
			this.grpDetailPCLink.TabIndex = 20;
			this.grpDetailPCLink.TabStop = false;
			this.grpDetailPCLink.Text = "PCリンク";
			this.grpDetailPCLink.Visible = false;
			// 
			// label25
			// 
			this.label25.AutoSize = true;
			this.label25.Location = new System.Drawing.Point(8, 36);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(52, 12);
			this.label25.TabIndex = 0;
			this.label25.Text = "CPU番号";
			// 
			// txtPCCPU
			// 
			this.txtPCCPU.IMaximum = 4;
			this.txtPCCPU.IMinimum = 1;
			this.txtPCCPU.Location = new System.Drawing.Point(68, 32);
			this.txtPCCPU.Name = "txtPCCPU";
			this.txtPCCPU.Size = new System.Drawing.Size(60, 19);
			this.txtPCCPU.TabIndex = 20;
			this.txtPCCPU.UMinimum = ((ulong)(0ul));
			this.txtPCCPU.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// label26
			// 
			this.label26.AutoSize = true;
			this.label26.Location = new System.Drawing.Point(132, 12);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(48, 12);
			this.label26.TabIndex = 0;
			this.label26.Text = "*Default";
			// 
			// label27
			// 
			this.label27.AutoSize = true;
			this.label27.Location = new System.Drawing.Point(152, 36);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(11, 12);
			this.label27.TabIndex = 0;
			this.label27.Text = "1";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(8, 244);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(112, 28);
			this.btnOK.TabIndex = 100;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
			this.btnOK.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(124, 244);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(112, 28);
			this.btnCancel.TabIndex = 101;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FocusControl_KeyDown);
			// 
			// SetupComm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(246, 279);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabParameter);
			this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetupComm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "通信設定";
			this.grpAscii.ResumeLayout(false);
			this.grpUdp.ResumeLayout(false);
			this.tabParameter.ResumeLayout(false);
			this.tpgSetting.ResumeLayout(false);
			this.tpgSetting.PerformLayout();
			this.tpgDetail.ResumeLayout(false);
			this.grpDetailMC.ResumeLayout(false);
			this.grpDetailMC.PerformLayout();
			this.grpMCSize.ResumeLayout(false);
			this.grpDetailFINS.ResumeLayout(false);
			this.grpDetailFINS.PerformLayout();
			this.grpDetailPCLink.ResumeLayout(false);
			this.grpDetailPCLink.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ComboBox cmbVender;
		private System.Windows.Forms.ComboBox cmbProtocol;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private UpDownTextBox txtIP0;
		private UpDownTextBox txtIP1;
		private UpDownTextBox txtIP2;
		private UpDownTextBox txtIP3;
		private System.Windows.Forms.GroupBox grpAscii;
		private UnselectRadioButton rdoAsc;
		private UnselectRadioButton rdoBin;
		private System.Windows.Forms.GroupBox grpUdp;
		private UnselectRadioButton rdoUdp;
		private UnselectRadioButton rdoTcp;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private UpDownTextBox txtPort;
		private UpDownTextBox txtBind;
		private System.Windows.Forms.Label label6;
		private UpDownTextBox txtTimeout;
		private System.Windows.Forms.TabControl tabParameter;
		private System.Windows.Forms.TabPage tpgSetting;
		private System.Windows.Forms.TabPage tpgDetail;
		private UnselectButton btnOK;
		private UnselectButton btnCancel;
		private System.Windows.Forms.Label label7;
		private UpDownTextBox txtMCNetwork;
		private System.Windows.Forms.Label label8;
		private UpDownTextBox txtMCPC;
		private UpDownTextBox txtMCReqIO;
		private UpDownTextBox txtMCReqStn;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private UpDownTextBox txtMCCpuCheck;
		private System.Windows.Forms.GroupBox grpMCSize;
		private UnselectRadioButton rdoMCSize2;
		private UnselectRadioButton rdoMCSize0;
		private UnselectRadioButton rdoMCSize1;
		private System.Windows.Forms.GroupBox grpDetailMC;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.GroupBox grpDetailFINS;
		private System.Windows.Forms.GroupBox grpDetailPCLink;
		private System.Windows.Forms.Label label18;
		private UpDownTextBox txtFINSDNA;
		private System.Windows.Forms.Label label19;
		private UpDownTextBox txtFINSDA1;
		private UpDownTextBox txtFINSDA2;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label25;
		private UpDownTextBox txtPCCPU;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Label label27;
	}
}
