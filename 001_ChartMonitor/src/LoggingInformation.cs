/*
 * Holds the logging setup: an optional start trigger made of one DeviceInformation with a
 * comparison and a value, the logged device list, the sampling interval and the maximum record
 * count. ReadFromFile builds an instance from an INI file, clamping counts and intervals and
 * accepting several spellings for types and comparisons. Before a connection is sampled,
 * GetDeviceNames turns that connection's trigger and items into one sorted, deduplicated list of
 * device names. It then writes each device's DataIndex and BitMask back into the shared
 * DeviceInformation objects. Compare tests a read trigger value against the stored condition, and
 * Clone deep-copies so those write-backs stay local to the copy.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;

namespace ChartMonitor
{
    /// <summary>
    /// ロギング設定情報クラス
    /// </summary>
    public class LoggingInformation
    {
        private const int DEF_INTERVAL = 1000;	//    1秒
        private const int DEF_REC_COUNT = 100000;	// 100000レコード
        private const int MIN_REC_COUNT = 1000;	//   1000レコード
        private const int MAX_REC_COUNT = 10000000;	// 10000000レコード
        //
        // 最大デバイス数（200だとINIファイルが壊れるので16にしておく）
        public const int MAX_ITEMS = 16;
        //
        // 最小サンプリング間隔（0.25秒）
        public const int MIN_INTERVAL = 250;
        //
        // INIファイルのセクションとキー名
        //
        // 共通
        private const string INI_SEC_COMMON = "Common";
        private const string INI_KEY_TRIG = "UseTrigger";		// 有効/無効
        private const string INI_KEY_TRIG_IDX = "TrigIndex";	//     接続先
        private const string INI_KEY_TRIG_TYP = "TrigType";		//     種別
        private const string INI_KEY_TRIG_DEV = "TrigDevice";	//     デバイス
        private const string INI_KEY_TRIG_VAL = "TrigValue";	//     条件値
        private const string INI_KEY_TRIG_CMP = "TrigCompare";	//     比較条件式
        private const string INI_KEY_INTERVAL = "Interval";		// 測定間隔
        private const string INI_KEY_REC_COUNT = "RecordCount";	// 最大レコード数
        private const string INI_KEY_COUNT = "DataCount";		// デバイス数
        // デバイスデータ
        private const string INI_SEC_DATA = "Data";
        private const string INI_KEY_VIEW = "IsView";		// グラフで表示するか
        private const string INI_KEY_CNN_IDX = "ConnectionIndex";// 接続先
        private const string INI_KEY_TYPE = "DataType";		// データタイプ
        private const string INI_KEY_DEVICE = "Device";		// デバイス
        private const string INI_KEY_NAME = "Name";			// 表示名
        private const string INI_KEY_DIGITAL = "IsDigital";	// 表示方法
        private const string INI_KEY_COLOR = "LineColor";	// 線色

        // 接続トリガー関連
        private bool _fTrig;			// 有効
        /// <summary>
        /// Kept non-null: the constructor creates one and the TriggerInfo setter replaces null with
        /// a fresh default.
        /// </summary>
        private DeviceInformation _Trig;	// 対象デバイス（DeviceInformationは流用する）
        /// <summary>
        /// Held as a signed int for every data type; for UINT32, ReadFromFile stores it through U2S
        /// and Compare converts it back with S2U.
        /// </summary>
        private int _TrigVal;			// 比較値（説明が分かりにくいので条件値とする）
        private CmpType _TrigCmp;		// 比較条件（DeviceInformationのフィールドは使わないので別にした）

        // 収集値
        private List<DeviceInformation> _Item;
        // 測定間隔
        private int _Intvl;
        // 最大レコード数
        private int _RecCnt;

        /// <summary>
        /// 比較条件
        /// </summary>
        public enum CmpType
        {
            /// <summary>=</summary>
            EQ,
            /// <summary><></summary>
            NE,
            /// <summary><</summary>
            LT,
            /// <summary><=</summary>
            LE,
            /// <summary>></summary>
            GT,
            /// <summary>>=</summary>
            GE
        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public LoggingInformation()
        {
            _fTrig = false;
            _Trig = new DeviceInformation();
            _TrigVal = 0;
            _TrigCmp = CmpType.EQ;

            // 保持
            _Item = new List<DeviceInformation>();
            // The defaults of 1000 ms and 100000 records already lie inside the ranges the setters
            // enforce.
            _Intvl = DEF_INTERVAL;
            _RecCnt = DEF_REC_COUNT;
        }

        /// <summary>
        /// 測定開始条件を有効にするかを取得・設定します。
        /// </summary>
        public bool UseTrigger
        {
            get { return _fTrig; }
            set { _fTrig = value; }
        }

        /// <summary>
        /// 測定開始条件情報を取得・設定します。
        /// </summary>
        public DeviceInformation TriggerInfo
        {
            get { return _Trig; }
            set
            {
                // Null becomes a default DeviceInformation, so GetDeviceNames and Compare can
                // dereference TriggerInfo without a null check.
                if (value == null) {
                    _Trig = new DeviceInformation();
                } else {
                    _Trig = value;
                }
            }
        }

        /// <summary>
        /// 測定開始条件値を取得・設定します。
        /// </summary>
        public int TriggerValue
        {
            get { return _TrigVal; }
            set { _TrigVal = value; }
        }

        /// <summary>
        /// 測定開始条件の比較条件を取得・設定します。
        /// </summary>
        public CmpType TriggerCmpType
        {
            get { return _TrigCmp; }
            set { _TrigCmp = value; }
        }

        /// <summary>
        /// ロギングで監視する値を取得・設定します。
        /// </summary>
        public List<DeviceInformation> Items
        {
            get { return _Item; }
            set
            {
                // Null becomes an empty list; a non-null list is stored by reference, so later
                // changes the caller makes to it show up here.
                if(value == null) {
                    _Item = new List<DeviceInformation>();
                } else {
                    _Item = value;
                }
            }
        }

        /// <summary>
        /// データを収集する間隔（msec）を取得・設定します。
        /// </summary>
        public int Interval
        {
            get { return _Intvl; }
            set
            {
                // Anything below MIN_INTERVAL is raised to it, e.g. 100 becomes 250; there is no
                // upper limit.
                if (value < 1) value = 1;
                if (value < MIN_INTERVAL) value = MIN_INTERVAL;
                _Intvl = value;
            }
        }

        /// <summary>
        /// 最大収集数を取得・設定します。
        /// </summary>
        public int MaxRecordCount
        {
            get { return _RecCnt; }
            set
            {
                // Clamped to 1000..10000000, e.g. 500 becomes 1000 and 20000000 becomes 10000000.
                if (value < MIN_REC_COUNT) value = MIN_REC_COUNT;
                if (value > MAX_REC_COUNT) value = MAX_REC_COUNT;
                _RecCnt = value;
            }
        }

        /// <summary>
        /// ロギング設定情報をINIファイルから読み込みます
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>ロギング設定情報</returns>
		public static LoggingInformation ReadFromFile(string path)
		{
			LoggingInformation ret = new LoggingInformation();
			PLCLib.IniFileAccess ini = new PLCLib.IniFileAccess(path);
			int idx, tmp, cnt;
			int i;
			string sec;
			string val;
			DeviceInformation dev;
			
			// トリガー
			//   デバイスは汎用性を増すためにデータタイプも読み込む
			val = ini.GetValueString(INI_SEC_COMMON, INI_KEY_TRIG, "0");
			// Only "1" or "true" in any letter case turn the trigger on; any other text, including
			// "yes", leaves it off.
			ret.UseTrigger = (val.ToUpper() == "1" || val.ToUpper() == "TRUE") ? true : false;
			
			idx = ini.GetValueInt(INI_SEC_COMMON, INI_KEY_TRIG_IDX, 0);
			if (idx < 0) idx = 0;
			ret.TriggerInfo.ConnectionIndex = idx;

			val = ini.GetValueString(INI_SEC_COMMON, INI_KEY_TRIG_TYP, "0");
			// Accepts the type name in any case or its enum position as a digit; the default "0"
			// and any unknown text give BIT.
			ret.TriggerInfo.DataType = 
					  (val.ToUpper() == "BIT"    || val.ToUpper() == "0") ? DeviceInformation.DatType.BIT
					: (val.ToUpper() == "INT16"  || val.ToUpper() == "1") ? DeviceInformation.DatType.INT16
					: (val.ToUpper() == "UINT16" || val.ToUpper() == "2") ? DeviceInformation.DatType.UINT16
					: (val.ToUpper() == "BCD16"  || val.ToUpper() == "3") ? DeviceInformation.DatType.BCD16
					: (val.ToUpper() == "INT32"  || val.ToUpper() == "4") ? DeviceInformation.DatType.INT32
					: (val.ToUpper() == "UINT32" || val.ToUpper() == "5") ? DeviceInformation.DatType.UINT32
					: (val.ToUpper() == "BCD32"  || val.ToUpper() == "6") ? DeviceInformation.DatType.BCD32
					: DeviceInformation.DatType.BIT;
			
			ret.TriggerInfo.Device = ini.GetValueString(INI_SEC_COMMON, INI_KEY_TRIG_DEV, "");
			// For UINT32 the value is read through the uint overload, chosen by the 0u default,
			// and stored in the int field via U2S; Compare reverses this with S2U.
			if (ret.TriggerInfo.DataType == DeviceInformation.DatType.UINT32) {
				uint u1 = ini.GetValueInt(INI_SEC_COMMON, INI_KEY_TRIG_VAL, 0u);
				ret.TriggerValue = PLCLib.DataConvert.U2S(u1);
			} else {
				ret.TriggerValue = ini.GetValueInt(INI_SEC_COMMON, INI_KEY_TRIG_VAL, 0);
			}

			val = ini.GetValueString(INI_SEC_COMMON, INI_KEY_TRIG_CMP, "0");
			// A condition may be written as a mnemonic, a digit 0 to 5, an ASCII operator, its
			// full-width form, or ≦ and ≧ for LE and GE; anything else gives EQ.
			ret.TriggerCmpType = 
					  (val.ToUpper() == "EQ" || val.ToUpper() == "0" || val.ToUpper() == "=" || val == "＝" ) ? CmpType.EQ
					: (val.ToUpper() == "NE" || val.ToUpper() == "<>" || val.ToUpper() == "!="|| val == "＜＞" || val == "！＝" || val.ToUpper() == "1") ? CmpType.NE
					: (val.ToUpper() == "LT" || val.ToUpper() == "2" || val.ToUpper() == "<" || val == "＜") ? CmpType.LT
					: (val.ToUpper() == "LE" || val == "<=" || val == "＜＝" || val.ToUpper() == "3" || val == "≦") ? CmpType.LE
					: (val.ToUpper() == "GT" || val.ToUpper() == "4" || val.ToUpper() == ">" || val == "＞") ? CmpType.GT
					: (val.ToUpper() == "GE" || val == ">=" || val == "＞＝" || val.ToUpper() == "5" || val == "≧") ? CmpType.GE
					: CmpType.EQ;

			// 共通
			tmp = ini.GetValueInt(INI_SEC_COMMON, INI_KEY_INTERVAL, DEF_INTERVAL);
			if (tmp < MIN_INTERVAL) tmp = MIN_INTERVAL;		// ※ログ保存の最小間隔制限
			ret.Interval = tmp;
			
			tmp = ini.GetValueInt(INI_SEC_COMMON, INI_KEY_REC_COUNT, DEF_REC_COUNT);
			if (tmp < MIN_REC_COUNT) tmp = MIN_REC_COUNT;
			if (tmp > MAX_REC_COUNT) tmp = MAX_REC_COUNT;
			ret.MaxRecordCount = tmp;
			
			// The item count is clamped to 0..MAX_ITEMS, e.g. DataCount=20 reads only sections
			// Data0 to Data15, and a negative count reads none.
			cnt = ini.GetValueInt(INI_SEC_COMMON, INI_KEY_COUNT, 0);
			if (cnt < 0) cnt = 0;
			if (cnt > MAX_ITEMS) cnt = MAX_ITEMS;
			// デバイスデータ
			for (i = 0; i <= cnt - 1; i++)
			{
				// Item sections are named by appending the zero-based index to "Data", so the
				// first one is "Data0".
				sec = INI_SEC_DATA + i.ToString();
				dev = new DeviceInformation();
				
				val = ini.GetValueString(sec, INI_KEY_VIEW, "0");
				dev.IsView = (val.ToUpper() == "1" || val.ToUpper() == "TRUE") ? true : false;

				idx = ini.GetValueInt(sec, INI_KEY_CNN_IDX, 0);
				if (idx < 0) idx = 0;
				dev.ConnectionIndex = idx;
				
				// Items default to "1", so a missing or unknown type gives INT16, unlike the
				// trigger, which falls back to BIT.
				val = ini.GetValueString(sec, INI_KEY_TYPE, "1");
				dev.DataType = 
					  (val.ToUpper() == "BIT"    || val.ToUpper() == "0") ? DeviceInformation.DatType.BIT
					: (val.ToUpper() == "INT16"  || val.ToUpper() == "1") ? DeviceInformation.DatType.INT16
					: (val.ToUpper() == "UINT16" || val.ToUpper() == "2") ? DeviceInformation.DatType.UINT16
					: (val.ToUpper() == "BCD16"  || val.ToUpper() == "3") ? DeviceInformation.DatType.BCD16
					: (val.ToUpper() == "INT32"  || val.ToUpper() == "4") ? DeviceInformation.DatType.INT32
					: (val.ToUpper() == "UINT32" || val.ToUpper() == "5") ? DeviceInformation.DatType.UINT32
					: (val.ToUpper() == "BCD32"  || val.ToUpper() == "6") ? DeviceInformation.DatType.BCD32
					: DeviceInformation.DatType.INT16;

				dev.Device = ini.GetValueString(sec, INI_KEY_DEVICE, "");
				dev.Name = ini.GetValueString(sec, INI_KEY_NAME, "");

				val = ini.GetValueString(sec, INI_KEY_DIGITAL, "0");
				dev.IsDigital = (val.ToUpper() == "1" || val.ToUpper() == "TRUE") ? true : false;

				val = ini.GetValueString(sec, INI_KEY_COLOR, "Lime");
				// Text that parses as hexadecimal is taken as a packed ARGB value, e.g. "FF00FF00"
				// is opaque green; other text is looked up as a colour name such as the default
				// "Lime".
				if (Int32.TryParse(val, System.Globalization.NumberStyles.HexNumber, null, out idx))
					dev.LineColor = Color.FromArgb(idx);
				else 
					dev.LineColor = Color.FromName(val);

				ret.Items.Add(dev);
			}
			
			return ret;
		}

        /// <summary>
        /// ロギング設定情報をコピーした新しいオブジェクトを生成します。
        /// </summary>
        /// <returns>ロギング設定情報クラスの新しいクローン</returns>
		public LoggingInformation Clone()
		{
			LoggingInformation ret = new LoggingInformation();
			int i;
			
			// トリガー
			ret.UseTrigger = this.UseTrigger;
			// The trigger and each item are cloned rather than shared, so GetDeviceNames writing
			// DataIndex and BitMask on the copy leaves the original untouched.
			ret.TriggerInfo = this.TriggerInfo.Clone();
			ret.TriggerValue = this.TriggerValue;
			ret.TriggerCmpType = this.TriggerCmpType;
			
			// 共通
			for (i = 0; i <= this._Item.Count - 1; i++)
				ret.Items.Add(this._Item[i].Clone());
			// Passing these through the setters again leaves them unchanged, since the source
			// values were already clamped by the same setters.
			ret.Interval = this.Interval;
			ret.MaxRecordCount = this.MaxRecordCount;
			
			return ret;
		}

        /// <summary>
        /// ロギング対象の値のデータ型ごとのデバイスリストを作成します。
        /// </summary>
        /// <param name="idx">接続先</param>
        /// <param name="plc">PLC通信クラス</param>
        /// <param name="cnt">リストに設定された数</param>
        /// <returns>ロギング監視デバイスリスト</returns>
		public string[] GetDeviceNames(int idx, PLCLib.PLCComm plc, ref int cnt)
		{
			// Only entries whose ConnectionIndex equals idx are used; cnt ends up as the number of
			// logged items on that connection, not the list length, and the trigger is not counted
			// in it.
			List<string> lst = new List<string>();
			string dev;
			
			//----------------------------------------------
			// デバイスリストの作成
			// --２バイトデータはそれぞれのデバイス
			// --４バイトデータは先頭デバイスと第２デバイスを収集する

			// 条件値のデバイスを取得
			if (this.UseTrigger && this.TriggerInfo.ConnectionIndex == idx) {
				// For a bit device, the list gets the name from AdjustWordDevice and BitMask keeps
				// the mask from GetBitMaskData, both derived from the trigger's own Device string.
				if (this.TriggerInfo.DataType == DeviceInformation.DatType.BIT) {
					dev = plc.AdjustWordDevice(this.TriggerInfo.Device);
					// The list is still empty at this point, so the trigger entries need no
					// duplicate check.
					lst.Add(dev);
					this.TriggerInfo.BitMask = plc.GetBitMaskData(this.TriggerInfo.Device);
				} else {
					dev = plc.RemakeDevice(this.TriggerInfo.Device, 0);
					lst.Add(dev);
					// This relies on enum order: INT32, UINT32 and BCD32 are the only values at or
					// after INT32, so every 32-bit type adds a second device.
					if (this.TriggerInfo.DataType >= DeviceInformation.DatType.INT32) {
						// 第２ワードも取得する(ビットデバイスは第２ワードデバイスを取得しない)
						dev = plc.RemakeDevice(dev, 1);
						lst.Add(dev);
					}
				}
			}
				
			// 記録対象のデバイスを取得
			cnt = 0;
			foreach(DeviceInformation info1 in this.Items) {
				if (info1.ConnectionIndex == idx) {
					// 賢いデバイスリストを作らないとビットデバイスしかないデータロガー使用時に
					//   ビットデバイスも記録できない
					if (info1.DataType == DeviceInformation.DatType.BIT) {
						dev = plc.AdjustWordDevice(info1.Device);
						// Contains keeps one entry per name, so an item whose name matches the
						// trigger or another item adds no second entry.
						if (!lst.Contains(dev)) lst.Add(dev);
						info1.BitMask = plc.GetBitMaskData(info1.Device);
					} else {
						dev = plc.RemakeDevice(info1.Device, 0);
						if (!lst.Contains(dev)) lst.Add(dev);
						if (info1.DataType >= DeviceInformation.DatType.INT32) {
							// 第２ワードを取得する
							dev = plc.RemakeDeviceWord(dev, 1);
							if (!lst.Contains(dev)) lst.Add(dev);
						}
					}
					// The item is counted even when its device name was already in the list.
					cnt++;
				}
			}
				
			// plc is passed as the IComparer<string> for the sort; every DataIndex is looked up
			// after this point because positions taken before sorting would point at the wrong
			// entries.
			if (lst.Count > 1) lst.Sort(plc);

			// lstから条件値のデバイスのインデックスを取得
			if (this.UseTrigger && TriggerInfo.ConnectionIndex == idx) {
				// Names are rebuilt exactly as when they were added, so IndexOf finds the same
				// strings; only the first word is looked up.
				if (this.TriggerInfo.DataType == DeviceInformation.DatType.BIT) {
					dev = plc.AdjustWordDevice(this.TriggerInfo.Device);
				} else {
					dev = plc.RemakeDevice(TriggerInfo.Device, 0);
				}
				this.TriggerInfo.DataIndex = lst.IndexOf(dev);
			}
			
			// lstから値取得用情報のデバイスのインデックスを取得
			foreach(DeviceInformation info in this.Items) {
				if (info.ConnectionIndex == idx) {
					if (info.DataType == DeviceInformation.DatType.BIT) {
						dev = plc.AdjustWordDevice(info.Device);
					} else {
						dev = plc.RemakeDevice(info.Device, 0);
					}
					// IndexOf gives -1 when the name is not in the list.
					info.DataIndex = lst.IndexOf(dev);
				}
			}
			return lst.ToArray();
		}

        /// <summary>
        /// 接続トリガー処理
        /// </summary>
        /// <param name="value">取得値</param>
	    /// <returns>比較条件を満たしている場合はtrue</returns>
        /// <remarks>
        /// 取得値が比較条件を満たしているかどうかを判定します。
        /// 測定開始条件が無効の場合は常にtrueを返します。
        /// ビットデバイスの時は ON/OFF の一致で、ワードデバイスの時は条件値との比較条件で判定します。
        /// </remarks>
	    public bool Compare(int value)
		{
			// With the trigger disabled, every value passes.
			if (!this.UseTrigger) return true; // 無条件スタート/ストップ
			
			// For BIT types the comparison condition is ignored: the value matches when it and
			// TriggerValue are both zero or both non-zero, e.g. value 4 with TriggerValue 1 is
			// true and value 0 with TriggerValue 1 is false.
			if (this.TriggerInfo.DataType == DeviceInformation.DatType.BIT) {
				// デバイスデータ型がビットデバイスの場合
				if (value == 0 && TriggerValue == 0)
				{
					return true;
				}
				if (value != 0 && TriggerValue != 0)
				{
					return true;
				}
			} else {
				// UINT32 values are converted with S2U so the ordering tests run on uint rather
				// than on the signed form kept in the int fields.
				if (TriggerInfo.DataType == DeviceInformation.DatType.UINT32) {
					// 符号無しダブルワードデバイスの場合
					uint u1 = PLCLib.DataConvert.S2U(value);	// 取得値
					uint u2 = PLCLib.DataConvert.S2U(TriggerValue);	// 条件値
					switch (TriggerCmpType)
					{
						case CmpType.EQ:
							if (u1 == u2) return true;
							break;
						case CmpType.NE:
							if (u1 != u2) return true;
							break;
						case CmpType.LT:
							if (u1 < u2) return true;
							break;
						case CmpType.LE:
							if (u1 <= u2) return true;
							break;
						case CmpType.GT:
							if (u1 > u2) return true;
							break;
						case CmpType.GE:
							if (u1 >= u2) return true;
							break;
					}
				}
				else
				{
					// All other word types, including UINT16 and the BCD types, compare the signed
					// ints directly.
					switch (TriggerCmpType)
					{
						case CmpType.EQ:
							if (value == TriggerValue) return true;
							break;
						case CmpType.NE:
							if (value != TriggerValue) return true;
							break;
						case CmpType.LT:
							if (value < TriggerValue) return true;
							break;
						case CmpType.LE:
							if (value <= TriggerValue) return true;
							break;
						case CmpType.GT:
							if (value > TriggerValue) return true;
							break;
						case CmpType.GE:
							if (value >= TriggerValue) return true;
							break;
					}
				}
			}
			// Reached when a BIT value does not match or the selected comparison fails.
			return false;
		}
    }
}
