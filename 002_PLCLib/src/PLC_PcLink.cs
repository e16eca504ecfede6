/*
 * Talks to a PLC over the PLCComm transport. Device strings such as "D100", "I20", "D100.3" or
 * "X00317" are parsed into a type index, a number and an optional bit. Request frames in ASCII or
 * binary are built in the shared send buffer _ComInfo.Bufs, and replies in _ComInfo.Bufr are
 * checked by CheckHeaderData. Block and random word transfers are split into requests of at most
 * 64 or 32 words, and the device number is advanced between chunks. Bit set, reset and invert
 * either write one relay point or do a read-modify-write on a register word. Transfers that reach
 * the network store their elapsed milliseconds in _ComInfo.Elapsed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;

namespace PLCLib
{
	[Microsoft.VisualBasic.ComClass()]
	public class PLC_PcLink : PLCComm
	{
		/// <summary>
		/// Flags that JudgeDeviceType builds for one parsed device. fBitDev marks a relay type
		/// addressed by point, fWordDev marks a register type, fBitOK allows a single-bit
		/// operation, fWordOK allows word access, and fHex is set false there.
		/// </summary>
		private struct DeviceCodeType
		{
			public bool fBitDev;
			public bool fWordDev;
			/// <summary>
			/// For register types this is true only when the address had a ".n" bit suffix; for
			/// relay types it is always true.
			/// </summary>
			public bool fBitOK;
			public bool fWordOK;
			public bool fHex;
		}
		// *** private Const ***
		// Device Code
		private const int DEV_X = 0;
		private const int DEV_Y = 1;
		private const int DEV_I = 2;
		private const int DEV_E = 3;
		private const int DEV_L = 4;
		private const int DEV_D = 5;
		private const int DEV_R = 6;
		private const int DEV_W = 7;
		/// <summary>
		/// TU and CU are also the result when SeparateDevice sees "T" or "C" followed directly by
		/// digits.
		/// </summary>
		private const int DEV_TU = 8;
		private const int DEV_TP = 9;
		private const int DEV_CU = 10;
		private const int DEV_CP = 11;
		private const int DEV_M = 12;
		private const int DEV_Z = 13;
		private const int DEV_V = 14;
		private const int DEV_B = 15;
		private const int DEV_F = 16;
		/// <summary>
		/// MIN_DEV and MAX_DEV bound the internal type indices 0..16. These indices are local to
		/// this class; GetDeviceCodeAsc and GetDeviceCodeBin turn them into the text prefix or
		/// numeric code that goes on the wire.
		/// </summary>
		private const int MIN_DEV = 0;
		private const int MAX_DEV = 16;

		// Communication Limitation
		private const int ACC_DATA_SIZE = 64;
		/// <summary>
		/// ACC_DATA_SIZE (64) caps the words in one block request, and ACC_RDM_SIZE (32) caps the
		/// entries in one random request. Longer transfers become several request/reply round
		/// trips. SeparateDevice also uses ACC_DATA_SIZE as the highest point number allowed within
		/// an X/Y slot.
		/// </summary>
		private const int ACC_RDM_SIZE = 32;


		// *** public functions *** 
        /*------------------------------------------------------------------------------
         * Constructor
        */
		public PLC_PcLink() 
			: base()
		{ // デフォルトパラメータの設定
			// A new instance defaults to binary framing and port 12289 in the shared _ComPrm
			// parameters.
			this._ComPrm.Port = 12289;
			this._ComPrm.fAscii = false;
            return;
		}

		/*------------------------------------------------------------------------------
		 * Properties
		*/
		public override VenderNames VenderName
		{
			get
			{
				return VenderNames.YOKOGAWA;
			}
		}
        public override ProtocolNames ProtocolName
        {
            get
            {
                return ProtocolNames.PCLink;
            }
        }
        /// <summary>
        /// Each property from here through CPUNumber only forwards to the PLCComm implementation.
        /// </summary>
        public override bool IsLogging
        {
            get
            {
                return base.IsLogging;
            }
            set
            {
                base.IsLogging = value;
            }
        }
        public override string LogPath
        {
            get
            {
                return base.LogPath;
            }
            set
            {
                base.LogPath = value;
            }
        }
        public override int Timeout
        {
            get
            {
                return base.Timeout;
            }
            set
            {
                base.Timeout = value;
            }
        }
        public override string IPAddress
        {
            get
            {
                return base.IPAddress;
            }
            set
            {
                base.IPAddress = value;
            }
        }
        public override int PortNumber
        {
            get
            {
                return base.PortNumber;
            }
            set
            {
                base.PortNumber = value;
            }
        }
        public override int BindPort
        {
            get
            {
                return base.BindPort;
            }
            set
            {
                base.BindPort = value;
            }
        }
        public override bool IsUdp
        {
            get
            {
                return base.IsUdp;
            }
            set
            {
                base.IsUdp = value;
            }
        }
        public override bool IsAscii
        {
            get
            {
                return base.IsAscii;
            }
            set
            {
                base.IsAscii = value;
            }
        }
        /// <summary>
        /// CPUNumber goes into byte 1 of every request. In ASCII mode it is added to the character
        /// '0', so CPU 1 is sent as '1', and CheckHeaderData expects the same byte back in ASCII
        /// replies.
        /// </summary>
        public override int CPUNumber
        {
            get
            {
                return base.CPUNumber;
            }
            set
            {
                base.CPUNumber = value;
            }
        }

        /*------------------------------------------------------------------------------
         * Read WORD Device [block]
        */
        public override int ReadDeviceBlock(string Device, int size, ref short[] data)
        {
            // Reads size consecutive words starting at Device into data[0..size-1]. Returns 0 on
            // success, a RET_ code for local or framing problems, or the PLC's nonzero end code
            // masked to 16 bits. For relay types each word covers 16 points.
            if (! IsOpened()) { return RET_NOT_OPENED; }
            int i;
            int s, n, ret;
            DeviceCodeType type;
            bool isXY;
            int recidx, reclen;
            short endcode;
            int DevTyp, DevNum, BitNum;
            // Validation failures below return before the stopwatch is read, so they leave
            // _ComInfo.Elapsed unchanged; only paths that reach sending store a time.
            Stopwatch stopWatch = Stopwatch.StartNew(); // 経過時間測定開始

            if (! SeparateDevice(Device, out DevTyp, out DevNum, out BitNum)) { return RET_INVALID_ARGUMENT; }
            // size must be at least 1 and data must hold at least size elements; a longer array is
            // allowed and its extra elements are left untouched.
            if (size < 1 || data.Length < size) { return RET_INVALID_ARGUMENT; }
            type = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if (! type.fWordOK) { return RET_DEVICE_CODE_ERROR; }
            if (DevTyp < MIN_DEV || DevTyp > MAX_DEV) { return RET_DEVICE_CODE_ERROR; }
            // X and Y numbers are slot-encoded, so between chunks they are advanced by
            // CalcXYOffset instead of by plain addition.
            if (DevTyp == DEV_X || DevTyp == DEV_Y) { isXY = true; }
            else { isXY = false; }

            if(IsAscii)
            {
                i = 0;
                while (size > 0)
                {
                    // Each pass takes at most 64 words; for example, size 150 is sent as 64, 64
                    // and 22 words in three separate requests.
                    if (size < ACC_DATA_SIZE) { n = size; }
                    else { n = ACC_DATA_SIZE; }
                    // コマンド生成
                    s = MakeCommandData("WRD");
                    // With CPU 1, a 64-word read from D100 builds "01WRDD100,64": '0', the CPU
                    // digit, the command, the unpadded device text, a comma and the two-digit
                    // count. SendData then appends CR LF.
                    s = SetSendBufForDeviceInfoAsc(s, DevTyp, DevNum);
                    s = SetSendBufForStringInfo(s, ",");
                    s = SetSendBufForDataInfoAsc(s, n, 2); // must be 2 digit

                    // 送信
                    ret = SendData(s);
                    // From here on, every exit stops the stopwatch and stores the elapsed time
                    // before returning, so a partial transfer still reports its duration.
                    if(ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }

                    // 受信
                    ret = ReceiveWithTimeoutChecking(out recidx); // recidx は別な値に上書きする
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    // recidx goes in as the received byte count and comes back as the index of the
                    // first data character (4 for an "OK" reply). reclen comes back as the payload
                    // length without the header and the CR LF.
                    ret = CheckHeaderData(recidx, out endcode, out recidx, out reclen);
                    // Header errors come first; a nonzero end code is returned as the result. The
                    // length check needs 4 hex characters per requested word, so n = 64 needs a
                    // reclen of at least 256.
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    else if(endcode != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return (endcode & 0xFFFF); }
                    else if (n > reclen / 4) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return RET_RECV_LENGTH_ERROR; }
                    else
                    {
                        // レスポンスからデータ抽出
                        for (int k = 0; k < n; k++)
                        {
                            // Four hex characters form one word. Parsing hex into Int16 keeps the
                            // bit pattern, so "FFFF" becomes -1. A non-hex character makes
                            // Int16.Parse throw, and that exception is not caught in this method.
                            data[i] = Int16.Parse(((char)_ComInfo.Bufr[recidx]).ToString() + ((char)_ComInfo.Bufr[recidx + 1]).ToString() + ((char)_ComInfo.Bufr[recidx + 2]).ToString() + ((char)_ComInfo.Bufr[recidx + 3]).ToString(), System.Globalization.NumberStyles.HexNumber);
                            i++;
                            recidx += 4;
                        }
                        // デバイス番号更新
                        if (isXY)
                        {
                            // For example, X00249 advanced by 2 words becomes X00317 (see
                            // CalcXYOffset).
                            DevNum = CalcXYOffset(DevNum, n);
                        }
                        else if (type.fWordDev == true)
                        {
                            // A register advances by one number per word read.
                            DevNum += n;
                        }
                        else
                        {
                            // The remaining case is a relay type other than X/Y: one word holds 16
                            // points, so I1 read as 64 words continues at I1025.
                            DevNum += (n * 16);
                        }
                        size -= n;
                    }
                }
            }
            else
            { // Binary
                i = 0;
                while (size > 0)
                {
                    if (size < ACC_DATA_SIZE) { n = size; }
                    else { n = ACC_DATA_SIZE; }
                    // リクエスト生成
                    s = MakeCommandData(0x11);
                    // Binary request: command 0x11 and the CPU byte, then a 2-byte big-endian
                    // length of 8 (a 6-byte device reference plus a 2-byte count), the device
                    // reference and the word count.
                    s = SetSendBufForDataInfoBin(s, 8);
                    s = SetSendBufForDeviceInfoBin(s, DevTyp, DevNum);
                    s = SetSendBufForDataInfoBin(s, (short)n);

                    // 送信
                    ret = SendData(s);
                    if(ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }

                    // 受信
                    ret = ReceiveWithTimeoutChecking(out recidx); // recidx は別な値に上書きする
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    ret = CheckHeaderData(recidx, out endcode, out recidx, out reclen);
                    // A binary payload carries 2 bytes per word, so a reply shorter than 2*n bytes
                    // gives RET_RECV_LENGTH_ERROR.
                    if(ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    else if(endcode != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return (endcode & 0xFFFF); }
                    else if (n > reclen / 2) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return RET_RECV_LENGTH_ERROR; }
                    else
                    {
                        short redt= 0;
                        // レスポンスからデータ抽出
                        for (int k = 0; k < n; k++)
                        {
                            // Each word arrives big-endian. It is copied from the reply at recidx
                            // and converted with NetworkToHostOrder, so 0x00 0x0A yields 10.
                            CopyMemory(ref redt, _ComInfo.Bufr, recidx);
                            data[i] = System.Net.IPAddress.NetworkToHostOrder(redt);
                            i++;
                            recidx += 2;
                        }
                        // デバイス番号更新
                        if (isXY)
                        {
                            DevNum = CalcXYOffset(DevNum, n);
                        }
                        else if (type.fWordDev == true)
                        {
                            DevNum += n;
                        }
                        else
                        {
                            DevNum = DevNum + (n * 16);
                        }
                        size -= n;
                    }
                }
            }
            stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; // 処理時間取得
            return 0;
        }

        /*------------------------------------------------------------------------------
         * Write WORD Device [block]
        */
        public override int WriteDeviceBlock(string Device, int size, ref short[] data)
        {
            // Writes data[0..size-1] to consecutive devices starting at Device, in chunks of up to
            // 64 words; return codes follow the same scheme as ReadDeviceBlock. X is refused with
            // RET_DEVICE_CODE_ERROR, while Y is accepted and advanced slot by slot.
            if (!IsOpened()) { return RET_NOT_OPENED; }
            int i;
            int s, n, ret;
            DeviceCodeType type;
            bool isXY;
            int recidx, reclen;
            short endcode;
            int DevTyp, DevNum, BitNum;
            Stopwatch stopWatch = Stopwatch.StartNew(); // 経過時間測定開始

            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum)) { return RET_INVALID_ARGUMENT; }
            if (size < 1 || data.Length < size) { return RET_INVALID_ARGUMENT; }
            type = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if (!type.fWordOK) { return RET_DEVICE_CODE_ERROR; }
            if (DevTyp < MIN_DEV || DevTyp > MAX_DEV) { return RET_DEVICE_CODE_ERROR; }
            if (DevTyp == DEV_X) { return RET_DEVICE_CODE_ERROR; }
            if (DevTyp == DEV_X || DevTyp == DEV_Y) { isXY = true; }
            else { isXY = false; }

            if (IsAscii)
            {
                i = 0;
                while (size > 0)
                {
                    if (size < ACC_DATA_SIZE) { n = size; }
                    else { n = ACC_DATA_SIZE; }
                    // Make Command
                    s = MakeCommandData("WWR");
                    s = SetSendBufForDeviceInfoAsc(s, DevTyp, DevNum);
                    // ASCII write frame: "WWR", the device, ",nn," with a two-digit count, then
                    // four uppercase hex digits per word with no separators. Words 10 and -1 give
                    // "000AFFFF".
                    s = SetSendBufForStringInfo(s, "," + n.ToString("D2") + ",");
                    for (int j = 0; j < n; j++)
                    {
                        s = SetSendBufForStringInfo(s, data[i].ToString("X4"));
                        i++;
                    }
                    // send and receive
                    ret = SendData(s);
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    ret = ReceiveWithTimeoutChecking(out recidx); // recidx は別な値に上書きする
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    ret = CheckHeaderData(recidx, out endcode, out reclen , out recidx);
                    // A write reply carries no data, so only header validity and the end code
                    // decide the result.
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    else if (endcode != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return (endcode & 0xFFFF); }
                    else
                    {
                        // デバイス番号更新
                        if (isXY)
                        {
                            DevNum = CalcXYOffset(DevNum, n);
                        }
                        else if (type.fWordDev == true)
                        {
                            DevNum += n;
                        }
                        else
                        {
                            DevNum += (n * 16);
                        }
                        size -= n;
                    }
                }

            }
            else
            { // Binary
                i = 0;
                while (size > 0)
                {
                    if (size < ACC_DATA_SIZE) { n = size; }
                    else { n = ACC_DATA_SIZE; }
                    // Make Request
                    s = MakeCommandData(0x12);
                    // The length field counts the 6-byte device reference, the 2-byte count and 2
                    // bytes per word; 64 words give 8 + 128 = 136.
                    s = SetSendBufForDataInfoBin(s, (short)(8 + n * 2 ));
                    s = SetSendBufForDeviceInfoBin(s, DevTyp, DevNum);
                    s = SetSendBufForDataInfoBin(s, (short)n);
                    for (int j = 0; j < n; j++)
                    {
                        // Each word is written big-endian straight into Bufs at s, and s then
                        // moves 2 bytes on to the next word slot.
                        short tmp = System.Net.IPAddress.HostToNetworkOrder(data[i]);
                        CopyMemory(ref _ComInfo.Bufs, s, tmp, 2);
                        i++;
                        s += 2;
                    }
                    // send and receive
                    ret = SendData(s);
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    ret = ReceiveWithTimeoutChecking(out recidx); // recidx は別な値に上書きする
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    ret = CheckHeaderData(recidx, out endcode, out recidx , out reclen);
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    else if (endcode != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return (endcode & 0xFFFF); }
                    else
                    {
                        // デバイス番号更新
                        if (isXY)
                        {
                            DevNum = CalcXYOffset(DevNum, n);
                        }
                        else if (type.fWordDev == true)
                        {
                            DevNum += n;
                        }
                        else
                        {
                            DevNum += (n * 16);
                        }
                        size -= n;
                    }
                }
            }
            stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; // 処理時間取得
            return 0;
        }

        /*------------------------------------------------------------------------------
         * Set Bit Device
        */
        public override int SetBit(string Device)
        {
            // Turns one bit on. A relay type is passed to WriteBitDevice as a single-point write.
            // A register with a ".n" suffix is read, OR-ed with 1<<n and written back. A register
            // without a suffix gives RET_INVALID_ARGUMENT, and X is refused here; TU and CU pass
            // this check but WriteBitDevice refuses them.
            int ret;
            DeviceCodeType type;
            int DevTyp, DevNum, BitNum;

            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum)) { return RET_INVALID_ARGUMENT; }
            if (DevTyp == DEV_X) { return RET_DEVICE_CODE_ERROR; }
            type = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if (type.fBitDev)
            {
                return WriteBitDevice(Device, true);
            }
            else if (type.fBitOK) // ワード/ビット併用
            {
                string devName;
                short[] dat = new short[1];
                long elapse;
                short tmp;

                // The word address is the text before the dot: "D100.3" gives "D100", and BitNum 3
                // gives the mask 0x0008.
                devName = Device.Substring(0, Device.IndexOf("."));
                ret = ReadDeviceBlock(devName, 1, ref dat);
                if (ret != 0) { return ret; }
                // The following write overwrites _ComInfo.Elapsed, so the read's time is kept here
                // and added back; the final value then covers both round trips.
                elapse = _ComInfo.Elapsed;
                // For bit 15 the mask 1<<15 is 0x8000, which is negative as a short; the cast
                // keeps the bit pattern.
                tmp = (short)(1 << BitNum);
                dat[0] = (short)(dat[0] | tmp);
                ret = WriteDeviceBlock(devName, 1, ref dat);
                _ComInfo.Elapsed = _ComInfo.Elapsed + elapse;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }
            return ret;
        }

        /*------------------------------------------------------------------------------
         * Reset Bit Device
        */
        public override int ResetBit(string Device)
        {
            // Mirrors SetBit but clears the bit: the mask is inverted and AND-ed, so bit 3 uses
            // ~0x0008 = 0xFFF7 and every other bit of the word is written back unchanged.
            int ret;
            DeviceCodeType type;
            int DevTyp, DevNum, BitNum;

            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum)) { return RET_INVALID_ARGUMENT; }
            if (DevTyp == DEV_X) { return RET_DEVICE_CODE_ERROR; }
            type = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if (type.fBitDev)
            {
                return WriteBitDevice(Device, false);
            }
            else if (type.fBitOK) // ワード/ビット併用
            {
                string devName;
                short[] dat = new short[1];
                long elapse;
                short tmp;

                devName = Device.Substring(0, Device.IndexOf("."));
                ret = ReadDeviceBlock(devName, 1, ref dat);
                if (ret != 0) { return ret; }
                elapse = _ComInfo.Elapsed;
                tmp = (short)(1 << BitNum);
                tmp = (short)~tmp;
                dat[0] = (short)(dat[0] & tmp);
                ret = WriteDeviceBlock(devName, 1, ref dat);
                _ComInfo.Elapsed = _ComInfo.Elapsed + elapse;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }
            return ret;
        }

        /*------------------------------------------------------------------------------
         * Inverse Bit Device
        */
        public override int InverseBit(string Device)
        {
            // Flips one bit. A relay type reads the word holding the point through
            // AdjustWordDevice and tests the point's mask from GetBitMaskData. It then writes the
            // opposite state with WriteBitDevice. A register with a ".n" suffix is XOR-ed with
            // 1<<n in a read-modify-write.
            int ret;
            DeviceCodeType type;
            string devName;
            short[] dat = new short[1];
            short tmp;
            long elapse;
            int DevTyp, DevNum, BitNum;

            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum)) { return RET_INVALID_ARGUMENT; }
            if (DevTyp == DEV_X) { return RET_DEVICE_CODE_ERROR; }
            type = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if (type.fBitDev)
            {
                // Reads the word that holds the point and tests the point's own bit. Example: I20
                // is bit 3 of the word I17, which holds points 17..32.
                devName = AdjustWordDevice(Device);
                ret = ReadDeviceBlock(devName, 1, ref dat);
                if (ret != 0) { return ret; }
                // As in SetBit, the read's time is added to the write's elapsed time so that
                // Elapsed covers the whole operation.
                elapse = _ComInfo.Elapsed;
                tmp = (short)GetBitMaskData(Device);
                if ((dat[0] & tmp) == 0)
                {
                    ret = WriteBitDevice(Device, true);
                }
                else
                {
                    ret = WriteBitDevice(Device, false);
                }
                _ComInfo.Elapsed = _ComInfo.Elapsed + elapse;
            }
            else if (type.fBitOK) // ワード/ビット併用
            {
                devName = Device.Substring(0, Device.IndexOf("."));
                ret = ReadDeviceBlock(devName, 1, ref dat);
                if (ret != 0) { return ret; }
                elapse = _ComInfo.Elapsed;
                tmp = (short)(1 << BitNum);
                dat[0] = (short)(dat[0] ^ tmp);
                ret = WriteDeviceBlock(devName, 1, ref dat);
                _ComInfo.Elapsed = _ComInfo.Elapsed + elapse;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }
            return ret;
        }

        /*------------------------------------------------------------------------------
         * Read WORD Device [random]
        */
        public override int ReadDeviceRandom(string[] DeviceList, int size, ref short[] data)
        {
            // Reads one word from each of size separate addresses, in batches of up to 32 per
            // request, and stores the results in data in list order. Every entry is parsed and
            // checked before anything is sent, so one bad address fails the call without any
            // traffic.
            if (!IsOpened()) { return RET_NOT_OPENED; }
            // レスポンスサイズ チェック・DevTyp、DevNum、BitNum取得
            if (DeviceList.Length != size || size < 1 || data.Length < size) { return RET_INVALID_ARGUMENT; }
            int[] DevTyp = new int[size];
            int[] DevNum = new int[size];
            int[] BitNum = new int[size];
            int s, n, ret;
            DeviceCodeType[] type = new DeviceCodeType[size];
            int recidx, reclen;
            int i, j;
            short endcode;
            Stopwatch stopWatch = Stopwatch.StartNew(); // 経過時間測定開始

            for (int k = 0; k < size; k++)
            {
                if (!SeparateDevice(DeviceList[k], out DevTyp[k], out DevNum[k], out BitNum[k])) { return RET_INVALID_ARGUMENT; }
                type[k] = JudgeDeviceType(DevTyp[k], DevNum[k], BitNum[k]);
                if (!type[k].fWordOK) { return RET_DEVICE_CODE_ERROR; }
                if (DevTyp[k] < MIN_DEV || DevTyp[k] > MAX_DEV) { return RET_DEVICE_CODE_ERROR; }
            }

            // 送受信
            i = 0; j = 0;
            // i walks the address list and j the result array. Both keep counting across batches,
            // so the second batch starts at entry 32.
            if (IsAscii)
            {
                while (size > 0)
                {
                    if (size < ACC_RDM_SIZE) { n = size; }
                    else { n = ACC_RDM_SIZE; }
                    // コマンド生成
                    s = MakeCommandData("WRR");
                    // ASCII random-read frame: "WRR", the two-digit count, then the addresses
                    // separated by commas. D100 and R5 on CPU 1 give "01WRR02D100,R5".
                    s = SetSendBufForDataInfoAsc(s, n, 2);
                    // コマンド生成後続データ
                    for (int k = 0; k < n; k++)
                    {
                        if (k > 0) { s = SetSendBufForStringInfo(s, ","); }
                        s = SetSendBufForDeviceInfoAsc(s, DevTyp[i], DevNum[i]);
                        i++;
                    }
                    // 送信
                    ret = SendData(s);
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    // 受信
                    ret = ReceiveWithTimeoutChecking(out recidx); // recidx は別な値に上書きする
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    ret = CheckHeaderData(recidx, out endcode, out recidx, out reclen);
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    else if (endcode != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return (endcode & 0xFFFF); }
                    else if (n > reclen / 4) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return RET_RECV_LENGTH_ERROR; }
                    // レスポンスからデータ抽出
                    for (int k = 0; k < n; k++)
                    {
                        // Results come back as four hex characters per entry, in request order,
                        // and are parsed as in ReadDeviceBlock.
                        data[j] = Int16.Parse(((char)_ComInfo.Bufr[recidx]).ToString() + ((char)_ComInfo.Bufr[recidx + 1]).ToString() + ((char)_ComInfo.Bufr[recidx + 2]).ToString() + ((char)_ComInfo.Bufr[recidx + 3]).ToString(), System.Globalization.NumberStyles.HexNumber);
                        j++;
                        recidx += 4;
                    }
                    size -= n;
                }
            }
            else
            { // for Binary
                while (size > 0)
                {
                    if (size < ACC_RDM_SIZE) { n = size; }
                    else { n = ACC_RDM_SIZE; }
                    // リクエスト生成
                    s = MakeCommandData(0x14);
                    // The length counts 2 bytes of count plus 6 bytes of device reference per
                    // entry; 32 entries give 2 + 192 = 194.
                    s = SetSendBufForDataInfoBin(s, (short)(2 + n * 6));
                    s = SetSendBufForDataInfoBin(s, (short)n);
                    // リクエスト生成後続データ
                    for (int k = 0; k < n; k++)
                    {
                        s = SetSendBufForDeviceInfoBin(s, DevTyp[i], DevNum[i]);
                        i++;
                    }
                    // 送信
                    ret = SendData(s);
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    // 受信
                    ret = ReceiveWithTimeoutChecking(out recidx); // recidx は別な値に上書きする
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    ret = CheckHeaderData(recidx, out endcode, out recidx, out reclen);
                    // The binary reply must hold 2 bytes per requested entry, or
                    // RET_RECV_LENGTH_ERROR is returned.
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    else if (endcode != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return (endcode & 0xFFFF); }
                    else if (n > reclen / 2) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return RET_RECV_LENGTH_ERROR; }
                    else
                    {
                        short redt = 0;
                        // レスポンスからデータ抽出
                        for (int k = 0; k < n; k++)
                        {
                            CopyMemory(ref redt, _ComInfo.Bufr, recidx);
                            data[j] = System.Net.IPAddress.NetworkToHostOrder(redt);
                            j++;
                            recidx += 2;
                        }
                        size -= n;
                    }
                }
            }
            stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; // 処理時間取得
            return 0;
        }

        /*------------------------------------------------------------------------------
         * Write WORD Device [random]
        */
        public override int WriteDeviceRandom(string[] DeviceList, int size, ref short[] data)
        {
            // Writes data[k] to DeviceList[k] for each k, in batches of up to 32, with the same
            // up-front validation as ReadDeviceRandom. Results are judged only by the header and
            // the end code of each batch reply.
            if (!IsOpened()) { return RET_NOT_OPENED; }
            // レスポンスサイズチェック・DevTyp、DevNum、BitNum取得
            if (DeviceList.Length != size || size < 1 || data.Length < size) { return RET_INVALID_ARGUMENT; }
            int[] DevTyp = new int[size];
            int[] DevNum = new int[size];
            int[] BitNum = new int[size];
            int s, n, ret;
            DeviceCodeType[] type = new DeviceCodeType[size];
            int recidx, reclen;
            int i, j;
            short endcode;
            Stopwatch stopWatch = Stopwatch.StartNew(); // 経過時間測定開始

            for (int k = 0; k < size; k++)
            {
                if (!SeparateDevice(DeviceList[k], out DevTyp[k], out DevNum[k], out BitNum[k])) { return RET_INVALID_ARGUMENT; }
                type[k] = JudgeDeviceType(DevTyp[k], DevNum[k], BitNum[k]);
                if (!type[k].fWordOK) { return RET_DEVICE_CODE_ERROR; }
                if (DevTyp[k] < MIN_DEV || DevTyp[k] > MAX_DEV) { return RET_DEVICE_CODE_ERROR; }
            }

            i = 0; j = 0;
            if (IsAscii)
            {
                while (size > 0)
                {
                    if (size < ACC_RDM_SIZE) { n = size; }
                    else { n = ACC_RDM_SIZE; }
                    // コマンド生成
                    s = MakeCommandData("WRW");
                    // With two entries, D100 = 10 and R5 = -1, the frame reads
                    // "01WRW02D100,000A,R5,FFFF" before CR LF.
                    s = SetSendBufForDataInfoAsc(s, n, 2);
                    for (int k = 0; k < n; k++)
                    {
                        // コマンド生成後続データ
                        if (k > 0) { s = SetSendBufForStringInfo(s, ","); }
                        s = SetSendBufForDeviceInfoAsc(s, DevTyp[i], DevNum[i]);
                        // Each entry is the device, a comma, and 4 hex digits; entries are
                        // separated by a comma.
                        s = SetSendBufForStringInfo(s, "," + data[j].ToString("X4"));
                        i++;
                        j++;
                    }
                    // 送信
                    ret = SendData(s);
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    // 受信
                    ret = ReceiveWithTimeoutChecking(out recidx); // recidx は別な値に上書きする
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    ret = CheckHeaderData(recidx, out endcode, out reclen, out recidx);
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    else if (endcode != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return (endcode & 0xFFFF); }
                    size -= n;
                }
            }
            else
            { // for Binary
                while (size > 0)
                {
                    if (size < ACC_RDM_SIZE) { n = size; }
                    else { n = ACC_RDM_SIZE; }
                    // コマンド生成
                    s = MakeCommandData(0x15);
                    // The length field counts 2 bytes of count plus 8 per entry: 6 bytes of device
                    // reference and 2 bytes of data.
                    s = SetSendBufForDataInfoBin(s, (short)(2 + n * 8));
                    s = SetSendBufForDataInfoBin(s, (short)n);
                    for (int k = 0; k < n; k++)
                    {
                        // コマンド生成後続データ
                        s = SetSendBufForDeviceInfoBin(s, DevTyp[i], DevNum[i]);
                        // The data word follows its 6-byte device reference and is stored
                        // big-endian.
                        short tmp = System.Net.IPAddress.HostToNetworkOrder(data[j]);
                        CopyMemory(ref _ComInfo.Bufs, s, tmp,2);
                        s += 2;
                        i++;
                        j++;
                    }
                    // 送信
                    ret = SendData(s);
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    // 受信
                    ret = ReceiveWithTimeoutChecking(out recidx); // recidx は別な値に上書きする
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    ret = CheckHeaderData(recidx, out endcode, out reclen, out recidx);
                    if (ret != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return ret; }
                    else if (endcode != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return (endcode & 0xFFFF); }
                    size -= n;
                }
            }
            stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; // 処理時間取得
            return 0;
        }

        /*------------------------------------------------------------------------------
         * Get Available Device List
        */
        public override DeviceInformation[] GetAvailableDeviceInfo()
        {
            // Builds a new list that describes each of the 17 device types SeparateDevice accepts,
            // in DEV_ index order. Relay types are flagged bit-only. D, R, W, Z, B and F also
            // allow word-bit access, while TP, CP and V are word-only. The four timer and counter
            // entries carry fTC.
            List<DeviceInformation> l = new List<DeviceInformation>();
            DeviceInformation inf;

            inf = new DeviceInformation();
            inf.Name = "X"; inf.ComName = "X"; inf.Description = "入力リレー";
            inf.fHex = false; inf.fBit = true; inf.fWord = false; inf.fWordBit = false;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "Y"; inf.ComName = "Y"; inf.Description = "出力リレー";
            inf.fHex = false; inf.fBit = true; inf.fWord = false; inf.fWordBit = false;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "I"; inf.ComName = "I"; inf.Description = "内部リレー";
            inf.fHex = false; inf.fBit = true; inf.fWord = false; inf.fWordBit = false;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "E"; inf.ComName = "E"; inf.Description = "共有リレー";
            inf.fHex = false; inf.fBit = true; inf.fWord = false; inf.fWordBit = false;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "L"; inf.ComName = "L"; inf.Description = "リンクリレー";
            inf.fHex = false; inf.fBit = true; inf.fWord = false; inf.fWordBit = false;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "D"; inf.ComName = "D"; inf.Description = "データレジスタ";
            inf.fHex = false; inf.fBit = false; inf.fWord = true; inf.fWordBit = true;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "R"; inf.ComName = "R"; inf.Description = "共有レジスタ";
            inf.fHex = false; inf.fBit = false; inf.fWord = true; inf.fWordBit = true;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "W"; inf.ComName = "W"; inf.Description = "リンクレジスタ";
            inf.fHex = false; inf.fBit = false; inf.fWord = true; inf.fWordBit = true;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "TU"; inf.ComName = "TU"; inf.Description = "タイマリレー";
            inf.fHex = false; inf.fBit = true; inf.fWord = false; inf.fWordBit = false;
            inf.fDWord = false; inf.fTC = true;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "TP"; inf.ComName = "TP"; inf.Description = "タイマ 現在値";
            inf.fHex = false; inf.fBit = false; inf.fWord = true; inf.fWordBit = false;
            inf.fDWord = false; inf.fTC = true;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "CU"; inf.ComName = "CU"; inf.Description = "カウンタリレー";
            inf.fHex = false; inf.fBit = true; inf.fWord = false; inf.fWordBit = false;
            inf.fDWord = false; inf.fTC = true;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "CP"; inf.ComName = "CP"; inf.Description = "カウンタ 現在値";
            inf.fHex = false; inf.fBit = false; inf.fWord = true; inf.fWordBit = false;
            inf.fDWord = false; inf.fTC = true;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "M"; inf.ComName = "M"; inf.Description = "特殊リレー";
            inf.fHex = false; inf.fBit = true; inf.fWord = false; inf.fWordBit = false;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "Z"; inf.ComName = "Z"; inf.Description = "特殊レジスタ";
            inf.fHex = false; inf.fBit = false; inf.fWord = true; inf.fWordBit = true;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "V"; inf.ComName = "V"; inf.Description = "インデックスレジスタ";
            inf.fHex = false; inf.fBit = false; inf.fWord = true; inf.fWordBit = false;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "B"; inf.ComName = "B"; inf.Description = "ファイルレジスタ";
            inf.fHex = false; inf.fBit = false; inf.fWord = true; inf.fWordBit = true;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            inf = new DeviceInformation();
            inf.Name = "F"; inf.ComName = "F"; inf.Description = "キャッシュレジスタ";
            inf.fHex = false; inf.fBit = false; inf.fWord = true; inf.fWordBit = true;
            inf.fDWord = false; inf.fTC = false;
            l.Add(inf);

            return l.ToArray();
        }

        /*------------------------------------------------------------------------------
         * Separate Device
        */
        internal override bool SeparateDevice(string Device, out int DevTyp, out int DevNum, out int BitNum)
        {
            // Parses a device string into a type index, a number and a bit (-1 means no bit). At
            // most one dot is allowed, letters are case-insensitive, and the number follows a one-
            // or two-letter prefix. Any exception, for example from non-digits, an empty string or
            // a null Device, is caught and reported as false. After false the out values may hold
            // partial results.
            DevTyp = DEV_X; DevNum = 0; BitNum = 0;
            string[] arDev;
            bool fBit;
            int cnt;

            try
            {
                arDev = Device.Split(".".ToCharArray()); // split Device string
                cnt = arDev.Length;
                // One part is a plain address and two parts mean "word.bit"; two or more dots
                // fail.
                if (cnt == 1) { fBit = false; }
                else if (cnt == 2) { fBit = true; }
                else { return false; }

                arDev[0] = arDev[0].ToUpper(); // 大文字に変換
                switch (arDev[0].Substring(0, 1)) // 小文字は大文字に強制変換
                {
                    case "X":
                        DevTyp = DEV_X;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "Y":
                        DevTyp = DEV_Y;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "I":
                        DevTyp = DEV_I;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "E":
                        DevTyp = DEV_E;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "L":
                        DevTyp = DEV_L;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "D":
                        DevTyp = DEV_D;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "R":
                        DevTyp = DEV_R;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "W":
                        DevTyp = DEV_W;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "T":
                        switch (arDev[0].Substring(1, 1))
                        {
                            case "U":
                                DevTyp = DEV_TU;
                                DevNum = Int32.Parse(arDev[0].Substring(2, arDev[0].Length - 2));
                                break;
                            case "P":
                                DevTyp = DEV_TP;
                                DevNum = Int32.Parse(arDev[0].Substring(2, arDev[0].Length - 2));
                                break;
                            default:
                                // A T followed directly by a digit, such as T5, is read as TU5; C5
                                // is read the same way as CU5.
                                DevTyp = DEV_TU; // TN
                                DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                                break;
                        }
                        break;
                    case "C":
                        switch (arDev[0].Substring(1, 1))
                        {
                            case "U":
                                DevTyp = DEV_CU;
                                DevNum = Int32.Parse(arDev[0].Substring(2, arDev[0].Length - 2));
                                break;
                            case "P":
                                DevTyp = DEV_CP;
                                DevNum = Int32.Parse(arDev[0].Substring(2, arDev[0].Length - 2));
                                break;
                            default:
                                DevTyp = DEV_CU; // CN
                                DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                                break;
                        }
                        break;
                    case "M":
                        DevTyp = DEV_M;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "Z":
                        DevTyp = DEV_Z;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "V":
                        DevTyp = DEV_V;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "B":
                        DevTyp = DEV_B;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    case "F":
                        DevTyp = DEV_F;
                        DevNum = Int32.Parse(arDev[0].Substring(1, arDev[0].Length - 1));
                        break;
                    default:
                        return false;
                }
                // Zero and negative numbers are refused for every type, for example "D0" or "D-5".
                if (DevNum < 1)
                {
                    return false;
                }
                if (DEV_X <= DevTyp && DevTyp <= DEV_F)
                {
                    switch (DevTyp)
                    {
                        case DEV_X:
                        case DEV_Y:
                            // X/Y numbers are decimal fields wwuutt: w = DevNum/10000 (0..7), u =
                            // slot 1..16 and t = point 1..64. X10305 is w 1, slot 3, point 5.
                            // Because numbers below 201 are refused, a w of 0 also needs a slot of
                            // at least 2.
                            int w = DevNum / 10000;
                            int u = (DevNum % 10000) / 100;
                            int t = DevNum % 100;
                            if (w < 0 || w > 7) { return false; }
                            if (u < 1 || u > 16) { return false; }
                            if (t < 1 || t > ACC_DATA_SIZE) { return false; }
                            if (DevNum < 201) { return false; }
                            break;
                        case DEV_L:
                        case DEV_W:
                            // L and W split into a unit (0..7) and a number from 1 to 8192 below
                            // 10000; W12000 is unit 1, number 2000.
                            int a = DevNum / 10000;
                            int v = DevNum % 10000;
                            if (a < 0 || a > 7) { return false; }
                            if (v < 1 || v > 8192) { return false; }
                            break;
                    }

                    // bit device
                    if (DevTyp < DEV_D || DevTyp == DEV_TU || DevTyp == DEV_CU || DevTyp == DEV_M)
                    {
                        // Relay types (X, Y, I, E, L, TU, CU, M) do not accept a ".n" suffix.
                        if (fBit)
                        {
                            return false;
                        }
                        // BitNum -1 is the no-bit marker tested by JudgeDeviceType, RemakeDevice,
                        // GetBitMaskData and the Is* methods.
                        BitNum = -1;
                        return true;
                    }
                    else if (DevTyp == DEV_TP || DevTyp == DEV_CP || DevTyp == DEV_V)
                    {
                        // TP, CP and V are word-only, so a bit suffix on them fails as well.
                        if (fBit)
                        {
                            return false;
                        }
                        BitNum = -1;
                        return true;
                    }

                    // word/bit
                    if (fBit)
                    {
                        // A register bit must be 0..15: "D100.15" is accepted and "D100.16" is
                        // not. A non-numeric suffix throws, and the catch below turns that into
                        // false.
                        BitNum = Int32.Parse((arDev[1]));
                        if (BitNum < 0 || BitNum > 15)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        BitNum = -1;
                    }
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /*------------------------------------------------------------------------------
         * Misc Functions  
        */
        public override bool IsBitDevice(string Device)
        {
            // True for any relay-type address and for a register address with a bit suffix; false
            // when the string does not parse.
            if (SeparateDevice(Device, out int typ, out _, out int bit))
            {
                switch (typ)
                {
                    case DEV_X:
                    case DEV_Y:
                    case DEV_I:
                    case DEV_E:
                    case DEV_L:
                    case DEV_TU:
                    case DEV_CU:
                    case DEV_M:
                        return true;
                }
                if (bit != -1) { return true; }
            }
            return false;
        }

        public override bool IsWordDevice(string Device)
        {
            // True only for a register type given without a bit suffix.
            if (SeparateDevice(Device, out int typ, out _, out int bit))
            {
                switch (typ)
                {
                    case DEV_D:
                    case DEV_R:
                    case DEV_W:
                    case DEV_TP:
                    case DEV_CP:
                    case DEV_Z:
                    case DEV_V:
                    case DEV_B:
                    case DEV_F:
                        if (bit == -1) { return true; }
                        break;
                }
            }
            return false;
        }

        public override bool IsWordAvailable(string Device)
        {
            // Register types qualify only without a bit suffix, and relay types only at a 16-point
            // group start. A register with a bit suffix falls through to false.
            if (SeparateDevice(Device, out int typ, out int num, out int bit))
            {
                switch (typ)
                {
                    case DEV_D:
                    case DEV_R:
                    case DEV_W:
                    case DEV_TP:
                    case DEV_CP:
                    case DEV_Z:
                    case DEV_V:
                    case DEV_B:
                    case DEV_F:
                        if (bit == -1) { return true; }
                        break;
                    default:
                        // A bit device can be read as a word only from the first point of a
                        // 16-point group: 1, 17, 33 and so on. X/Y count the point within its slot.
                        if (typ == DEV_X || typ == DEV_Y) { num %= 100; }
                        // I17 gives (17-1) & 0xF = 0, so true; I20 gives 19 & 0xF = 3, so false;
                        // X00317 tests point 17 and is true.
                        if (((num - 1) & 0xF) == 0) { return true; }
                        break;
                }
            }
            return false;
        }
        public override string RemakeDevice(string Device, int Offset = 0)
        {
            int typ, num, bit;

            // Normalizes a device string through SeparateDevice and the private RemakeDevice,
            // returning "" when it does not parse. Offset counts points for relay types, numbers
            // for registers and bits for a register bit. For example, "d100" becomes "D00100".
            if (!SeparateDevice(Device, out typ, out num, out bit)) { return ""; }
            return RemakeDevice(typ, num, bit, Offset);
        }

        public override string RemakeDeviceWord(string Device, int Offset)
        {
            int typ, num, bit;

            if (!SeparateDevice(Device, out typ, out num, out bit)) { return ""; }
            // For example, "I1" with Offset 2 becomes "I00033", and "D100.3" with Offset 1 becomes
            // "D00101.3" (3 + 16 bits is one word plus bit 3).
            if (JudgeDeviceType(typ, num, bit).fBitDev || bit >= 0)
            {
                // A word offset on a bit device or a register bit means moving 16 bit numbers per word.
                Offset *= 16;
            }
            return RemakeDevice(typ, num, bit, Offset);
        }

        public override string AdjustWordDevice(string Device)
        {
            int typ, num, bit;

            // Maps a relay address to the first point of its 16-point group (1, 17, 33, ...). For
            // a register it drops any bit suffix, and for an unparsable string it returns "".
            if (!SeparateDevice(Device, out typ, out num, out bit)) { return ""; }
            if (JudgeDeviceType(typ, num, bit).fBitDev)
            {
                if (typ == DEV_X || typ == DEV_Y)
                {
                    int w, u, t;
                    w = num / 10000;
                    u = (num % 10000) / 100;
                    t = num % 100;
                    // Only the point field of X/Y is rounded, so X00320 (point 20) becomes X00317
                    // and the slot and unit stay the same.
                    t--;
                    t &= ~0xF;
                    t++;
                    num = w * 10000 + u * 100 + t;
                }
                else if (typ == DEV_L)
                {
                    int w, v;
                    w = num / 10000;
                    v = num % 10000;
                    // L rounds only the number below the unit, so L10020 becomes L10017.
                    v--;
                    v &= ~0xF;
                    v++;
                    num = w * 10000 + v;
                }
                else
                {
                    // Other relay types round the whole number down to 1 plus a multiple of 16, so
                    // I20 becomes I17.
                    num--;
                    num &= ~0xF;
                    num++;
                }
            }
            else
            {
                bit = -1;
            }
            return RemakeDevice(typ, num, bit, 0);
        }

        public override string GetDefaultBitDevice()
        {
            // After normalization this is "I00001".
            return ( RemakeDevice("I1"));
        }

        public override string GetDefaultWordDevice()
        {
            // After normalization this is "D00001".
            return (RemakeDevice("D1"));
        }
        public override int GetBitMaskData(string Device)
        {
            DeviceCodeType type;
            int typ, num, bit;

            // Returns the bit mask of the address within its 16-bit word: 1<<bit for a register
            // bit, the point's position within its group for a relay type, and 1 for a plain
            // register or an unparsable string.
            if (!SeparateDevice(Device, out typ, out num, out bit)) { return 0x0001; }
            type = JudgeDeviceType(typ, num, bit);
            if (bit >= 0) // ワード/ビット/
            {
                return (1 << bit);
            }
            else if (type.fBitDev) // ビット
            {
                // X/Y count the point within its slot, as AdjustWordDevice does.
                if (typ == DEV_X || typ == DEV_Y) { num %= 100; }
                num--;
                // num - (num & ~0xF) keeps the low four bits. I20 gives num 19, 19 - 16 = 3 and
                // mask 8; X00334 uses point 34, so 33 - 32 = 1 and mask 2.
                return (1 << (num - (num & unchecked((int)0xFFFFFFF0))));
            }
            else  // ワード
            {
                return (0x0001);
            }
        }

        // *** private functions *** 
        private static DeviceCodeType JudgeDeviceType(int typ, int num, int bit)
        {
            // Classifies by type index alone. Relay types are bit devices that allow both bit and
            // word access. Every other type is a word device, and fBitOK needs a bit suffix.
            DeviceCodeType type;

            type = new DeviceCodeType();
            switch (typ)
            {
                case DEV_X:
                case DEV_Y:
                case DEV_I:
                case DEV_E:
                case DEV_L:
                case DEV_TU:
                case DEV_CU:
                case DEV_M:
                    type.fBitDev = true;
                    type.fBitOK = true;
                    type.fWordOK = true;
                    break;
                default:
                    type.fWordDev = true;
                    if (bit != -1) { type.fBitOK = true; }
                    type.fWordOK = true;
                    break;
            }
            type.fHex = false;
            return type;
        }
        private static int CalcXYOffset(int num, int wofs)
        {
            // Advances an X/Y address wwuutt by wofs words of 16 points. Each word adds 16 to the
            // point; a point past 64 wraps into the next slot, and a slot past 16 wraps into the
            // next unit. X00249 plus 2 words goes 49 to 65, wraps to point 1 of slot 3, then
            // reaches 17, giving 317.
            int u, t, s;
            u = num / 10000;
            t = (num % 10000) / 100;
            s = num % 100;
            for (int i = 0; i < wofs; i++)
            {
                s += 16;
                // The wrap happens when the point leaves the 1..64 range that SeparateDevice
                // accepts.
                if (s >= 65)
                {
                    s -= 64;
                    t++;
                    if (t > 16)
                    {
                        t = 1;
                        u++;
                    }
                }
            }
            return u * 10000 + t * 100 + s;
        }

        private int MakeCommandData(string cmd)
        {
            // Starts an ASCII frame. It clears the whole send buffer so that no bytes from an
            // earlier frame remain, writes '0' and the CPU digit, then the command letters. It
            // returns the next free index, which is 5 for a three-letter command.
            Array.Clear(_ComInfo.Bufs, 0, _ComInfo.Bufs.Length);
            _ComInfo.Bufs[0] = 0x30;
            _ComInfo.Bufs[1] = (byte)(0x30 + CPUNumber);
            int cnt;
            for (cnt = 0; cnt < cmd.Length; cnt++)
            {
                _ComInfo.Bufs[cnt + 2] = (byte)(cmd[cnt]);
            }
            return cnt + 2;
        }
        private int MakeCommandData(byte cmd)
        {
            // Starts a binary frame with the command byte and the raw CPU byte, and returns 2.
            // CheckHeaderData later compares the reply's first byte with Bufs[0] + 0x80, so
            // Bufs[0] must still hold the command when the reply is checked.
            int cnt = 0;
            Array.Clear(_ComInfo.Bufs, 0, _ComInfo.Bufs.Length);
            _ComInfo.Bufs[cnt] = cmd; cnt++;
            _ComInfo.Bufs[cnt] = (byte)CPUNumber; cnt++;
            return cnt;
        }
        private int SetSendBufForDeviceInfoAsc(int idx, int typ, int num)
        {
            string wrd;
            int pos;

            // The device text is the prefix plus the unpadded decimal number, so DEV_TP with 12
            // writes "TP12" and X00317 is written as "X317". The return value is the index just
            // past the last character.
            wrd = GetDeviceCodeAsc(typ) + num.ToString();
            for (pos = 0; pos < wrd.Length; pos++)
            {
                _ComInfo.Bufs[idx + pos] = (byte)(wrd[pos]);
            }
            return (idx + pos);
        }
        private int SetSendBufForDeviceInfoBin(int idx, int typ, int num)
        {
            // device code
            short wrd = GetDeviceCodeBin(typ);
            // The binary device reference is 6 bytes: the 2-byte code from GetDeviceCodeBin and
            // then the 4-byte device number, both big-endian. The method returns idx + 6.
            wrd = System.Net.IPAddress.HostToNetworkOrder(wrd);
            CopyMemory(ref _ComInfo.Bufs, idx, wrd,2);
            idx += 2;
            // device num
            int wrd2 = System.Net.IPAddress.HostToNetworkOrder(num);
            CopyMemory(ref _ComInfo.Bufs, idx, wrd2, 4);
            idx += 4;
            return (idx);
        }
        private int SetSendBufForStringInfo(int idx, string data)
        {
            int pos;

            // Each char is cast to one byte, keeping only its low 8 bits, so only ASCII text is
            // carried correctly.
            for (pos = 0; pos < data.Length; pos++)
            {
                _ComInfo.Bufs[idx + pos] = (byte)(data[pos]);
            }
            return (idx + pos);
        }
        private int SetSendBufForDataInfoAsc(int idx, int data, int digit = -1)
        {
            string wdat;
            int pos;

            // A positive digit zero-pads to that width: 5 with digit 2 writes "05". A value wider
            // than digit is written in full, so 123 stays "123".
            if (digit <= 0)
            {
                wdat = data.ToString();
            } else
            {
                var fmt = "D" + digit.ToString();
                wdat = data.ToString(fmt);
            }
            for (pos = 0; pos < wdat.Length; pos++)
            {
                _ComInfo.Bufs[idx + pos] = (byte)(wdat[pos]);
            }
            return (idx + pos);
        }
        private int SetSendBufForDataInfoBin(int idx, short data)
        {
            // Writes a 16-bit value big-endian at idx and returns idx + 2.
            data = System.Net.IPAddress.HostToNetworkOrder(data);
            CopyMemory(ref _ComInfo.Bufs, idx, data,2);
            return (idx + 2);
        }
        internal override int SendData(int length)
        {
            // An ASCII frame gets CR LF after its last byte, so the base sends length + 2 bytes; a
            // binary frame is sent exactly as built.
            if (IsAscii) // in case of ascii
            {
                _ComInfo.Bufs[length] = 0x0D;
                _ComInfo.Bufs[length + 1] = 0x0A;
                length += 2;
            }
            return base.SendData(length);
        }
        private int CheckHeaderData(int RecvLen, out short EndCode, out int ResIdx, out int ResLen)
        {
            short wRet = 0;

            // Checks a reply of RecvLen bytes in Bufr and extracts its end code, data start index
            // and data length. It returns 0 whenever the frame shape is acceptable, even with a
            // nonzero EndCode, so callers test both. ResIdx and ResLen stay 0 when there is no
            // data, and any exception while parsing becomes RET_HEADER_INFO_ERROR.
            EndCode = 0; ResIdx = 0; ResLen = 0;
            try
            {
                if (IsAscii) // in case of ascii
                {
                    // レスポンスフォーマット=応答フレーム。
                    //1 バイト目は1という数字であり、2バイト目はCPU 番号です。EPX 通信の場合、1バイト目は3という数字であり、2バイト目はCPU番号になっています。
                    //処理正常の場合３バイト目以降は“ＯＫ”が返され、異常の場合はエラーコードが返されます。
                    //エラーコードについては“＊＊＊エラーコード＊＊＊”をご参照下さい。
                    //続く4文字がチェックサムの計算結果です。最終の2バイト（CR LF）はフレーム末尾を表します。
                    int idx = 0;
                    // A reply shorter than 6 bytes cannot hold the two header bytes, the two
                    // status characters and CR LF.
                    if (RecvLen < 6) { return RET_RECV_LENGTH_ERROR; }
                    // チェック（ヘッダー情報が予期したものと異なる場合異常終了させる）
                    if (_ComInfo.Bufr[0] != 0x31 || _ComInfo.Bufr[1] != (0x30 + CPUNumber)) { return RET_HEADER_INFO_ERROR; }
                    idx +=2;
                    if (_ComInfo.Bufr[RecvLen - 2] != 0x0D || _ComInfo.Bufr[RecvLen - 1] != 0x0A) { return RET_HEADER_INFO_ERROR; }
                    // 応答データ
                    if (_ComInfo.Bufr[idx] == 0x4F && _ComInfo.Bufr[idx + 1] == 0x4B)
                    {
                        // For an "OK" reply, data starts at index 4, and ResLen leaves out the
                        // four leading bytes and the trailing CR LF. A 10-byte reply leaves 4 data
                        // characters.
                        if (RecvLen > 6) { ResIdx = 4; ResLen = RecvLen - 6; }
                    }
                    else
                    {
                        // レスポンスフォーマット=エラー応答（固定長応答）
                        // （図Ａ）
                        // 　　図A のエラー応答2 は、同一CPU に対するリード／ライト／モニタリザルト／モニタ実行要求のいずれかでアクセス権が取れない場合のものであり、2 桁のエラーコードのかわりにチェックサムが返されます（以下同文）。
                        // The code follows "ER".
                        idx += 2;
                        // An 8-byte error reply is read as two hex characters, and any other
                        // length as four; the characters "42" give EndCode 0x42 = 66.
                        if (RecvLen == 8)
                        {
                            EndCode = Int16.Parse(
                                ((char)_ComInfo.Bufr[idx]).ToString() +
                                ((char)_ComInfo.Bufr[idx + 1]).ToString(),
                                System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            EndCode = Int16.Parse(
                                ((char)_ComInfo.Bufr[idx]).ToString() +
                                ((char)_ComInfo.Bufr[idx + 1]).ToString() +
                                ((char)_ComInfo.Bufr[idx + 2]).ToString() +
                                ((char)_ComInfo.Bufr[idx + 3]).ToString(),
                                System.Globalization.NumberStyles.HexNumber);
                        }
                    }
                }
                else // in case of binary
                {
                    short wlen = 0;
                    int idx = 0;

                    // レスポンスフォーマット=応答フレーム。
                    // １バイト目はCOMMAND＋128。ただし、COMMANDの00および08については１バイト目は80に加えて、03となる。
                    // ２バイト目は応答コード（正常終了：00H）
                    // ３，４バイト目は、５バイト目からの単位バイト数
                    //処理正常の場合５バイト目以降にデータ/ステータス情報が順番に返され、異常の場合マイナーエラーコードが返される。
                    if (RecvLen < 4) { return RET_RECV_LENGTH_ERROR; }
                    // Byte 0 of a binary reply must equal the request command plus 0x80, for
                    // example 0x91 for a 0x11 read; otherwise RET_HEADER_INFO_ERROR is returned.
                    if (_ComInfo.Bufr[0] != (byte)(_ComInfo.Bufs[0] + 0x80)) { return RET_HEADER_INFO_ERROR; }
                    idx = 1;
                    // Byte 1 is the end code and bytes 2-3 are a big-endian length. On success
                    // with data, the data starts at index 4.
                    EndCode = _ComInfo.Bufr[idx];     idx++;
                    CopyMemory(ref wlen, _ComInfo.Bufr, idx);
                    ResLen = System.Net.IPAddress.NetworkToHostOrder(wlen);     idx += 2;
                    // If the command does not return data, the end code is set to the 1st byte and the data length is 2byte length of 0.
                    // If data is returned, the end code will be set to the 1st byte, the data length is the number of bytes from the second position of the end code data is returned.
                    if (EndCode == 0 && ResLen > 0)
                    {
                        ResIdx = idx;
                    } else if (EndCode != 0 && ResLen > 0)
                    {
                        // On an error with a nonzero length, the next byte is appended: end code
                        // 0x02 followed by 0x05 becomes 0x0205.
                        EndCode = (short)(EndCode << 8);
                        EndCode = (short)(EndCode | _ComInfo.Bufr[idx]);
                    }
                }
            }
            catch
            {
                return RET_HEADER_INFO_ERROR;
            }
            return wRet;
        }
        private int WriteBitDevice(string Device, bool fset)
        {
            // Writes one point of a relay-type device as on or off in a single request. Register
            // types, X, TU and CU all give RET_DEVICE_CODE_ERROR.
            if (! IsOpened()) { return RET_NOT_OPENED; }
            int s, n;
            int recidx, reclen;
            short endcode;
            int DevTyp, DevNum, BitNum;
            Stopwatch stopWatch = Stopwatch.StartNew(); // 経過時間測定開始

            if(! SeparateDevice (Device, out DevTyp, out DevNum, out BitNum)) { return RET_INVALID_ARGUMENT; }
            if (! JudgeDeviceType(DevTyp, DevNum, BitNum).fBitDev) { return RET_DEVICE_CODE_ERROR; }
            if (DevTyp < MIN_DEV || DevTyp > MAX_DEV) { return RET_DEVICE_CODE_ERROR; }
            if (DevTyp == DEV_X || DevTyp == DEV_TU || DevTyp == DEV_CU) { return RET_DEVICE_CODE_ERROR; }

            if (IsAscii)
            {
                // コマンド生成
                s = MakeCommandData("BWR");
                s = SetSendBufForDeviceInfoAsc(s, DevTyp, DevNum);
                // ASCII frame: "BWR", the device, ",001," for one point, then '1' or '0'. Setting
                // Y201 on CPU 1 sends "01BWRY201,001,1".
                s = SetSendBufForStringInfo(s, ",001,");
                if (fset) { _ComInfo.Bufs[s] = (byte)'1'; }
                else { _ComInfo.Bufs[s] = (byte)'0'; }
                s++;

                // 送信
                n = SendData(s);
                if (n != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return n; }

                // 受信
                n = ReceiveWithTimeoutChecking(out recidx); // recidx は別な値に上書きする
                if (n != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return n; }
                n = CheckHeaderData(recidx, out endcode, out recidx, out reclen);
                if (n != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return n; }
                else if (endcode != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return (endcode & 0xFFFF); }

            }
            else
            { // binary
                // コマンド生成
                s = MakeCommandData(0x02);
                // Binary frame: command 0x02 and a length of 9 (a 6-byte device reference, a
                // 2-byte count of 1 and one state byte), followed by the state byte 0x01 or 0x00.
                s = SetSendBufForDataInfoBin(s, 9);
                s = SetSendBufForDeviceInfoBin(s, DevTyp, DevNum);
                s = SetSendBufForDataInfoBin(s, 1);
                if (fset) { _ComInfo.Bufs[s] = 0x01; }
                else { _ComInfo.Bufs[s] = 0x00; }
                s++;

                // 送信
                n = SendData(s);
                if (n != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return n; }

                // 受信
                n = ReceiveWithTimeoutChecking(out recidx); // recidx は別な値に上書きする
                if (n != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return n; }
                n = CheckHeaderData(recidx, out endcode, out reclen, out recidx);
                if (n != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return n; }
                else if (endcode != 0) { stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; return (endcode & 0xFFFF); }
            }
            stopWatch.Stop(); _ComInfo.Elapsed = stopWatch.ElapsedMilliseconds; // 処理時間取得
            return 0;
        }
        private static string RemakeDevice(int DevTyp, int DevNum, int BitNum, int Offset)
        {
            // Builds the canonical device string from parsed parts after applying Offset, and
            // returns "" when the result leaves the valid range. Numbers are zero-padded to five
            // digits, or to four for TU, TP, CU, CP and Z.
            int Num;
            int w, u;

            if (BitNum < 0) // ワードデバイスのみ
            {
                switch (DevTyp)
                {
                    case DEV_X:
                    case DEV_Y:
                        w = DevNum / 10000;
                        u = (DevNum % 10000) / 100;
                        Num = DevNum % 100;

                        // X/Y offsets count points. Each 64 moves one slot, each 16 slots move one
                        // unit, and the point gets a single carry or borrow. X00260 + 10 gives
                        // point 70 > 64, so point 6 in slot 3, which is "X00306".
                        u = u + (Offset / 64);
                        Num = Num + (Offset % 64);
                        if (Num > 64)
                        {
                            Num = Num - 64;
                            u++;
                        }
                        if (Num < 1)
                        {
                            Num = Num + 64;
                            u--;
                        }
                        while (u > 16)
                        {
                            u = u - 16;
                            w++;
                        }
                        while (u < 1)
                        {
                            u = u + 16;
                            w--;
                        }
                        if (w < 0 || w > 7) { return ""; }
                        Num = w * 10000 + u * 100 + Num;
                        if (Num < 201) { return ""; }
                        break;
                    case DEV_L:
                    case DEV_W:
                        w = DevNum / 10000;
                        u = DevNum % 10000;

                        // L/W offsets move the number within 1..8192 and carry into the unit:
                        // W08190 + 5 reaches 8195, which wraps to 3 in unit 1, giving "W10003".
                        w = w + (Offset / 8192);
                        u = u + (Offset % 8192);
                        if (u > 8192)
                        {
                            u = u - 8192;
                            w++;
                        }
                        if (u < 1)
                        {
                            u = u + 8192;
                            w--;
                        }
                        if (w < 0 || w > 7) { return ""; }
                        Num = w * 10000 + u;
                        break;
                    default:
                        Num = DevNum + Offset;
                        break;
                }
                if (Num < 0) { return ""; }
                switch (DevTyp)
                {
                    case DEV_X: return ("X" + Num.ToString("D5"));
                    case DEV_Y: return ("Y" + Num.ToString("D5"));
                    case DEV_I: return ("I" + Num.ToString("D5"));
                    case DEV_E: return ("E" + Num.ToString("D5"));
                    case DEV_L: return ("L" + Num.ToString("D5"));
                    case DEV_D: return ("D" + Num.ToString("D5"));
                    case DEV_R: return ("R" + Num.ToString("D5"));
                    case DEV_W: return ("W" + Num.ToString("D5"));
                    case DEV_TU: return ("TU" + Num.ToString("D4"));
                    case DEV_TP: return ("TP" + Num.ToString("D4"));
                    case DEV_CU: return ("CU" + Num.ToString("D4"));
                    case DEV_CP: return ("CP" + Num.ToString("D4"));
                    case DEV_M: return ("M" + Num.ToString("D5"));
                    case DEV_Z: return ("Z" + Num.ToString("D4"));
                    case DEV_V: return ("V" + Num.ToString("D5"));
                    case DEV_B: return ("B" + Num.ToString("D5"));
                    case DEV_F: return ("F" + Num.ToString("D5"));
                }
                return ("");
            }
            else
            {
                switch (DevTyp)
                {
                    case DEV_W:
                        w = DevNum / 10000;
                        u = DevNum % 10000;

                        // W bits use the same split as other registers but carry the word count
                        // across the 8192-number boundary into the unit.
                        Num = (BitNum + Offset) / 16;
                        BitNum = (BitNum + Offset) % 16;

                        if (BitNum < 0)
                        {
                            u--;
                            BitNum = BitNum + 16;
                        }

                        w = w + (Num / 8192);
                        u = u + (Num % 8192);
                        if (u > 8192)
                        {
                            u = u - 8192;
                            w++;
                        }
                        if (u < 1)
                        {
                            u = u + 8192;
                            w--;
                        }

                        if (w < 0 || w > 7) { return ""; }
                        Num = w * 10000 + u;
                        break;
                    default:
                        // The offset counts bits. The total is split into whole words and a bit
                        // 0..15, borrowing a word when it is negative. D100.14 + 3 gives 17, which
                        // is one word and bit 1, so "D00101.1". D100.0 - 1 gives word 0 and bit
                        // -1, which borrows to "D00099.15".
                        Num = (BitNum + Offset) / 16;
                        BitNum = (BitNum + Offset) % 16;

                        if (BitNum < 0)
                        {
                            Num--;
                            BitNum = BitNum + 16;
                        }

                        Num = Num + DevNum;
                        if (Num < 0) { return ""; }
                        break;
                }
                // Only register types that take a bit suffix are named here; any other type with
                // BitNum of 0 or more gives "".
                switch (DevTyp)
                {
                    case DEV_D: return ("D" + Num.ToString("D5") + "." + BitNum.ToString());
                    case DEV_R: return ("R" + Num.ToString("D5") + "." + BitNum.ToString());
                    case DEV_W: return ("W" + Num.ToString("D5") + "." + BitNum.ToString());
                    case DEV_Z: return ("Z" + Num.ToString("D4") + "." + BitNum.ToString());
                    case DEV_B: return ("B" + Num.ToString("D5") + "." + BitNum.ToString());
                    case DEV_F: return ("F" + Num.ToString("D5") + "." + BitNum.ToString());
                }
                return ("");
            }
        }
        private static String GetDeviceCodeAsc(int DevTyp)
        {
            // The text prefix for each type index, matching what SeparateDevice accepts; an
            // unknown index gives "".
            switch (DevTyp)
            {
                case DEV_X: return ("X");
                case DEV_Y: return ("Y");
                case DEV_I: return ("I");
                case DEV_E: return ("E");
                case DEV_L: return ("L");
                case DEV_D: return ("D");
                case DEV_R: return ("R");
                case DEV_W: return ("W");
                case DEV_TU: return ("TU");
                case DEV_TP: return ("TP");
                case DEV_CU: return ("CU");
                case DEV_CP: return ("CP");
                case DEV_M: return ("M");
                case DEV_Z: return ("Z");
                case DEV_V: return ("V");
                case DEV_B: return ("B");
                case DEV_F: return ("F");
            }
            return "";
        }
        private static short GetDeviceCodeBin(int DevTyp)
        {
            // The numeric type code that SetSendBufForDeviceInfoBin places in binary requests; an
            // unknown index gives 0.
            switch (DevTyp)
            {
                case DEV_X: return (0x18);
                case DEV_Y: return (0x19);
                case DEV_I: return (0x09);
                case DEV_E: return (0x05);
                case DEV_L: return (0x0C);
                case DEV_D: return (0x04);
                case DEV_R: return (0x12);
                case DEV_W: return (0x17);
                case DEV_TU: return (0x14);
                case DEV_TP: return (0x21);
                case DEV_CU: return (0x03);
                case DEV_CP: return (0x31);
                case DEV_M: return (0x0D);
                case DEV_Z: return (0x1A);
                case DEV_V: return (0x16);
                case DEV_B: return (0x02);
                case DEV_F: return (0x06);
            }
            return 0;
        }


        // *** Make Public Exit Function in order to make as dll ***

        public override bool IsOpened()
        {
            return base.IsOpened(); // IsOpened
        }

        /// <summary>
        /// Open, Close, IsOpened and Compare forward unchanged to PLCComm; the transfer methods
        /// above return RET_NOT_OPENED until Open has succeeded.
        /// </summary>
        public override int Open() 
        {
            return base.Open(); // Open
        }
        public override int Close() 
        {
            return base.Close();// Close
        }

        public override int Compare(string x, string y)
        {
            return base.Compare(x, y);
        }
    }
}
