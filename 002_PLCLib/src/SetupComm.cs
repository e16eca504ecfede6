/*
 * Lets the user edit a CommParameter in a modal dialog. The constructor pushes each field of the
 * incoming parameter into the controls through private properties, and GetParameter pulls the
 * values back out through the same properties. Each property turns a number into combo, radio or
 * text-box state and back, clamping to the text box's IMinimum/IMaximum. Choosing a vendor
 * rebuilds the protocol list. Choosing a protocol fixes the Ascii/Binary choice and shows one
 * detail group. The OK button and Enter run IsInputOk and close the form only when it returns
 * true; Escape always cancels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace PLCLib
{
	public partial class SetupComm : Form
	{
		#region <<<< パラメータ >>>>
		/// <summary>
		/// These display strings are also dictionary keys: the Vender and Protocol getters look the
		/// combo text up in _VenderList and _ProtocolList, so changing one string changes both what
		/// the combo shows and what it resolves to.
		/// </summary>
		private const string VENDER_M = "三菱";
		private const string VENDER_O = "OMRON";
		private const string VENDER_K = "KEYENCE";
		private const string VENDER_Y = "横河";
		private const string PRTCL_MC = "MCプロトコル(3E)";
		private const string PRTCL_FINS = "FINS";
		private const string PRTCL_HILINK = "上位リンク";
		private const string PRTCL_PCLINK = "PCリンク";
		private const string PRTCL_SLMP = "SLMP(3E)";
		#endregion

		/// <summary>
		/// Maps combo text to the number stored in CommParameter. Lookups go by text, not by list
		/// position, which matters because cmbProtocol only ever holds a subset of _ProtocolList.
		/// </summary>
		private readonly Dictionary<string, int> _VenderList;
		private readonly Dictionary<string, int> _ProtocolList;
		/// <summary>
		/// Set while CmbProtocol_SelectedIndexChanged changes cmbProtocol.SelectedIndex itself, so
		/// the event that change raises returns at once instead of re-entering the handler.
		/// </summary>
		private bool _fProtocolChk;
		/// <summary>
		/// Fixed layout of the 16 boxes: 0-3 are the IP octets (IPAddress relies on this), 4-6 are
		/// port, bind port and timeout, 7-11 are the MC group, 12-14 the FINS group and 15 the PC
		/// link CPU. IsInputOk walks every slot.
		/// </summary>
		private readonly UpDownTextBox[] _txt;

		/// <summary>
		/// The controls must exist before they are stored in _txt. The property setters below need
		/// both dictionaries filled, so the field assignments come last.
		/// </summary>
		public SetupComm(CommParameter prm)
		{
			InitializeComponent();

			_txt = new UpDownTextBox[16];
			_txt[0] = this.txtIP0;
			_txt[1] = this.txtIP1;
			_txt[2] = this.txtIP2;
			_txt[3] = this.txtIP3;

			_txt[4] = this.txtPort;
			_txt[5] = this.txtBind;
			_txt[6] = this.txtTimeout;

			_txt[7] = this.txtMCNetwork;
			_txt[8] = this.txtMCPC;
			_txt[9] = this.txtMCReqIO;
			_txt[10] = this.txtMCReqStn;
			_txt[11] = this.txtMCCpuCheck;

			_txt[12] = this.txtFINSDNA;
			_txt[13] = this.txtFINSDA1;
			_txt[14] = this.txtFINSDA2;

			_txt[15] = this.txtPCCPU;

			#region < Vender >
			// リストの設定
			_VenderList = new Dictionary<string, int>()
			{
				{VENDER_M,	0},
				{VENDER_O,	1},
				{VENDER_K,	2},
				{VENDER_Y,	3},
			};

			// BeginUpdate/EndUpdate hold off repainting while the list is refilled.
			this.cmbVender.BeginUpdate();
			this.cmbVender.Items.Clear();
			foreach (string str in _VenderList.Keys)
			{
				this.cmbVender.Items.Add(str.ToString());
			}
			this.cmbVender.EndUpdate();
			#endregion

			#region < Protocol  >
			// リストの設定
			_ProtocolList = new Dictionary<string, int>()
			{
				{PRTCL_MC,				0},
				{PRTCL_FINS,			1},
				{PRTCL_HILINK,			2},
				{PRTCL_PCLINK,			3},
				{PRTCL_SLMP,			4},
			};
			#endregion

			// Vender has to be set before Protocol. Selecting a vendor raises
			// CmbVender_SelectedIndexChanged, which fills cmbProtocol, and the Protocol setter
			// does nothing while that list is empty. Selecting the protocol text then raises
			// CmbProtocol_SelectedIndexChanged, which lays out the detail groups.
			this.Vender = (int)(prm.Vender);
			this.Protocol = (int)(prm.Protocol);
			this.IPAddress = prm.IPAddress;
			this.PortNumber = prm.PortNumber;
			this.BindPort = prm.BindPort;
			this.Timeout = prm.Timeout;
			this.IsAscii = prm.IsAscii;
			this.IsUDP = prm.IsUDP;
			this.MCNetwork = prm.NetworkNumber;
			this.MCPC = prm.PCNumber;
			this.MCReqIO = prm.ReqUnitIONumber;
			this.MCReqStn = prm.ReqUnitStnNumber;
			this.MCCpuCheck = prm.CPUCheckTime;
			this.MCSizeType = prm.SizeType;
			this.FINSDNA = prm.DNA;
			this.FINSDA1 = prm.DA1;
			this.FINSDA2 = prm.DA2;
			this.PCCpu = prm.CPUNumber;
		}

		#region <<<< 各種パラメータの設定値／リストインデックス／画面表示値などの変換 >>>>
		///////////////////////////////////////////////////////////////////////////
		// メーカー
		private int Vender
		{
			// Returns -1 when the combo text is empty (nothing selected) or is not a key. Callers
			// treat any negative value as "no vendor".
			get
			{
				int n;
				if (!_VenderList.TryGetValue(this.cmbVender.Text, out n))
				{
					n = -1;
				}
				return n;
			}
			set
			{
				// Out-of-range values, and calls made before the list is filled, are ignored and
				// the current selection is kept.
				if (this.cmbVender.Items.Count < 1)
				{
					return;
				}
				if (value < 0 || value >= this.cmbVender.Items.Count)
				{
					return;
				}
				this.cmbVender.SelectedIndex = value;
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// プロトコル
		private int Protocol
		{
			get
			{
				// Yields the protocol number, not the list index. With vendor 0 the list is
				// [PRTCL_MC, PRTCL_SLMP], so picking index 1 returns 4.
				int n;
				if (!_ProtocolList.TryGetValue(this.cmbProtocol.Text, out n))
				{
					n = -1;
				}
				return n;
			}
			set
			{
				// Needs a filled list, so it only works after a vendor has been selected. Values
				// outside 0..4 are ignored.
				if (this.cmbProtocol.Items.Count < 1)
				{
					return;
				}
				if (value < 0 || value > 4)
				{
					return;
				}
				// Setting Text on a DropDownList combo selects the item whose text matches. Any
				// exception raised here, including one from the handlers this triggers, is
				// swallowed and the selection is left as it ended up.
				try
				{
					switch (value)
					{
						case 0:		// MCプロトコル
							this.cmbProtocol.Text = PRTCL_MC;
							break;
						case 1:		// FINS
							this.cmbProtocol.Text = PRTCL_FINS;
							break;
						case 2:		// 上位リンク
							this.cmbProtocol.Text = PRTCL_HILINK;
							break;
						case 3:		// PCリンク
							this.cmbProtocol.Text = PRTCL_PCLINK;
							break;
						case 4:		// SLMP
							this.cmbProtocol.Text = PRTCL_SLMP;
							break;
						default:
							break;
					}
				}
				catch
				{
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// IPアドレス
		private string IPAddress
		{
			get
			{
				int[] data = new int[4];
				for (int i = 0; i < 4; i++)
				{
					if (!int.TryParse(_txt[i].Text, out data[i]))
					{
						data[i] = 0;
					}
					if (data[i] < 0) data[i] = 0;
					if (data[i] > 255) data[i] = 255;
				}
				return data[0].ToString() + "." + data[1].ToString() + "." + data[2].ToString() + "." + data[3].ToString();
			}
			set
			{
				// Missing parts are filled with 0 and each part is clamped the same way as in the
				// getter, so "10.0.5" fills the boxes with 10, 0, 5, 0.
				string[] data = value.Split('.');

				if (data == null)
				{
					this.txtIP0.Text = "0";
					this.txtIP1.Text = "0";
					this.txtIP2.Text = "0";
					this.txtIP3.Text = "0";
				}
				else
				{
					for (int i = 0; i < 4; i++)
					{
						int n;
						if (data.Length > i)
						{
							if (!int.TryParse(data[i], out n))
							{
								n = 0;
							}
							if (n < 0) n = 0;
							if (n > 255) n = 255;
						}
						else
						{
							n = 0;
						}
						_txt[i].Text = n.ToString();
					}
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// ポート番号
		private int PortNumber
		{
			get
			{
				// Same pattern as every numeric property below. Text is parsed as hex when the
				// box's DataType is INTH and as decimal otherwise. Text that does not parse
				// becomes 0, and the result is clamped to the box's IMinimum..IMaximum. The getter
				// therefore never fails, even though IsInputOk would reject the same text.
				var txt = this.txtPort;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtPort;
				// Out-of-range values are clamped before they are shown, so a stored 70000 appears
				// as 65535 and nothing reports the change.
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					// INTH boxes show upper-case hex with no prefix, which matches the HexNumber
					// parse in the getter.
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// バインドポート
		private int BindPort
		{
			get
			{
				var txt = this.txtBind;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtBind;
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// タイムアウト
		private int Timeout
		{
			get
			{
				var txt = this.txtTimeout;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtTimeout;
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// Ascii
		private bool IsAscii
		{
			// Only rdoAsc is read. If neither button is checked the result is false, the same as
			// Binary.
			get { return this.rdoAsc.Checked; }
			set
			{
				if (value)
				{
					this.rdoAsc.Checked = true;
				}
				else
				{
					this.rdoBin.Checked = true;
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// UDP
		private bool IsUDP
		{
			get { return this.rdoUdp.Checked; }
			set
			{
				if (value)
				{
					this.rdoUdp.Checked = true;
				}
				else
				{
					this.rdoTcp.Checked = true;
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// MC プロトコル用：ネットワーク番号
		private int MCNetwork
		{
			get
			{
				var txt = this.txtMCNetwork;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtMCNetwork;
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// MC プロトコル用：PC番号
		private int MCPC
		{
			get
			{
				var txt = this.txtMCPC;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtMCPC;
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// MC プロトコル用：マルチドロップ(要求先I/O番号)
		private int MCReqIO
		{
			// This box is INTH with a maximum of 1023, so 1023 is written as "3FF" and "3FF" reads
			// back as 1023. Typing "400" reads back as 1024, is clamped to 1023, and fails
			// IsInputOk.
			get
			{
				var txt = this.txtMCReqIO;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtMCReqIO;
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// MC プロトコル用：マルチドロップ(要求先局番号)
		private int MCReqStn
		{
			get
			{
				var txt = this.txtMCReqStn;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtMCReqStn;
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// MC プロトコル用：CPU監視タイマ
		private int MCCpuCheck
		{
			get
			{
				var txt = this.txtMCCpuCheck;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtMCCpuCheck;
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// MC プロトコル用：局内CPU
		private int MCSizeType
		{
			// Checked in order 0, 1, 2. If nothing is checked it falls back to 0, the same value
			// the setter uses for an unknown number.
			get
			{
				if (this.rdoMCSize0.Checked)
				{
					return 0;
				}
				if (this.rdoMCSize1.Checked)
				{
					return 1;
				}
				if (this.rdoMCSize2.Checked)
				{
					return 2;
				}
				return 0;
			}
			set
			{
				switch (value)
				{
					case 0:
						this.rdoMCSize0.Checked = true;
						break;
					case 1:
						this.rdoMCSize1.Checked = true;
						break;
					case 2:
						this.rdoMCSize2.Checked = true;
						break;
					default:
						this.rdoMCSize0.Checked = true;
						break;
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// FINS用：ネットワークアドレス
		private int FINSDNA
		{
			get
			{
				var txt = this.txtFINSDNA;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtFINSDNA;
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// FINS用：ノードアドレス1
		private int FINSDA1
		{
			get
			{
				var txt = this.txtFINSDA1;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtFINSDA1;
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// FINS用：ノードアドレス2
		private int FINSDA2
		{
			get
			{
				var txt = this.txtFINSDA2;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtFINSDA2;
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// PCリンク用：CPU番号
		private int PCCpu
		{
			get
			{
				// The minimum here is 1, not 0, so blank or unparsable text becomes 0 and is then
				// clamped to 1.
				var txt = this.txtPCCPU;
				int n;
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(txt.Text, NumberStyles.HexNumber, null, out n))
					{
						n = 0;
					}
				}
				else
				{
					if (!int.TryParse(txt.Text, out n))
					{
						n = 0;
					}
				}
				if (n < txt.IMinimum) n = (int)(txt.IMinimum);
				if (n > txt.IMaximum) n = (int)(txt.IMaximum);
				return n;
			}
			set
			{
				var txt = this.txtPCCPU;
				if (value < txt.IMinimum) value = (int)(txt.IMinimum);
				if (value > txt.IMaximum) value = (int)(txt.IMaximum);
				if (txt.DataType == UpDownTextBox.Type.INTH)
				{
					txt.Text = value.ToString("X");
				}
				else
				{
					txt.Text = value.ToString();
				}
			}
		}
		#endregion

		/// <summary>
		/// Checks that the vendor/protocol pair is one the protocol list could offer, along with
		/// the Ascii/Binary choice some pairs require. It then checks that all 16 boxes hold
		/// in-range values. The first failure returns false; nothing is shown to the user.
		/// </summary>
		private bool IsInputOk()
		{
			// メーカーは
			int vendor = this.Vender;
			if (vendor < 0)
			{
				return false;
			}

			// プロトコルは
			int prot = this.Protocol;
			if (prot < 0)
			{
				return false;
			}
			switch (vendor)
			{
				// Vendor 0 accepts protocol numbers 0 or 4 only.
				case 0:	// 三菱
					if (prot != 0 && prot != 4)			// MC or SLMP
					{
						return false;
					}
					break;
				case 1:	// OMRON FINS
					if (prot != 1)					// FINS
					{
						return false;
					}
					// FINSの時はバイナリしかない
					if (!this.rdoBin.Checked)
					{
						// Vendor 1 accepts protocol 1 and only with Binary checked;
						// CmbProtocol_SelectedIndexChanged normally forces this.
						return false;
					}
					break;
				case 2:	// KEYENCE
					if (prot != 0 && prot != 2)		// MCプロトコル or 上位リンク
					{
						return false;
					}
					// Vendor 2 accepts 0 or 2, and protocol 2 also requires Ascii.
					if (prot == 2)
					{
						if (!this.rdoAsc.Checked)	// KV上位リンクはAsciiのみ
						{
							return false;
						}
					}
					break;
				case 3:	// YOKOGAWA PLC
					if (prot != 3)					// PCリンク
					{
						return false;
					}
					break;
				default:
					return false;
			}

			// UpDownTextBoxに値が入っているか
			for (int i = 0; i < _txt.Length; i++)
			{
				// Every box is checked, including those in hidden detail groups. For example, a
				// blank txtPCCPU blocks OK even when vendor 0 is selected. Unlike the getters,
				// this does not clamp: an out-of-range value is a failure.
				if (String.IsNullOrEmpty(_txt[i].Text))
				{
					return false;
				}
				int n;
				if (_txt[i].DataType == UpDownTextBox.Type.INTH)
				{
					if (!int.TryParse(_txt[i].Text, NumberStyles.HexNumber, null, out n))
					{
						return false;
					}
				}
				else
				{
					if (!int.TryParse(_txt[i].Text, out n))
					{
						return false;
					}
				}
				if (n < _txt[i].IMinimum || n > _txt[i].IMaximum)
				{
					return false;
				}
			}
			return true;
		}

		public CommParameter GetParameter()
		{
			// Reads each value through the clamping properties. Vender and Protocol are cast to
			// the enums unchanged, so if nothing is selected the -1 from the getters is passed
			// through.
			CommParameter prm = new CommParameter()
			{
				Vender = (PLCComm.VenderNames)(Vender),
				Protocol = (PLCComm.ProtocolNames)(Protocol),
				IPAddress = this.IPAddress,
				PortNumber = this.PortNumber,
				BindPort = this.BindPort,
				Timeout = this.Timeout,
				IsAscii = this.IsAscii,
				IsUDP = this.IsUDP,
				NetworkNumber = this.MCNetwork,
				PCNumber = this.MCPC,
				ReqUnitIONumber = this.MCReqIO,
				ReqUnitStnNumber = this.MCReqStn,
				CPUCheckTime = this.MCCpuCheck,
				SizeType = this.MCSizeType,
				DNA = this.FINSDNA,
				DA1 = this.FINSDA1,
				DA2 = this.FINSDA2,
				CPUNumber = this.PCCpu
			};

			return prm;
		}

		///////////////////////////////////////////////////////////////////////////
		// イベント

		// メーカー変更時
		private void CmbVender_SelectedIndexChanged(object sender, EventArgs e)
		{
			// 初期化時は処理を行わない
			if (String.IsNullOrEmpty(this.cmbVender.Text) || this.cmbVender.SelectedIndex < 0)
			{
				// Clearing the items or loading the form can raise this event with no selection.
				// Returning here keeps the protocol list from being rebuilt from an empty state.
				return;
			}

			// Vender取得
			int n = this.Vender;
			if (n < 0)
			{
				return;
			}
			// Saved before the list is cleared so the same protocol stays selected when the new
			// vendor also offers it.
			string prot = this.cmbProtocol.Text;

			switch (n)
			{
				default:
					return;
				case 0:		// 三菱
					this.cmbProtocol.BeginUpdate();
					// After Clear the selection is -1, so the SelectedIndex set below always
					// counts as a change and raises CmbProtocol_SelectedIndexChanged, which sets
					// up the detail groups.
					this.cmbProtocol.Items.Clear();
					this.cmbProtocol.Items.Add(PRTCL_MC);
					this.cmbProtocol.Items.Add(PRTCL_SLMP);
					this.cmbProtocol.EndUpdate();
					// Switching from vendor 2 with PRTCL_MC selected keeps index 0 (MC). A
					// protocol this vendor does not offer falls back to index 0.
					if (prot == PRTCL_MC)
					{
						this.cmbProtocol.SelectedIndex = 0;
					}
					else
					if (prot == PRTCL_SLMP)
					{
						this.cmbProtocol.SelectedIndex = 1;
					}
					else
					{
						this.cmbProtocol.SelectedIndex = 0;
					}
					break;
				case 1:		// OMRON FINS
					this.cmbProtocol.BeginUpdate();
					this.cmbProtocol.Items.Clear();
					this.cmbProtocol.Items.Add(PRTCL_FINS);
					this.cmbProtocol.EndUpdate();
					// Single-item lists just select that item.
					this.cmbProtocol.SelectedIndex = 0;
					break;
				case 2:		// KEYENCE
					this.cmbProtocol.BeginUpdate();
					this.cmbProtocol.Items.Clear();
					this.cmbProtocol.Items.Add(PRTCL_MC);
					this.cmbProtocol.Items.Add(PRTCL_HILINK);
					this.cmbProtocol.EndUpdate();
					if (prot == PRTCL_MC)
					{
						this.cmbProtocol.SelectedIndex = 0;
					}
					else
					if (prot == PRTCL_HILINK)
					{
						this.cmbProtocol.SelectedIndex = 1;
					}
					else
					{
						this.cmbProtocol.SelectedIndex = 0;
					}
					break;
				case 3:		// YOKOGAWA PLC
					this.cmbProtocol.BeginUpdate();
					this.cmbProtocol.Items.Clear();
					this.cmbProtocol.Items.Add(PRTCL_PCLINK);
					this.cmbProtocol.EndUpdate();
					this.cmbProtocol.SelectedIndex = 0;
					break;
			}
			return;
		}

		// プロトコル変更時
		private void CmbProtocol_SelectedIndexChanged(object sender, EventArgs e)
		{
			// イベントをキャンセル
			if (_fProtocolChk)
			{
				// Re-entry from the SelectedIndex changes made further down in this handler.
				return;
			}
			// 特殊な場合を除き戻る
			if (String.IsNullOrEmpty(this.cmbProtocol.Text) || this.cmbProtocol.SelectedIndex < 0)
			{
				return;
			}
			int n = this.Vender;
			if (n < 0)
			{
				return;
			}
			// m is the protocol number from _ProtocolList, so it is compared against 0..4, not
			// against the list index.
			int m = this.Protocol;
			if (m < 0)
			{
				return;
			}
			// 二重にイベント呼び出しさせない
			_fProtocolChk = true;

			// For each vendor this repairs a protocol the vendor cannot use, then sets the
			// Ascii/Binary choice and decides which detail group is shown. The three groups share
			// one location on tpgDetail, so at most one is visible.
			switch (n)
			{
				case 0:		// 三菱
					switch (m)
					{
						case 0:		// MCプロトコル
						case 4:		// SLMP
							break;
						default:
							// 不適切なプロトコル指定
							m = 0;
							// Index 0 is PRTCL_MC for both vendor 0 and vendor 2, so m = 0 stays
							// consistent with the reset selection.
							this.cmbProtocol.SelectedIndex = 0;
							break;
					}
					this.grpAscii.Enabled = true;
				
					this.grpDetailMC.Visible = true;
					this.grpDetailFINS.Visible = false;
					this.grpDetailPCLink.Visible = false;
					// The CPU-type choice is only enabled for protocol 0; with protocol 4 it stays
					// disabled but keeps its last value.
					if (m == 0)
					{
						this.grpMCSize.Enabled = true;
					}
					else
					{
						this.grpMCSize.Enabled = false;		// SLMPはMCサイズ指定は無い
					}
					break;
				case 1:		// OMRON FINS
					if (m != 1)	// FINS
					{
						// 不適切なプロトコル指定
						this.cmbProtocol.SelectedIndex = 0;
					}
					// FINSの時はBinaryしかない
					this.rdoBin.Checked = true;
					// Binary is checked before the group is disabled, so the state IsInputOk
					// requires is already in place.
					this.grpAscii.Enabled = false;

					this.grpDetailMC.Visible = false;
					this.grpDetailFINS.Visible = true;
					this.grpDetailPCLink.Visible = false;
					break;
				case 2:		// KEYENCE
					switch (m)
					{
						case 0:		// MCプロトコル
						case 2:		// 上位リンク
							break;
						default:
							// 不適切なプロトコル指定
							m = 0;
							this.cmbProtocol.SelectedIndex = 0;
							break;
					}
					// MCプロトコルなら
					if (m == 0)
					{
						this.grpAscii.Enabled = true;

						this.grpDetailMC.Visible = true;
						this.grpDetailFINS.Visible = false;
						this.grpDetailPCLink.Visible = false;

						// For this vendor the CPU type is fixed at index 0 (Q/L) and locked so the
						// user cannot change it.
						this.grpMCSize.Enabled = false;		// KV専用(Q/L)なのでMCサイズ指定は無い
						this.rdoMCSize0.Checked = true;

					}
					else
					{
						// The protocol-2 path shows no detail group and locks Ascii, which
						// IsInputOk requires for this pairing.
						this.rdoAsc.Checked = true;
						this.grpAscii.Enabled = false;

						this.grpDetailMC.Visible = false;
						this.grpDetailFINS.Visible = false;
						this.grpDetailPCLink.Visible = false;
					}
					break;
				case 3:		// YOKOGAWA PLC
					if (m != 3)	// PCリンク
					{
						// 不適切なプロトコル指定
						this.cmbProtocol.SelectedIndex = 0;
					}
					// The PC link group is shown and both Ascii and Binary stay selectable.
					this.grpAscii.Enabled = true;

					this.grpDetailMC.Visible = false;
					this.grpDetailFINS.Visible = false;
					this.grpDetailPCLink.Visible = true;
					break;
			}
			// イベント呼び出し許可
			_fProtocolChk = false;
		}

		// OKボタンクリック
		private void BtnOK_Click(object sender, EventArgs e)
		{
			// btnOK has no DialogResult of its own, so the form stays open until this assignment,
			// which closes the modal dialog.
			if (IsInputOk())
			{
				this.DialogResult = DialogResult.OK;
			}
		}

		// カーソルキーにてFocus移動したときの対応
		private void FocusControl_KeyDown(object sender, KeyEventArgs e)
		{
			var _btn = sender as Button;
			var _cmb = sender as ComboBox;

			switch (e.KeyCode)
			{
				// Every input control, the tab control and both buttons share this handler, so
				// Enter from any field acts as OK.
				case Keys.Enter:
					// ComboBoxのドロップダウン表示中は何もしない
					if (_cmb != null && _cmb.DroppedDown)
					{
						// While the list is dropped down, Enter is left for the combo to confirm
						// its item.
						return;
					}
					// Buttonの場合は何もしない
					if (_btn != null)
					{
						return;
					}
					// OKボタングループ
					if (IsInputOk())
					{
						// Same validation as BtnOK_Click. When it fails, the key is still marked
						// handled and the form stays open.
						this.DialogResult = DialogResult.OK;
					}
					e.Handled = true;
					break;
				case Keys.Escape:
					// キャンセルボタン
					this.DialogResult = DialogResult.Cancel;
					// Escape cancels without any validation, matching btnCancel's DialogResult.
					e.Handled = true;
					break;
				default:
					break;
			}
		}
	}
}
