/*
 * Implements SLMP reads and writes on top of PLCComm's connection and send/receive plumbing, using
 * either ASCII or binary framing as IsAscii selects. Callers pass device strings such as "D100",
 * "X1A" or "D100.3". SeparateDevice splits each into a type index, a number and an optional bit,
 * and JudgeDeviceType classifies the type. The transfer methods then write a header with
 * MakeHeaderAndCommandData, append address and data fields to _ComInfo.Bufs, send, and read the
 * reply back from _ComInfo.Bufr after CheckHeaderData has validated it. Block and random transfers
 * are split into several request/reply rounds, and once timing starts each return records the
 * elapsed milliseconds in _ComInfo.Elapsed.
 */
namespace PLCLib
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;

    /// <summary>
    /// ComClass makes the class and its public members available to COM clients through the Visual
    /// Basic runtime's interop support.
    /// </summary>
    [Microsoft.VisualBasic.ComClass]
    public class PLC_Slmp : PLCComm
    {
        /// <summary>
        /// Device type indices used as switch keys throughout the class and as the order of
        /// GetAvailableDeviceInfo. The values matter beyond being distinct. WriteBitDevice rejects
        /// the whole span DEV_TS..DEV_LCC as one range, RemakeDeviceWord multiplies by DEV_LTN,
        /// whose value is 16, and MIN_DEV..MAX_DEV bound every validity check. Inserting or
        /// renumbering a type therefore changes those results.
        /// </summary>
        private const int DEV_SM = 0;
        private const int DEV_SD = 1;
        private const int DEV_X = 2;
        private const int DEV_Y = 3;
        private const int DEV_M = 4;
        private const int DEV_L = 5;
        private const int DEV_F = 6;
        private const int DEV_V = 7;
        private const int DEV_B = 8;
        private const int DEV_D = 9;
        private const int DEV_W = 10;
        private const int DEV_TS = 11;
        private const int DEV_TC = 12;
        private const int DEV_TN = 13;
        private const int DEV_LTS = 14;
        private const int DEV_LTC = 15;
        private const int DEV_LTN = 16;
        private const int DEV_STS = 17;
        private const int DEV_STC = 18;
        private const int DEV_STN = 19;
        private const int DEV_LSTS = 20;
        private const int DEV_LSTC = 21;
        private const int DEV_LSTN = 22;
        private const int DEV_CS = 23;
        private const int DEV_CC = 24;
        private const int DEV_CN = 25;
        private const int DEV_LCS = 26;
        private const int DEV_LCC = 27;
        private const int DEV_LCN = 28;
        private const int DEV_SB = 29;
        private const int DEV_SW = 30;
        private const int DEV_S = 31;
        private const int DEV_DX = 32;
        private const int DEV_DY = 33;
        private const int DEV_Z = 34;
        private const int DEV_LZ = 35;
        private const int DEV_R = 36;
        private const int DEV_ZR = 37;
        private const int DEV_RD = 38;
        /// <summary>
        /// Bounds of the type range. The read and write methods return RET_DEVICE_CODE_ERROR for a
        /// parsed type outside 0..38.
        /// </summary>
        private const int MIN_DEV = 0;
        private const int MAX_DEV = 38;

        /// <summary>
        /// Classification of one device type, built by JudgeDeviceType. A new instance starts with
        /// every flag false, so only the flags JudgeDeviceType sets are true.
        /// </summary>
        private struct DeviceCodeType
        {
            /// <summary>
            /// True for the 24 point-addressed types listed in the first switch of JudgeDeviceType.
            /// Single-bit writes for these go through WriteBitDevice, and block transfers advance
            /// their address by 16 points per word.
            /// </summary>
            public bool fBitDev;
            /// <summary>
            /// True for every other type. Block transfers advance these by one address per word.
            /// </summary>
            public bool fWordDev;
            /// <summary>
            /// True when one bit can be changed: any point-addressed type, or a word type parsed
            /// with a bit suffix such as D100.3. SetBit, ResetBit and InverseBit return
            /// RET_INVALID_ARGUMENT when it is false.
            /// </summary>
            public bool fBitOK;
            /// <summary>
            /// Whether the type can be transferred as whole words, tested together with the
            /// MIN_DEV..MAX_DEV range.
            /// </summary>
            public bool fWordOK;
            /// <summary>
            /// Selects hexadecimal (X8) rather than decimal (D8) digits for the device number in
            /// ASCII requests.
            /// </summary>
            public bool fHex;
        }

        /// <summary>
        /// Sets the default port in _ComPrm to 5000 (0x1388). The other connection settings are
        /// left as PLCComm sets them.
        /// </summary>
        public PLC_Slmp()
        {
            _ComPrm.Port = 0x1388;
        }
        /// <summary>
        /// Fixed vendor and protocol identifiers reported through the PLCComm overrides.
        /// </summary>
        public override PLCComm.VenderNames VenderName
        {
            get
            {
                return PLCComm.VenderNames.MITSUBISHI;
            }
        }
        public override PLCComm.ProtocolNames ProtocolName
        {
            get
            {
                return PLCComm.ProtocolNames.SLMP;
            }
        }

        /// <summary>
        /// These overrides forward each get and set to PLCComm unchanged. NetworkNumber, PCNumber,
        /// ReqUnitIONumber, ReqUnitStnNumber and CPUCheckTime feed the ASCII header in
        /// MakeHeaderAndCommandData. The binary header takes its routing values from _RoutePrm
        /// instead.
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

        /// <summary>
        /// Every request reads IsAscii to choose its encoding, so changing it between calls
        /// switches the framing of the next call.
        /// </summary>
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

        public override int NetworkNumber
        {
            get
            {
                return base.NetworkNumber;
            }
            set
            {
                base.NetworkNumber = value;
            }
        }

        public override int PCNumber
        {
            get
            {
                return base.PCNumber;
            }
            set
            {
                base.PCNumber = value;
            }
        }

        public override int ReqUnitIONumber
        {
            get
            {
                return base.ReqUnitIONumber;
            }
            set
            {
                base.ReqUnitIONumber = value;
            }
        }

        public override int ReqUnitStnNumber
        {
            get
            {
                return base.ReqUnitStnNumber;
            }
            set
            {
                base.ReqUnitStnNumber = value;
            }
        }

        public override int CPUCheckTime
        {
            get
            {
                return base.CPUCheckTime;
            }
            set
            {
                base.CPUCheckTime = value;
            }
        }

        /// <summary>
        /// Reads size consecutive words starting at Device into data[0..size-1] with command
        /// 0x0401, sub-command 0x0002, at most 960 words per request. It returns 0 on success, or
        /// RET_NOT_OPENED, RET_INVALID_ARGUMENT or RET_DEVICE_CODE_ERROR before any traffic. Later
        /// failures return the error from SendData, ReceiveWithTimeoutChecking or CheckHeaderData,
        /// or the PLC's nonzero end code as a value in 1..0xFFFF. If a later chunk fails, the words
        /// of earlier chunks are already in data. For bit devices each word holds 16 consecutive
        /// points.
        /// </summary>
        public override int ReadDeviceBlock(string Device, int size, ref short[] data )
        {
            if (!IsOpened())
            {
                return RET_NOT_OPENED;
            }

            int res;
            int DevTyp;
            int DevNum;
            int BitNum;
            int LenBuf;
            DeviceCodeType DevType;
            int DataLenIdx;
            int RecvLen;
            int TmpLen;
            short EndCode;
            int ResIdx;
            int ResLen;
            int Idx;
            int BufIdx;
            int i;
            Stopwatch sw;

            // A bit suffix such as D100.3 passes parsing. The read then starts at word D100 and
            // ignores the suffix, which is why SetBit passes the address without it.
            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }
            // size must be at least 1 and data must hold size words. data.Length is read directly,
            // so data must not be null.
            if( size < 1 || data.Length < size )
            {
                return RET_INVALID_ARGUMENT;
            }

            DevType = JudgeDeviceType(DevTyp, DevNum, BitNum);
            // JudgeDeviceType sets fWordOK for every device type, so in practice this check only
            // rejects codes outside MIN_DEV..MAX_DEV.
            if( !DevType.fWordOK || (MIN_DEV > DevTyp || MAX_DEV < DevTyp))
            {
                return RET_DEVICE_CODE_ERROR;
            }

            // At most 960 words per request, so a 2000-word read becomes three rounds of 960, 960
            // and 80.
            LenBuf = 960;
            // Timing starts after validation, so argument errors leave _ComInfo.Elapsed unchanged.
            sw = Stopwatch.StartNew();

            if( IsAscii )
            {
                // The ASCII request data after the header is 28 characters: CPU check (4), command
                // (4), sub-command (4), device (4 + 8) and count (4). That length is the same for
                // every chunk, so the header is built once.
                Idx = MakeHeaderAndCommandData(0x0401, 0x0002, 28, out DataLenIdx);
                // Next slot of data to fill. It carries over between chunks so each chunk's words
                // follow the previous ones.
                int DataIdx = 0;
                // Each pass sends one request and waits for its reply before building the next,
                // until size reaches zero.
                while( size > 0 )
                {
                    if( size < LenBuf)
                    {
                        TmpLen = size;
                    }
                    else
                    {
                        TmpLen = LenBuf;
                    }

                    // Each chunk rewrites only the device and count fields after Idx. This relies
                    // on the header and the length written once above staying in _ComInfo.Bufs
                    // between sends.
                    BufIdx = Idx;
                    BufIdx = SetSendBufForDeviceInfoAsc(BufIdx, DevTyp, DevNum, DevType.fHex);
                    BufIdx = SetSendBufForDataInfoAsc(BufIdx, (short)TmpLen);

                    if( (res = SendData(BufIdx)) != 0 )
                    {
                        // Each failure path stops the stopwatch first, so Elapsed covers all time
                        // spent up to the failure, including earlier successful chunks.
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }

                    // The reply length comes back in RecvLen, and the reply itself is parsed from
                    // _ComInfo.Bufr.
                    if( (res = ReceiveWithTimeoutChecking(out RecvLen))  != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    // CheckHeaderData returns 0 even when the PLC reports an error, so the end
                    // code is tested separately below. ResIdx is where the first data character
                    // sits.
                    res = CheckHeaderData( RecvLen, out EndCode, out ResIdx, out ResLen );
                    if( res != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    // A nonzero end code is masked to 16 bits before it is returned. A code such
                    // as 0x8001, which is negative as a short, comes back as 32769 rather than a
                    // negative number.
                    if( EndCode != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }
                    // Each word takes four hex characters in an ASCII reply, so a short reply is
                    // rejected before any of its characters are parsed. For example, 960 words
                    // need a ResLen of at least 3840.
                    if( TmpLen > (ResLen / 4) )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }

                    // Convert.ToInt16 in base 16 accepts the "0x" prefix and reads values above
                    // 7FFF as negative, so "FFFF" gives -1. A non-hex character throws
                    // FormatException, which is not caught here.
                    for( i = 0; i < TmpLen; i++ )
                    {
                        data[DataIdx] = Convert.ToInt16("0x" + ((char)_ComInfo.Bufr[ResIdx + 0]).ToString() + 
                                                               ((char)_ComInfo.Bufr[ResIdx + 1]).ToString() +
                                                               ((char)_ComInfo.Bufr[ResIdx + 2]).ToString() +
                                                               ((char)_ComInfo.Bufr[ResIdx + 3]).ToString() , 16);
                        DataIdx++;
                        ResIdx += 4;
                    }
                    // Word devices advance by one address per word. Bit devices advance by 16
                    // points per word. For example, reading 960 words from M0 continues at M15360.
                    if( DevType.fWordDev )
                    {
                        DevNum += TmpLen;
                    }
                    else
                    {
                        DevNum += (TmpLen * 16);
                    }
                    size -= TmpLen;
                }
            }
            else
            {
                // The binary request data is 14 bytes: CPU check (2), command (2), sub-command
                // (2), device (6) and count (2).
                Idx = MakeHeaderAndCommandData(0x0401, 0x0002, 14, out DataLenIdx);
                int DataIdx = 0;
                while ( size > 0 )
                {
                    if (size < LenBuf)
                    {
                        TmpLen = size;
                    }
                    else
                    {
                        TmpLen = LenBuf;
                    }

                    // BufIdx restarts at Idx for each chunk. The fixed 14-byte length stays valid
                    // because the device and count fields never change size.
                    BufIdx = Idx;
                    BufIdx = SetSendBufForDeviceInfoBin(BufIdx, DevTyp, DevNum);
                    // The 2-byte word count follows the 6-byte device field.
                    CopyMemory( ref _ComInfo.Bufs, BufIdx, TmpLen, 2 );
                    BufIdx += 2;

                    if( (res = SendData(BufIdx)) != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }

                    if ((res = ReceiveWithTimeoutChecking(out RecvLen)) != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    res = CheckHeaderData( RecvLen, out EndCode, out ResIdx, out ResLen );
                    if (res != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }
                    // Each word is two bytes in a binary reply, so 960 words need a ResLen of at
                    // least 1920.
                    if (TmpLen > (ResLen / 2))
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }

                    for( i = 0; i < TmpLen; i++ )
                    {
                        // Copies one 16-bit word from the reply at ResIdx into data. ResIdx then
                        // steps by 2.
                        CopyMemory( ref data[DataIdx], _ComInfo.Bufr, ResIdx );
                        DataIdx++;
                        ResIdx += 2;
                    }
                    if (DevType.fWordDev)
                    {
                        DevNum += TmpLen;
                    }
                    else
                    {
                        DevNum += (TmpLen * 16);
                    }
                    size -= TmpLen;
                }
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return 0;
        }

        /// <summary>
        /// Writes data[0..size-1] to size consecutive words starting at Device with command 0x1401,
        /// sub-command 0x0002, at most 960 words per request. The request length grows with the
        /// data, so the length field at DataLenIdx is rewritten for every chunk. Return codes
        /// follow ReadDeviceBlock. The reply carries no data, so only its header and end code are
        /// checked. If a later chunk fails, earlier chunks have already been written to the PLC.
        /// </summary>
        public override int WriteDeviceBlock(string Device, int size, ref short[] data )
        {
            if( !IsOpened() )
            {
                return RET_NOT_OPENED;
            }

            int res;
            int DevTyp;
            int DevNum;
            int BitNum;
            int LenBuf;
            DeviceCodeType DevType;
            int DataLenIdx;
            int RecvLen;
            int TmpLen;
            short EndCode;
            int ResIdx;
            int ResLen;
            int Idx;
            int BufIdx;
            int i;
            Stopwatch sw;

            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }
            if( size < 1 || data.Length < size )
            {
                return RET_INVALID_ARGUMENT;
            }

            DevType = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if( !DevType.fWordOK || (MIN_DEV > DevTyp || MAX_DEV < DevTyp) )
            {
                return RET_DEVICE_CODE_ERROR;
            }

            LenBuf = 960;
            sw = Stopwatch.StartNew();

            // Built once before the loop for both encodings, with length 0 as a placeholder.
            // DataLenIdx is 14 for ASCII and 7 for binary.
            Idx = MakeHeaderAndCommandData(0x1401, 0x0002, 0, out DataLenIdx);

            if( IsAscii )
            {
                int DataIdx = 0;
                while( size > 0 )
                {
                    if( size < LenBuf )
                    {
                        TmpLen = size;
                    }
                    else
                    {
                        TmpLen = LenBuf;
                    }

                    // The length is 28 fixed characters plus four hex digits per word. For
                    // example, 960 words give 28 + 3840 = 3868, written as "0F1C" in place at
                    // DataLenIdx, so the return value is not needed.
                    SetSendBufForDataInfoAsc( DataLenIdx, (short)(28 + (TmpLen * 4)) );

                    // After the length is patched, the device, count and data fields are rewritten
                    // from Idx. A shorter final chunk simply ends at a smaller BufIdx.
                    BufIdx = Idx;
                    BufIdx = SetSendBufForDeviceInfoAsc(BufIdx, DevTyp, DevNum, DevType.fHex);
                    BufIdx = SetSendBufForDataInfoAsc(BufIdx, (short)TmpLen);

                    // Each short is written as four uppercase hex digits. Negative values appear
                    // in two's complement, so -1 is sent as "FFFF".
                    for( i = 0; i < TmpLen; i++ )
                    {
                        BufIdx = SetSendBufForDataInfoAsc( BufIdx, data[DataIdx] );
                        DataIdx++;
                    }

                    if( (res = SendData(BufIdx)) != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }

                    if( (res = ReceiveWithTimeoutChecking(out RecvLen))  != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    res = CheckHeaderData( RecvLen, out EndCode, out ResIdx, out ResLen );
                    if( res != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    if( EndCode != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }

                    if( DevType.fWordDev )
                    {
                        DevNum += TmpLen;
                    }
                    else
                    {
                        DevNum += (TmpLen * 16);
                    }
                    size -= TmpLen;
                }
            }
            else
            {
                int DataIdx = 0;
                while( size > 0 )
                {
                    if( size < LenBuf)
                    {
                        TmpLen = size;
                    }
                    else
                    {
                        TmpLen = LenBuf;
                    }

                    // The binary length is 14 fixed bytes plus 2 per word. For example, 960 words
                    // give 1934, written in place at DataLenIdx.
                    CopyMemory( ref _ComInfo.Bufs, DataLenIdx, 14 + (TmpLen * 2), 2 );
                    BufIdx = Idx;
                    BufIdx = SetSendBufForDeviceInfoBin(BufIdx, DevTyp, DevNum);
                    CopyMemory( ref _ComInfo.Bufs, BufIdx, TmpLen, 2 );
                    BufIdx += 2;

                    for( i = 0; i < TmpLen; i++ )
                    {
                        // Each data word is appended as two bytes directly after the count.
                        CopyMemory( ref _ComInfo.Bufs, BufIdx, data[DataIdx], 2 );
                        DataIdx++;
                        BufIdx += 2;
                    }

                    if( (res = SendData(BufIdx)) != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }

                    if( (res = ReceiveWithTimeoutChecking(out RecvLen))  != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    res = CheckHeaderData( RecvLen, out EndCode, out ResIdx, out ResLen );
                    if( res != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    if( EndCode != 0 )
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }

                    if( DevType.fWordDev )
                    {
                        DevNum += TmpLen;
                    }
                    else
                    {
                        DevNum += (TmpLen * 16);
                    }
                    size -= TmpLen;
                }
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return 0;
        }

        /// <summary>
        /// Sets one point to 1. A point-addressed device such as M10 goes straight to
        /// WriteBitDevice. A register bit such as D100.3 is changed by reading D100, OR-ing in the
        /// mask 1 &lt;&lt; 3 = 8 and writing the word back. A word address without a suffix, such
        /// as D100, returns RET_INVALID_ARGUMENT. For the point types between TS and LCC,
        /// WriteBitDevice returns RET_DEVICE_CODE_ERROR.
        /// </summary>
        public override int SetBit(string Device)
        {
            int res;
            int DevTyp;
            int DevNum;
            int BitNum;
            DeviceCodeType DevType;

            if( !SeparateDevice(Device, out DevTyp, out DevNum, out BitNum) )
            {
                return RET_INVALID_ARGUMENT;
            }

            DevType = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if( DevType.fBitDev )
            {
                return WriteBitDevice(Device, true);
            }

            if( DevType.fBitOK )
            {
                // Only word types with a suffix reach here, so IndexOf finds the dot. Dev keeps
                // the caller's spelling without the bit part.
                string Dev = Device.Substring(0, Device.IndexOf("."));
                short[] DataRd = new short[1];
                // ReadDeviceBlock checks IsOpened, so a closed connection shows up here as
                // RET_NOT_OPENED.
                if( (res = ReadDeviceBlock(Dev, 1, ref DataRd)) != 0 )
                {
                    return res;
                }

                short DataSetBit;
                // ReadDeviceBlock left the read time in Elapsed. It is saved and added back after
                // WriteDeviceBlock overwrites Elapsed, so the caller sees the time of both
                // requests.
                long ElapsedTimeOld = _ComInfo.Elapsed;
                // BitNum 15 gives 0x8000, which the cast to short makes negative. The OR still
                // sets only that bit.
                DataSetBit = (short)(0x1 << BitNum);
                DataRd[0] = (short)(DataRd[0] | DataSetBit);

                res = WriteDeviceBlock(Dev, 1, ref DataRd);
                _ComInfo.Elapsed += ElapsedTimeOld;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }
            return res;
        }

        /// <summary>
        /// Clears one point, routed the same way as SetBit. On the register path the word is ANDed
        /// with the inverted mask: for bit 3 the mask ~8 is 0xFFF7, which clears only bit 3.
        /// </summary>
        public override int ResetBit( string Device )
        {
            int res;
            int DevTyp;
            int DevNum;
            int BitNum;
            DeviceCodeType DevType;

            if( !SeparateDevice(Device, out DevTyp, out DevNum, out BitNum) )
            {
                return RET_INVALID_ARGUMENT;
            }

            DevType = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if( DevType.fBitDev )
            {
                return WriteBitDevice(Device, false);
            }

            if( DevType.fBitOK )
            {
                string Dev = Device.Substring(0, Device.IndexOf("."));
                short[] DataRd = new short[1];
                if( (res = ReadDeviceBlock(Dev, 1, ref DataRd)) != 0 )
                {
                    return res;
                }

                short DataResetBit;
                long ElapsedTimeOld = _ComInfo.Elapsed;
                DataResetBit = (short)(0x1 << BitNum);
                DataResetBit = (short)~DataResetBit;
                DataRd[0] = (short)(DataRd[0] & DataResetBit);

                res = WriteDeviceBlock(Dev, 1, ref DataRd);
                _ComInfo.Elapsed += ElapsedTimeOld;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }

            return res;
        }

        /// <summary>
        /// Toggles one point. For a point-addressed device it reads the 16-point word containing it
        /// to learn the current state, then writes the opposite value with WriteBitDevice. For a
        /// register bit it XORs the mask into the word and writes the word back. In both cases
        /// Elapsed ends as the sum of the two requests.
        /// </summary>
        public override int InverseBit(string Device)
        {
            int res;
            int DevTyp;
            int DevNum;
            int BitNum;
            DeviceCodeType DevType;

            string DevW;
            int Shift;
            short[] DataRd;
            short DataInvBit;
            long ElapsedTimeOld;
            string Dev;

            if( !SeparateDevice(Device, out DevTyp, out DevNum, out BitNum) )
            {
                return RET_INVALID_ARGUMENT;
            }

            DevType = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if( DevType.fBitDev )
            {
                // BitNum is -1 for point types, so RemakeDevice takes its plain branch. For
                // example, M35 rounds down to M32 (35 & ~0x0F = 32) and becomes "M00032", and
                // Shift = 35 & 0x0F = 3 picks M35's bit in that word. X1A is 26, rounds to 16 and
                // becomes "X0010", with Shift 10.
                DevW = RemakeDevice( DevTyp, DevNum & (~0x0F), BitNum, 0 );
                Shift = DevNum & 0x0F;
                DataRd = new short[1];
                if( (res = ReadDeviceBlock(DevW, 1, ref DataRd)) != 0 )
                {
                    return res;
                }

                ElapsedTimeOld = _ComInfo.Elapsed;
                DataInvBit = (short)(0x1 << Shift);
                if( (DataRd[0] & DataInvBit) == 0 )
                {
                    res = WriteBitDevice(Device, true);
                }
                else
                {
                    res = WriteBitDevice(Device, false);
                }
                _ComInfo.Elapsed += ElapsedTimeOld;
            }
            else if( DevType.fBitOK )
            {
                Dev = Device.Substring(0, Device.IndexOf("."));
                DataRd = new short[1];
                if( (res = ReadDeviceBlock(Dev, 1, ref DataRd)) != 0 )
                {
                    return res;
                }

                ElapsedTimeOld = _ComInfo.Elapsed;
                DataInvBit = (short)(0x1 << BitNum);
                // XOR flips only the chosen bit. For bit 2, 0x0005 ^ 0x0004 = 0x0001.
                DataRd[0] = (short)(DataRd[0] ^ DataInvBit);

                res = WriteDeviceBlock(Dev, 1, ref DataRd);
                _ComInfo.Elapsed += ElapsedTimeOld;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }
            return res;
        }

        /// <summary>
        /// Reads one word from each address in DeviceList, in list order, into data with command
        /// 0x0403, sub-command 0x0002, at most 96 addresses per request. Every entry is parsed and
        /// checked before any traffic, so one bad entry fails the whole call with nothing sent.
        /// Addresses need not be consecutive and are never advanced. Return codes follow
        /// ReadDeviceBlock.
        /// </summary>
        public override int ReadDeviceRandom(string[] DeviceList, int size, ref short[] data)
        {
            if( !IsOpened() )
            {
                return RET_NOT_OPENED;
            }
            // DeviceList.Length must equal size. data.Length is read directly, so data must not be
            // null.
            if( DeviceList.Length != size || size < 1 || data.Length < size )
            {
                return RET_INVALID_ARGUMENT;
            }

            int[] DevTyp = new int[size];
            int[] DevNum = new int[size];
            int[] BitNum = new int[size];
            int LenBuf;
            int TmpLen;
            DeviceCodeType[] DevType = new DeviceCodeType[size];
            int Idx;
            int BufIdx;
            int res;
            int DataLenIdx;
            int RecvLen;
            short EndCode;
            int ResIdx;
            int ResLen;
            // iIdx walks DeviceList and DataIdx walks data. Both continue across chunks, so the
            // second chunk starts at entry 96.
            int iIdx = 0;
            int DataIdx = 0;
            int i;

            for( i = 0; i < size; i++ )
            {
                if( !SeparateDevice(DeviceList[i], out DevTyp[i], out DevNum[i], out BitNum[i]) )
                {
                    return RET_INVALID_ARGUMENT;
                }
                DevType[i] = JudgeDeviceType(DevTyp[i], DevNum[i], BitNum[i]);
                if( !DevType[i].fWordOK || (MIN_DEV > DevTyp[i] || MAX_DEV < DevTyp[i]) )
                {
                    return RET_DEVICE_CODE_ERROR;
                }
            }

            // At most 96 addresses per request, so a list of 200 is sent as 96, 96 and 8.
            LenBuf = 96;

            Stopwatch sw = Stopwatch.StartNew();
            // Length 0 is a placeholder. Each chunk writes its own length at DataLenIdx.
            Idx = MakeHeaderAndCommandData(0x0403, 0x0002, 0, out DataLenIdx);
            if( IsAscii )
            {
                while (size > 0)
                {
                    if (size < LenBuf)
                    {
                        TmpLen = size;
                    }
                    else
                    {
                        TmpLen = LenBuf;
                    }

                    // The ASCII length is 12 fixed characters plus the two 2-character counts,
                    // which makes 16, plus 12 characters per address. For example, 96 addresses
                    // gives 16 + 1152 = 1168.
                    SetSendBufForDataInfoAsc(DataLenIdx, (short)(16 + (TmpLen * 12)));
                    BufIdx = Idx;
                    // The first two-character count is TmpLen, for example 96 written as "60". The
                    // second count is always "00".
                    BufIdx = SetSendBufForDataInfoAsc(BufIdx, (short)TmpLen, true);
                    BufIdx = SetSendBufForDataInfoAsc(BufIdx, 0, true);

                    for (i = 0; i < TmpLen; i++)
                    {
                        // Each address is formatted with its own type's digit style, so a list
                        // mixing X1A and D100 uses hex for one and decimal for the other.
                        BufIdx = SetSendBufForDeviceInfoAsc(BufIdx, DevTyp[iIdx], DevNum[iIdx], DevType[iIdx].fHex);
                        iIdx++;
                    }

                    if ((res = SendData(BufIdx)) != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }

                    if ((res = ReceiveWithTimeoutChecking(out RecvLen)) != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    res = CheckHeaderData(RecvLen, out EndCode, out ResIdx, out ResLen);
                    if (res != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }
                    if (TmpLen > (ResLen / 4))
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }

                    // Words come back in the order the addresses were sent, which keeps data[k]
                    // paired with DeviceList[k].
                    for (i = 0; i < TmpLen; i++)
                    {
                        data[DataIdx] = Convert.ToInt16("0x" + ((char)_ComInfo.Bufr[ResIdx + 0]).ToString() +
                                                               ((char)_ComInfo.Bufr[ResIdx + 1]).ToString() +
                                                               ((char)_ComInfo.Bufr[ResIdx + 2]).ToString() +
                                                               ((char)_ComInfo.Bufr[ResIdx + 3]).ToString(), 16);
                        DataIdx++;
                        ResIdx += 4;
                    }
                    size -= TmpLen;
                }
            }
            else
            {
                while( size > 0 )
                {

                    if (size < LenBuf)
                    {
                        TmpLen = size;
                    }
                    else
                    {
                        TmpLen = LenBuf;
                    }
                    // The binary length is 8 fixed bytes (CPU check, command, sub-command and two
                    // one-byte counts) plus 6 per address (a 4-byte number and a 2-byte code). For
                    // example, 96 addresses give 584.
                    CopyMemory( ref _ComInfo.Bufs, DataLenIdx, 8 + (TmpLen * 6), 2 );
                    BufIdx = Idx;
                    // One-byte counts: TmpLen first, then 0.
                    CopyMemory( ref _ComInfo.Bufs, BufIdx, TmpLen, 1 );
                    BufIdx++;
                    CopyMemory( ref _ComInfo.Bufs, BufIdx, 0, 1 );
                    BufIdx++;

                    for (i = 0; i < TmpLen; i++)
                    {
                        BufIdx = SetSendBufForDeviceInfoBin(BufIdx, DevTyp[iIdx], DevNum[iIdx]);
                        iIdx++;
                    }

                    if ((res = SendData(BufIdx)) != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }

                    if ((res = ReceiveWithTimeoutChecking(out RecvLen)) != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    res = CheckHeaderData(RecvLen, out EndCode, out ResIdx, out ResLen);
                    if (res != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }
                    if (TmpLen > (ResLen / 2))
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }

                    for (i = 0; i < TmpLen; i++)
                    {
                        CopyMemory( ref data[DataIdx], _ComInfo.Bufr, ResIdx );
                        DataIdx++;
                        ResIdx += 2;
                    }
                    size -= TmpLen;
                }
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return 0;
        }

        /// <summary>
        /// Writes data[k] to DeviceList[k] for each k with command 0x1402, sub-command 0x0002, at
        /// most 80 entries per request. All entries are validated before anything is sent. If a
        /// later chunk fails, earlier chunks have already been written. In each entry the address
        /// is followed directly by its value.
        /// </summary>
        public override int WriteDeviceRandom(string[] DeviceList, int size, ref short[] data)
        {
            if( !IsOpened() )
            {
                return RET_NOT_OPENED;
            }

            if( DeviceList.Length != size || size < 1 || data.Length < size )
            {
                return RET_INVALID_ARGUMENT;
            }

            int[] DevTyp = new int[size];
            int[] DevNum = new int[size];
            int[] BitNum = new int[size];
            int LenBuf;
            int TmpLen;
            DeviceCodeType[] DevType = new DeviceCodeType[size];
            int Idx;
            int BufIdx;
            int res;
            int DataLenIdx;
            int RecvLen;
            short EndCode;
            int ResIdx;
            int ResLen;
            int iIdx = 0;
            int DataIdx = 0;
            int i;

            for (i = 0; i < size; i++)
            {
                if (!SeparateDevice(DeviceList[i], out DevTyp[i], out DevNum[i], out BitNum[i]))
                {
                    return RET_INVALID_ARGUMENT;
                }
                DevType[i] = JudgeDeviceType(DevTyp[i], DevNum[i], BitNum[i]);
                if (!DevType[i].fWordOK || (MIN_DEV > DevTyp[i] || MAX_DEV < DevTyp[i]))
                {
                    return RET_DEVICE_CODE_ERROR;
                }
            }

            // At most 80 entries per request, so 200 entries go as 80, 80 and 40.
            LenBuf = 80;

            Stopwatch sw = Stopwatch.StartNew();
            Idx = MakeHeaderAndCommandData(0x1402, 0x0002, 0, out DataLenIdx);
            if( IsAscii )
            {
                while( size > 0 )
                {
                    if (size < LenBuf)
                    {
                        TmpLen = size;
                    }
                    else
                    {
                        TmpLen = LenBuf;
                    }

                    // The ASCII length is 16 fixed characters plus 16 per entry (a 12-character
                    // address and a 4-digit value). For example, 80 entries give 16 + 1280 = 1296.
                    SetSendBufForDataInfoAsc(DataLenIdx, (short)(16 + (TmpLen * 16)));
                    BufIdx = Idx;
                    BufIdx = SetSendBufForDataInfoAsc(BufIdx, (short)TmpLen, true);
                    BufIdx = SetSendBufForDataInfoAsc(BufIdx, 0, true);

                    for (i = 0; i < TmpLen; i++)
                    {
                        BufIdx = SetSendBufForDeviceInfoAsc(BufIdx, DevTyp[iIdx], DevNum[iIdx], DevType[iIdx].fHex);
                        // The value follows its own address as four hex digits.
                        BufIdx = SetSendBufForDataInfoAsc(BufIdx, data[DataIdx]);
                        iIdx++;
                        DataIdx++;
                    }

                    if ((res = SendData(BufIdx)) != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }

                    if ((res = ReceiveWithTimeoutChecking(out RecvLen)) != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    res = CheckHeaderData(RecvLen, out EndCode, out ResIdx, out ResLen);
                    if (res != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }

                    size -= TmpLen;
                }
            }
            else
            {
                while( size > 0 )
                {
                    if (size < LenBuf)
                    {
                        TmpLen = size;
                    }
                    else
                    {
                        TmpLen = LenBuf;
                    }
                    // The binary length is 8 fixed bytes plus 8 per entry (a 6-byte address and a
                    // 2-byte value). For example, 80 entries give 648.
                    CopyMemory( ref _ComInfo.Bufs, DataLenIdx, 8 + (TmpLen * 8), 2 );
                    BufIdx = Idx;
                    CopyMemory( ref _ComInfo.Bufs, BufIdx, TmpLen, 1 );
                    BufIdx++;
                    CopyMemory( ref _ComInfo.Bufs, BufIdx, 0, 1 );
                    BufIdx++;

                    for (i = 0; i < TmpLen; i++)
                    {
                        BufIdx = SetSendBufForDeviceInfoBin(BufIdx, DevTyp[iIdx], DevNum[iIdx]);
                        // The value takes two bytes directly after its 6-byte address.
                        CopyMemory( ref _ComInfo.Bufs, BufIdx, data[DataIdx], 2 );
                        BufIdx += 2;
                        iIdx++;
                        DataIdx++;
                    }

                    if ((res = SendData(BufIdx)) != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }

                    if ((res = ReceiveWithTimeoutChecking(out RecvLen)) != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    res = CheckHeaderData(RecvLen, out EndCode, out ResIdx, out ResLen);
                    if (res != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return res;
                    }
                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }

                    size -= TmpLen;
                }
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return 0;
        }

        /// <summary>
        /// Lists the 39 device types the parser accepts, in DEV_ index order, building a new list
        /// on each call. In these entries, fBit marks point-addressed types, fWord word types,
        /// fWordBit the seven types that accept a bit suffix, fDWord four types and fTC the
        /// eighteen entries from TS to LCN.
        /// </summary>
        public override PLCComm.DeviceInformation[] GetAvailableDeviceInfo()
        {
            List<PLCComm.DeviceInformation> available = new List<PLCComm.DeviceInformation>();

            // SM
            PLCComm.DeviceInformation SM = new PLCComm.DeviceInformation();
            // Each entry's Name equals its ComName, and both equal the prefix that SeparateDevice
            // parses and RemakeDevice prints.
            SM.Name = "SM";
            SM.ComName = "SM";
            SM.Description = "特殊リレー";
            SM.fHex = false;
            SM.fBit = true;
            SM.fWord = false;
            SM.fWordBit = false;
            SM.fDWord = false;
            SM.fTC = false;
            available.Add(SM);

            // SD
            PLCComm.DeviceInformation SD = new PLCComm.DeviceInformation();
            SD.Name = "SD";
            SD.ComName = "SD";
            SD.Description = "特殊レジスタ";
            SD.fHex = false;
            SD.fBit = false;
            SD.fWord = true;
            // fWordBit is true only for SD, D, W, SW, R, ZR and RD, the same types for which
            // SeparateDevice accepts a bit suffix.
            SD.fWordBit = true;
            SD.fDWord = false;
            SD.fTC = false;
            available.Add(SD);

            // X
            PLCComm.DeviceInformation X = new PLCComm.DeviceInformation();
            X.Name = "X";
            X.ComName = "X";
            X.Description = "入力リレー";
            // fHex is true for X, Y, B, W, SB, SW, DX and DY, the same set SeparateDevice parses
            // with NumberStyles.HexNumber and RemakeDevice prints with X4.
            X.fHex = true;
            X.fBit = true;
            X.fWord = false;
            X.fWordBit = false;
            X.fDWord = false;
            X.fTC = false;
            available.Add(X);

            // Y
            PLCComm.DeviceInformation Y = new PLCComm.DeviceInformation();
            Y.Name = "Y";
            Y.ComName = "Y";
            Y.Description = "出力リレー";
            Y.fHex = true;
            Y.fBit = true;
            Y.fWord = false;
            Y.fWordBit = false;
            Y.fDWord = false;
            Y.fTC = false;
            available.Add(Y);

            // M
            PLCComm.DeviceInformation M = new PLCComm.DeviceInformation();
            M.Name = "M";
            M.ComName = "M";
            M.Description = "内部リレー";
            M.fHex = false;
            M.fBit = true;
            M.fWord = false;
            M.fWordBit = false;
            M.fDWord = false;
            M.fTC = false;
            available.Add(M);

            // L
            PLCComm.DeviceInformation L = new PLCComm.DeviceInformation();
            L.Name = "L";
            L.ComName = "L";
            L.Description = "ラッチリレー";
            L.fHex = false;
            L.fBit = true;
            L.fWord = false;
            L.fWordBit = false;
            L.fDWord = false;
            L.fTC = false;
            available.Add(L);

            // F
            PLCComm.DeviceInformation F = new PLCComm.DeviceInformation();
            F.Name = "F";
            F.ComName = "F";
            F.Description = "アナンシェータ";
            F.fHex = false;
            F.fBit = true;
            F.fWord = false;
            F.fWordBit = false;
            F.fDWord = false;
            F.fTC = false;
            available.Add(F);

            // V
            PLCComm.DeviceInformation V = new PLCComm.DeviceInformation();
            V.Name = "V";
            V.ComName = "V";
            V.Description = "エッジリレー";
            V.fHex = false;
            V.fBit = true;
            V.fWord = false;
            V.fWordBit = false;
            V.fDWord = false;
            V.fTC = false;
            available.Add(V);

            // B
            PLCComm.DeviceInformation B = new PLCComm.DeviceInformation();
            B.Name = "B";
            B.ComName = "B";
            B.Description = "リンクリレー";
            B.fHex = true;
            B.fBit = true;
            B.fWord = false;
            B.fWordBit = false;
            B.fDWord = false;
            B.fTC = false;
            available.Add(B);

            // D
            PLCComm.DeviceInformation D = new PLCComm.DeviceInformation();
            D.Name = "D";
            D.ComName = "D";
            D.Description = "データレジスタ";
            D.fHex = false;
            D.fBit = false;
            D.fWord = true;
            D.fWordBit = true;
            D.fDWord = false;
            D.fTC = false;
            available.Add(D);

            // W
            PLCComm.DeviceInformation W = new PLCComm.DeviceInformation();
            W.Name = "W";
            W.ComName = "W";
            W.Description = "リンクレジスタ";
            W.fHex = true;
            W.fBit = false;
            W.fWord = true;
            W.fWordBit = true;
            W.fDWord = false;
            W.fTC = false;
            available.Add(W);

            // TS
            PLCComm.DeviceInformation TS = new PLCComm.DeviceInformation();
            TS.Name = "TS";
            TS.ComName = "TS";
            TS.Description = "タイマ 接点";
            TS.fHex = false;
            TS.fBit = true;
            TS.fWord = false;
            TS.fWordBit = false;
            TS.fDWord = false;
            // fTC runs from TS through LCN. The point-addressed ones among them (TS, TC, LTS, LTC,
            // STS, STC, LSTS, LSTC, CS, CC, LCS, LCC) are refused by WriteBitDevice.
            TS.fTC = true;
            available.Add(TS);

            // TC
            PLCComm.DeviceInformation TC = new PLCComm.DeviceInformation();
            TC.Name = "TC";
            TC.ComName = "TC";
            TC.Description = "タイマ コイル";
            TC.fHex = false;
            TC.fBit = true;
            TC.fWord = false;
            TC.fWordBit = false;
            TC.fDWord = false;
            TC.fTC = true;
            available.Add(TC);

            // TN
            PLCComm.DeviceInformation TN = new PLCComm.DeviceInformation();
            TN.Name = "TN";
            TN.ComName = "TN";
            TN.Description = "タイマ 現在値";
            TN.fHex = false;
            TN.fBit = false;
            TN.fWord = true;
            TN.fWordBit = false;
            TN.fDWord = false;
            TN.fTC = true;
            // TN, STN and CN have fWordBit false, so SeparateDevice rejects a bit suffix on them.
            available.Add(TN);

            // LTS
            PLCComm.DeviceInformation LTS = new PLCComm.DeviceInformation();
            LTS.Name = "LTS";
            LTS.ComName = "LTS";
            LTS.Description = "ロングタイマ 接点";
            LTS.fHex = false;
            LTS.fBit = true;
            LTS.fWord = false;
            LTS.fWordBit = false;
            LTS.fDWord = false;
            LTS.fTC = true;
            available.Add(LTS);

            // LTC
            PLCComm.DeviceInformation LTC = new PLCComm.DeviceInformation();
            LTC.Name = "LTC";
            LTC.ComName = "LTC";
            LTC.Description = "ロングタイマ コイル";
            LTC.fHex = false;
            LTC.fBit = true;
            LTC.fWord = false;
            LTC.fWordBit = false;
            LTC.fDWord = false;
            LTC.fTC = true;
            available.Add(LTC);

            // LTN
            PLCComm.DeviceInformation LTN = new PLCComm.DeviceInformation();
            LTN.Name = "LTN";
            LTN.ComName = "LTN";
            LTN.Description = "ロングタイマ 現在値";
            LTN.fHex = false;
            LTN.fBit = false;
            LTN.fWord = true;
            LTN.fWordBit = false;
            // fDWord is set for LTN, LSTN, LCN and LZ. The transfer methods in this class still
            // move them one 16-bit word per address.
            LTN.fDWord = true;
            LTN.fTC = true;
            available.Add(LTN);

            // STS
            PLCComm.DeviceInformation STS = new PLCComm.DeviceInformation();
            STS.Name = "STS";
            STS.ComName = "STS";
            STS.Description = "積算タイマ 接点";
            STS.fHex = false;
            STS.fBit = true;
            STS.fWord = false;
            STS.fWordBit = false;
            STS.fDWord = false;
            STS.fTC = true;
            available.Add(STS);

            // STC
            PLCComm.DeviceInformation STC = new PLCComm.DeviceInformation();
            STC.Name = "STC";
            STC.ComName = "STC";
            STC.Description = "積算タイマ コイル";
            STC.fHex = false;
            STC.fBit = true;
            STC.fWord = false;
            STC.fWordBit = false;
            STC.fDWord = false;
            STC.fTC = true;
            available.Add(STC);

            // STN
            PLCComm.DeviceInformation STN = new PLCComm.DeviceInformation();
            STN.Name = "STN";
            STN.ComName = "STN";
            STN.Description = "積算タイマ 現在値";
            STN.fHex = false;
            STN.fBit = false;
            STN.fWord = true;
            STN.fWordBit = false;
            STN.fDWord = false;
            STN.fTC = true;
            available.Add(STN);

            // LSTS
            PLCComm.DeviceInformation LSTS = new PLCComm.DeviceInformation();
            LSTS.Name = "LSTS";
            LSTS.ComName = "LSTS";
            LSTS.Description = "ロング積算タイマ 接点";
            LSTS.fHex = false;
            LSTS.fBit = true;
            LSTS.fWord = false;
            LSTS.fWordBit = false;
            LSTS.fDWord = false;
            LSTS.fTC = true;
            available.Add(LSTS);

            // LSTC
            PLCComm.DeviceInformation LSTC = new PLCComm.DeviceInformation();
            LSTC.Name = "LSTC";
            LSTC.ComName = "LSTC";
            LSTC.Description = "ロング積算タイマ コイル";
            LSTC.fHex = false;
            LSTC.fBit = true;
            LSTC.fWord = false;
            LSTC.fWordBit = false;
            LSTC.fDWord = false;
            LSTC.fTC = true;
            available.Add(LSTC);

            // LSTN
            PLCComm.DeviceInformation LSTN = new PLCComm.DeviceInformation();
            LSTN.Name = "LSTN";
            LSTN.ComName = "LSTN";
            LSTN.Description = "ロング積算タイマ 現在値";
            LSTN.fHex = false;
            LSTN.fBit = false;
            LSTN.fWord = true;
            LSTN.fWordBit = false;
            LSTN.fDWord = true;
            LSTN.fTC = true;
            available.Add(LSTN);

            // CS
            PLCComm.DeviceInformation CS = new PLCComm.DeviceInformation();
            CS.Name = "CS";
            CS.ComName = "CS";
            CS.Description = "カウンタ 接点";
            CS.fHex = false;
            CS.fBit = true;
            CS.fWord = false;
            CS.fWordBit = false;
            CS.fDWord = false;
            CS.fTC = true;
            available.Add(CS);

            // CC
            PLCComm.DeviceInformation CC = new PLCComm.DeviceInformation();
            CC.Name = "CC";
            CC.ComName = "CC";
            CC.Description = "カウンタ コイル";
            CC.fHex = false;
            CC.fBit = true;
            CC.fWord = false;
            CC.fWordBit = false;
            CC.fDWord = false;
            CC.fTC = true;
            available.Add(CC);

            // CN
            PLCComm.DeviceInformation CN = new PLCComm.DeviceInformation();
            CN.Name = "CN";
            CN.ComName = "CN";
            CN.Description = "カウンタ 現在値";
            CN.fHex = false;
            CN.fBit = false;
            CN.fWord = true;
            CN.fWordBit = false;
            CN.fDWord = false;
            CN.fTC = true;
            available.Add(CN);

            // LCS
            PLCComm.DeviceInformation LCS = new PLCComm.DeviceInformation();
            LCS.Name = "LCS";
            LCS.ComName = "LCS";
            LCS.Description = "ロングカウンタ 接点";
            LCS.fHex = false;
            LCS.fBit = true;
            LCS.fWord = false;
            LCS.fWordBit = false;
            LCS.fDWord = false;
            LCS.fTC = true;
            available.Add(LCS);

            // LCC
            PLCComm.DeviceInformation LCC = new PLCComm.DeviceInformation();
            LCC.Name = "LCC";
            LCC.ComName = "LCC";
            LCC.Description = "ロングカウンタ コイル";
            LCC.fHex = false;
            LCC.fBit = true;
            LCC.fWord = false;
            LCC.fWordBit = false;
            LCC.fDWord = false;
            LCC.fTC = true;
            available.Add(LCC);

            // LCN
            PLCComm.DeviceInformation LCN = new PLCComm.DeviceInformation();
            LCN.Name = "LCN";
            LCN.ComName = "LCN";
            LCN.Description = "ロングカウンタ 現在値";
            LCN.fHex = false;
            LCN.fBit = false;
            LCN.fWord = true;
            LCN.fWordBit = false;
            LCN.fDWord = true;
            LCN.fTC = true;
            available.Add(LCN);

            // SB
            PLCComm.DeviceInformation SB = new PLCComm.DeviceInformation();
            SB.Name = "SB";
            SB.ComName = "SB";
            SB.Description = "リンク特殊リレー";
            SB.fHex = true;
            SB.fBit = true;
            SB.fWord = false;
            SB.fWordBit = false;
            SB.fDWord = false;
            SB.fTC = false;
            available.Add(SB);

            // SW
            PLCComm.DeviceInformation SW = new PLCComm.DeviceInformation();
            SW.Name = "SW";
            SW.ComName = "SW";
            SW.Description = "リンク特殊レジスタ";
            SW.fHex = true;
            SW.fBit = false;
            SW.fWord = true;
            SW.fWordBit = true;
            SW.fDWord = false;
            SW.fTC = false;
            available.Add(SW);

            // S
            PLCComm.DeviceInformation S = new PLCComm.DeviceInformation();
            S.Name = "S";
            S.ComName = "S";
            S.Description = "ステップリレー";
            S.fHex = false;
            S.fBit = true;
            S.fWord = false;
            S.fWordBit = false;
            S.fDWord = false;
            S.fTC = false;
            available.Add(S);

            // DX
            PLCComm.DeviceInformation DX = new PLCComm.DeviceInformation();
            DX.Name = "DX";
            DX.ComName = "DX";
            DX.Description = "ダイレクト入力リレー";
            DX.fHex = true;
            DX.fBit = true;
            DX.fWord = false;
            DX.fWordBit = false;
            DX.fDWord = false;
            DX.fTC = false;
            available.Add(DX);

            // DY
            PLCComm.DeviceInformation DY = new PLCComm.DeviceInformation();
            DY.Name = "DY";
            DY.ComName = "DY";
            DY.Description = "ダイレクト出力リレー";
            DY.fHex = true;
            DY.fBit = true;
            DY.fWord = false;
            DY.fWordBit = false;
            DY.fDWord = false;
            DY.fTC = false;
            available.Add(DY);

            // Z
            PLCComm.DeviceInformation Z = new PLCComm.DeviceInformation();
            Z.Name = "Z";
            Z.ComName = "Z";
            Z.Description = "インデックスレジスタ";
            Z.fHex = false;
            Z.fBit = false;
            Z.fWord = true;
            Z.fWordBit = false;
            Z.fDWord = false;
            Z.fTC = false;
            available.Add(Z);

            // LZ
            PLCComm.DeviceInformation LZ = new PLCComm.DeviceInformation();
            LZ.Name = "LZ";
            LZ.ComName = "LZ";
            LZ.Description = "ロングインデックスレジスタ";
            LZ.fHex = false;
            LZ.fBit = false;
            LZ.fWord = true;
            LZ.fWordBit = false;
            LZ.fDWord = true;
            LZ.fTC = false;
            available.Add(LZ);

            // R
            PLCComm.DeviceInformation R = new PLCComm.DeviceInformation();
            R.Name = "R";
            R.ComName = "R";
            R.Description = "ファイルレジスタ(バンク)";
            R.fHex = false;
            R.fBit = false;
            R.fWord = true;
            R.fWordBit = true;
            R.fDWord = false;
            R.fTC = false;
            available.Add(R);

            // ZR
            PLCComm.DeviceInformation ZR = new PLCComm.DeviceInformation();
            ZR.Name = "ZR";
            ZR.ComName = "ZR";
            ZR.Description = "ファイルレジスタ(連番)";
            ZR.fHex = false;
            ZR.fBit = false;
            ZR.fWord = true;
            ZR.fWordBit = true;
            ZR.fDWord = false;
            ZR.fTC = false;
            available.Add(ZR);

            // RD
            PLCComm.DeviceInformation RD = new PLCComm.DeviceInformation();
            RD.Name = "RD";
            RD.ComName = "RD";
            RD.Description = "リフレッシュデータレジスタ";
            RD.fHex = false;
            RD.fBit = false;
            RD.fWord = true;
            RD.fWordBit = true;
            RD.fDWord = false;
            RD.fTC = false;
            available.Add(RD);

            return available.ToArray();
        }

        /// <summary>
        /// Parses a device string into its type index, number and bit. The part before an optional
        /// dot is uppercased and matched by its leading letters. The number follows in hexadecimal
        /// for X, Y, B, W, SB, SW, DX and DY, and in decimal otherwise. BitNum is -1 unless the
        /// type accepts a hex suffix 0..F after the dot. Any exception while parsing, such as an
        /// empty or non-numeric number, makes it return false, and the outputs may already be
        /// partly set by then.
        /// </summary>
        internal override bool SeparateDevice(string Device, out int DevTyp, out int DevNum, out int BitNum )
        {
            DevTyp = 0;
            DevNum = 0;
            BitNum = 0;

            string[] list;
            bool fBitDevice;

            try
            {
                // A single part is a plain address. Two parts mean a bit suffix, checked against
                // the type further down. More dots, as in "D100.1.2", are rejected.
                list = Device.Split(".".ToCharArray());
                switch( list.Length )
                {
                    case 1:
                        fBitDevice = false;
                        break;
                    case 2:
                        fBitDevice = true;
                        break;
                    default:
                        return false;
                }

                // Only the device part is uppercased. The suffix needs no uppercasing because
                // HexNumber parsing accepts a-f.
                list[0] = list[0].ToUpper();
                // An empty string, or one that starts with the dot, makes Substring(0, 1) throw,
                // and the catch returns false.
                switch( list[0].Substring(0, 1) )
                {
                    case "X":
                        DevTyp = DEV_X;
                        DevNum = int.Parse(list[0].Substring(1, list[0].Length - 1), NumberStyles.HexNumber);
                        break;
                    case "Y":
                        DevTyp = DEV_Y;
                        DevNum = int.Parse(list[0].Substring(1, list[0].Length - 1), NumberStyles.HexNumber);
                        break;
                    case "M":
                        DevTyp = DEV_M;
                        DevNum = Convert.ToInt32(list[0].Substring(1, list[0].Length - 1));
                        break;
                    case "F":
                        DevTyp = DEV_F;
                        DevNum = Convert.ToInt32(list[0].Substring(1, list[0].Length - 1));
                        break;
                    case "V":
                        DevTyp = DEV_V;
                        DevNum = Convert.ToInt32(list[0].Substring(1, list[0].Length - 1));
                        break;
                    case "B":
                        DevTyp = DEV_B;
                        DevNum = int.Parse(list[0].Substring(1, list[0].Length - 1), NumberStyles.HexNumber);
                        break;
                    case "W":
                        DevTyp = DEV_W;
                        DevNum = int.Parse(list[0].Substring(1, list[0].Length - 1), NumberStyles.HexNumber);
                        break;
                    case "R":
                        // A prefix with nothing after it, such as "R" alone, throws in Substring
                        // or Convert, and the catch returns false.
                        if (list[0].Substring(1, 1) == "D")
                        {
                            DevTyp = DEV_RD;
                            DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                        }
                        else
                        {
                            DevTyp = DEV_R;
                            DevNum = Convert.ToInt32(list[0].Substring(1, list[0].Length - 1));
                        }
                        break;
                    // DX and DY take hex numbers. Any other second character falls back to D with
                    // a decimal number, so "D100" gives D 100 while "DZ1" fails in
                    // Convert.ToInt32.
                    case "D":
                        switch (list[0].Substring(1, 1))
                        {
                            case "X":
                                DevTyp = DEV_DX;
                                DevNum = int.Parse(list[0].Substring(2, list[0].Length - 2), NumberStyles.HexNumber);
                                break;
                            case "Y":
                                DevTyp = DEV_DY;
                                DevNum = int.Parse(list[0].Substring(2, list[0].Length - 2), NumberStyles.HexNumber);
                                break;
                            default:
                                DevTyp = DEV_D;
                                DevNum = Convert.ToInt32(list[0].Substring(1, list[0].Length - 1));
                                break;
                        }
                        break;
                    // A bare T followed by digits, such as "T5", is read as TS 5. The C, LT, LC
                    // and LST families use the same fallback to their S form.
                    case "T":
                        switch (list[0].Substring(1, 1))
                        {
                            case "S":
                                DevTyp = DEV_TS;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            case "C":
                                DevTyp = DEV_TC;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            case "N":
                                DevTyp = DEV_TN;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            default:
                                DevTyp = DEV_TS;
                                DevNum = Convert.ToInt32(list[0].Substring(1, list[0].Length - 1));
                                break;
                        }
                        break;
                    // L branches into LT.., LST.., LC.. and LZ, and anything else is L with a
                    // decimal number. LS must be followed by T, otherwise the string is rejected.
                    case "L":
                        switch (list[0].Substring(1, 1))
                        {
                            case "T":
                                switch (list[0].Substring(2, 1))
                                {
                                    case "S":
                                        DevTyp = DEV_LTS;
                                        DevNum = Convert.ToInt32(list[0].Substring(3, list[0].Length - 3));
                                        break;
                                    case "C":
                                        DevTyp = DEV_LTC;
                                        DevNum = Convert.ToInt32(list[0].Substring(3, list[0].Length - 3));
                                        break;
                                    case "N":
                                        DevTyp = DEV_LTN;
                                        DevNum = Convert.ToInt32(list[0].Substring(3, list[0].Length - 3));
                                        break;
                                    default:
                                        DevTyp = DEV_LTS;
                                        DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                        break;
                                }
                                break;
                            case "S":
                                if (list[0].Substring(2, 1) == "T")
                                {
                                    switch (list[0].Substring(3, 1))
                                    {
                                        case "S":
                                            DevTyp = DEV_LSTS;
                                            DevNum = Convert.ToInt32(list[0].Substring(4, list[0].Length - 4));
                                            break;
                                        case "C":
                                            DevTyp = DEV_LSTC;
                                            DevNum = Convert.ToInt32(list[0].Substring(4, list[0].Length - 4));
                                            break;
                                        case "N":
                                            DevTyp = DEV_LSTN;
                                            DevNum = Convert.ToInt32(list[0].Substring(4, list[0].Length - 4));
                                            break;
                                        default:
                                            DevTyp = DEV_LSTS;
                                            DevNum = Convert.ToInt32(list[0].Substring(3, list[0].Length - 3));
                                            break;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                                break;
                            case "C":
                                switch (list[0].Substring(2, 1))
                                {
                                    case "S":
                                        DevTyp = DEV_LCS;
                                        DevNum = Convert.ToInt32(list[0].Substring(3, list[0].Length - 3));
                                        break;
                                    case "C":
                                        DevTyp = DEV_LCC;
                                        DevNum = Convert.ToInt32(list[0].Substring(3, list[0].Length - 3));
                                        break;
                                    case "N":
                                        DevTyp = DEV_LCN;
                                        DevNum = Convert.ToInt32(list[0].Substring(3, list[0].Length - 3));
                                        break;
                                    default:
                                        DevTyp = DEV_LCS;
                                        DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                        break;
                                }
                                break;
                            case "Z":
                                DevTyp = DEV_LZ;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            default:
                                DevTyp = DEV_L;
                                DevNum = Convert.ToInt32(list[0].Substring(1, list[0].Length - 1));
                                break;
                        }
                        break;
                    // SS, SC and SN parse the same as STS, STC and STN. SB and SW take hex
                    // numbers. Any other second character gives S with a decimal number, as in
                    // "S12".
                    case "S":
                        switch (list[0].Substring(1, 1))
                        {
                            case "M":
                                DevTyp = DEV_SM;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            case "D":
                                DevTyp = DEV_SD;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            case "S":
                                DevTyp = DEV_STS;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            case "C":
                                DevTyp = DEV_STC;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            case "N":
                                DevTyp = DEV_STN;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            case "B":
                                DevTyp = DEV_SB;
                                DevNum = int.Parse(list[0].Substring(2, list[0].Length - 2), NumberStyles.HexNumber);
                                break;
                            case "W":
                                DevTyp = DEV_SW;
                                DevNum = int.Parse(list[0].Substring(2, list[0].Length - 2), NumberStyles.HexNumber);
                                break;
                            case "T":
                                switch (list[0].Substring(2, 1))
                                {
                                    case "S":
                                        DevTyp = DEV_STS;
                                        DevNum = Convert.ToInt32(list[0].Substring(3, list[0].Length - 3));
                                        break;
                                    case "C":
                                        DevTyp = DEV_STC;
                                        DevNum = Convert.ToInt32(list[0].Substring(3, list[0].Length - 3));
                                        break;
                                    case "N":
                                        DevTyp = DEV_STN;
                                        DevNum = Convert.ToInt32(list[0].Substring(3, list[0].Length - 3));
                                        break;
                                    default:
                                        DevTyp = DEV_STS;
                                        DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                        break;
                                }
                                break;
                            default:
                                DevTyp = DEV_S;
                                DevNum = Convert.ToInt32(list[0].Substring(1, list[0].Length - 1));
                                break;
                        }
                        break;
                    case "C":
                        switch (list[0].Substring(1, 1))
                        {
                            case "S":
                                DevTyp = DEV_CS;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            case "C":
                                DevTyp = DEV_CC;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            case "N":
                                DevTyp = DEV_CN;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            default:
                                DevTyp = DEV_CS;
                                DevNum = Convert.ToInt32(list[0].Substring(1, list[0].Length - 1));
                                break;
                        }
                        break;
                    // "ZR5" gives ZR 5. "ZZ3" and "Z3" both give Z 3.
                    case "Z":
                        switch (list[0].Substring(1, 1))
                        {
                            case "R":
                                DevTyp = DEV_ZR;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            case "Z":
                                DevTyp = DEV_Z;
                                DevNum = Convert.ToInt32(list[0].Substring(2, list[0].Length - 2));
                                break;
                            default:
                                DevTyp = DEV_Z;
                                DevNum = Convert.ToInt32(list[0].Substring(1, list[0].Length - 1));
                                break;
                        }
                        break;
                    default:
                        return false;
                }

                // Convert.ToInt32 accepts a leading minus, and eight-digit hex such as "FFFFFFFF"
                // parses to -1, so negative numbers are filtered out here.
                if (DevNum < 0)
                {
                    return false;
                }

                if (MIN_DEV <= DevTyp && DevTyp <= MAX_DEV)
                {
                    switch( DevTyp )
                    {
                        case DEV_SD:
                        case DEV_D:
                        case DEV_W:
                        case DEV_SW:
                        case DEV_R:
                        case DEV_ZR:
                        case DEV_RD:
                            if( fBitDevice )
                            {
                                // The bit suffix is hex and must be 0..15. For example, "D100.F"
                                // gives bit 15.
                                BitNum = int.Parse(list[1], NumberStyles.HexNumber);
                                if( 0 > BitNum || BitNum > 15 )
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                BitNum = -1;
                            }
                            break;
                        default:
                            // A dot on any other type, such as "M10.1" or "TN5.0", is rejected.
                            if (fBitDevice)
                            {
                                return false;
                            }
                            else
                            {
                                BitNum = -1;
                            }
                            break;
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

        /// <summary>
        /// True for the 24 point-addressed types and for a register address with a bit suffix such
        /// as D100.3. False for plain word addresses and for strings that do not parse.
        /// </summary>
        public override bool IsBitDevice(string Device)
        {
            int DevTyp;
            int DevNum;
            int BitNum;

            if( SeparateDevice(Device, out DevTyp, out DevNum, out BitNum) )
            {
                switch( DevTyp )
                {
                    case DEV_SM:
                    case DEV_X:
                    case DEV_Y:
                    case DEV_M:
                    case DEV_L:
                    case DEV_F:
                    case DEV_V:
                    case DEV_B:
                    case DEV_TS:
                    case DEV_TC:
                    case DEV_LTS:
                    case DEV_LTC:
                    case DEV_STS:
                    case DEV_STC:
                    case DEV_LSTS:
                    case DEV_LSTC:
                    case DEV_CS:
                    case DEV_CC:
                    case DEV_LCS:
                    case DEV_LCC:
                    case DEV_SB:
                    case DEV_S:
                    case DEV_DX:
                    case DEV_DY:
                        return true;
                    default:
                        if( BitNum != -1 )
                        {
                            return true;
                        }
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// True only for the 15 word types written without a bit suffix. These are the types that
        /// reach the default branch of JudgeDeviceType.
        /// </summary>
        public override bool IsWordDevice(string Device)
        {
            int DevTyp;
            int DevNum;
            int BitNum;

            if( SeparateDevice(Device, out DevTyp, out DevNum, out BitNum) )
            {
                switch( DevTyp )
                {
                    case DEV_SD:
                    case DEV_D:
                    case DEV_W:
                    case DEV_TN:
                    case DEV_LTN:
                    case DEV_STN:
                    case DEV_LSTN:
                    case DEV_CN:
                    case DEV_LCN:
                    case DEV_SW:
                    case DEV_Z:
                    case DEV_LZ:
                    case DEV_R:
                    case DEV_ZR:
                    case DEV_RD:
                        if( BitNum == -1 )
                        {
                            return true;
                        }
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Tells whether Device can start a word transfer: a word type without a suffix, or a
        /// point-addressed type on a 16-point boundary. For example, M32 and X10 (hex 10 = 16) give
        /// true, while M35 and D100.3 give false.
        /// </summary>
        public override bool IsWordAvailable(string Device)
        {
            int DevTyp;
            int DevNum;
            int BitNum;

            if( SeparateDevice(Device, out DevTyp, out DevNum, out BitNum) )
            {
                switch (DevTyp)
                {
                    case DEV_SD:
                    case DEV_D:
                    case DEV_W:
                    case DEV_TN:
                    case DEV_LTN:
                    case DEV_STN:
                    case DEV_LSTN:
                    case DEV_CN:
                    case DEV_LCN:
                    case DEV_SW:
                    case DEV_Z:
                    case DEV_LZ:
                    case DEV_R:
                    case DEV_ZR:
                    case DEV_RD:
                        if( BitNum == -1 )
                        {
                            return true;
                        }
                        break;
                    default:
                        if( (DevNum & 0x0F) == 0 )
                        {
                            return true;
                        }
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Rewrites Device in RemakeDevice's padded form, optionally moved by Offset, and returns
        /// "" if it does not parse. For example, "m5" gives "M00005" and "x1a" gives "X001A".
        /// </summary>
        public override string RemakeDevice(string Device, int Offset = 0)
        {
            int DevTyp;
            int DevNum;
            int BitNum;

            if( !SeparateDevice(Device, out DevTyp, out DevNum, out BitNum) )
            {
                return "";
            }
            return RemakeDevice(DevTyp, DevNum, BitNum, Offset);
        }

        /// <summary>
        /// Moves by Offset words. For bit devices and register bits the offset is scaled to 16 points
        /// per word. For example, M0 with Offset 2 gives M00032, and D100.3 gives D00102.3.
        /// </summary>
        public override string RemakeDeviceWord(string Device, int Offset)
        {
            int DevTyp;
            int DevNum;
            int BitNum;
            DeviceCodeType DevType;

            if( !SeparateDevice(Device, out DevTyp, out DevNum, out BitNum) )
            {
                return "";
            }
            DevType = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if( DevType.fBitDev || BitNum >= 0 )
            {
                Offset *= DEV_LTN;
            }
            return RemakeDevice(DevTyp, DevNum, BitNum, Offset);
        }

        /// <summary>
        /// Turns Device into an address usable as a word start. Point-addressed types are rounded
        /// down to a multiple of 16 (M35 becomes M00032), and word types lose any bit suffix
        /// (D100.3 becomes D00100).
        /// </summary>
        public override string AdjustWordDevice(string Device)
        {
            int DevTyp;
            int DevNum;
            int BitNum;
            DeviceCodeType DevType;

            if( !SeparateDevice(Device, out DevTyp, out DevNum, out BitNum) )
            {
                return "";
            }
            DevType = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if( DevType.fBitDev )
            {
                DevNum &= ~0x0F;
            }
            else
            {
                BitNum = -1;
            }
            return RemakeDevice(DevTyp, DevNum, BitNum, 0);
        }

        /// <summary>
        /// Default addresses in padded form: "M00000" here and "D00000" below.
        /// </summary>
        public override string GetDefaultBitDevice()
        {
            return RemakeDevice("M0", 0);
        }

        public override string GetDefaultWordDevice()
        {
            return RemakeDevice("D0", 0);
        }

        /// <summary>
        /// Mask of the addressed bit within its 16-bit word. D100.3 gives 8, M35 gives 1 &lt;&lt;
        /// (35 &amp; 15) = 8, and X1A gives 1 &lt;&lt; 10 = 1024. A plain word address or an
        /// unparsable string gives 1.
        /// </summary>
        public override int GetBitMaskData(string Device)
        {
            DeviceCodeType DevType;
            int DevTyp;
            int DevNum;
            int BitNum;

            if( !SeparateDevice(Device, out DevTyp, out DevNum, out BitNum) )
            {
                return 0x1;
            }
            DevType = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if( BitNum >= 0 )
            {
                return (0x1 << BitNum);
            }
            if( DevType.fBitDev )
            {
                return (0x1 << (DevNum & 0x0F));
            }
            return 0x1;
        }

        /// <summary>
        /// Classifies a parsed type into DeviceCodeType flags. bit is the parsed BitNum and decides
        /// fBitOK for word types. A type index not listed in the first switch takes the word
        /// branch.
        /// </summary>
        private static DeviceCodeType JudgeDeviceType(int typ, int num, int bit)
        {
            DeviceCodeType DevType = new DeviceCodeType();
            switch( typ )
            {
                case DEV_SM:
                case DEV_X:
                case DEV_Y:
                case DEV_M:
                case DEV_L:
                case DEV_F:
                case DEV_V:
                case DEV_B:
                case DEV_TS:
                case DEV_TC:
                case DEV_LTS:
                case DEV_LTC:
                case DEV_STS:
                case DEV_STC:
                case DEV_LSTS:
                case DEV_LSTC:
                case DEV_CS:
                case DEV_CC:
                case DEV_LCS:
                case DEV_LCC:
                case DEV_SB:
                case DEV_S:
                case DEV_DX:
                case DEV_DY:
                    // Point types can also be read as 16-point words, so fWordOK is set along with
                    // the bit flags.
                    DevType.fBitDev = true;
                    DevType.fBitOK = true;
                    DevType.fWordOK = true;
                    break;
                default:
                    DevType.fWordDev = true;
                    // A word type allows single-bit changes only when the address carried a
                    // suffix.
                    if( bit != -1 )
                    {
                        DevType.fBitOK = true;
                    }
                    DevType.fWordOK = true;
                    break;
            }
            // fHex covers the eight hex-numbered types plus ZR. Its only effect is the digit
            // format in SetSendBufForDeviceInfoAsc.
            switch( typ )
            {
                case DEV_X:
                case DEV_Y:
                case DEV_B:
                case DEV_W:
                case DEV_SB:
                case DEV_SW:
                case DEV_DX:
                case DEV_DY:
                    DevType.fHex = true;
                    break;
                case DEV_ZR:
                    DevType.fHex = true;
                    break;
            }
            return DevType;
        }
        /// <summary>
        /// Clears the send buffer, writes the request header and command, and returns the index
        /// where request data starts. DataLenIdx reports where the request length sits so callers
        /// can patch it per chunk. In ASCII the header is 30 characters of hex text, so command
        /// 0x0401 appears as "0401". In binary it starts with 0x50 0x00, takes its routing fields
        /// from _RoutePrm, and is 15 bytes long with DataLenIdx 7.
        /// </summary>
        private int MakeHeaderAndCommandData(short Cmd, short SubCmd, short ReqLen, out int DataLenIdx)
        {
            // Clearing means an earlier, longer frame leaves no bytes behind. Chunking callers
            // call this once and then overwrite only the fields that change.
            System.Array.Clear( _ComInfo.Bufs, 0, _ComInfo.Bufs.Length );

            string strDev;
            int Idx;
            if( IsAscii )
            {
                // ReqLen is the length of everything after the length field, from the CPU check
                // time to the end of the request.
                strDev = "5000" +
                        NetworkNumber.ToString("X2") +
                        PCNumber.ToString("X2") +
                        ReqUnitIONumber.ToString("X4") +
                        ReqUnitStnNumber.ToString("X2") +
                        ReqLen.ToString("X4") +
                        CPUCheckTime.ToString("X4") +
                        Cmd.ToString("X4") +
                        SubCmd.ToString("X4");
                // The request-length field begins after 4+2+2+4+2 = 14 header characters.
                DataLenIdx = 14;
                Idx = strDev.Length;
                for (int i = 0; i < strDev.Length; i++)
                {
                    // Each character is stored as one byte holding its character code.
                    _ComInfo.Bufs[i] = (byte)strDev[i];
                }
            }
            else
            {
                Idx = 0;
                // Each binary field is written with the byte width given to CopyMemory.
                _ComInfo.Bufs[0] = 0x50;
                _ComInfo.Bufs[1] = 0x00;
                Idx += 2;
                CopyMemory( ref _ComInfo.Bufs, Idx, _RoutePrm.Network, 1 );
                Idx++;
                CopyMemory( ref _ComInfo.Bufs, Idx, _RoutePrm.PC, 1 );
                Idx++;
                CopyMemory( ref _ComInfo.Bufs, Idx, _RoutePrm.RequestIO, 2 );
                Idx += 2;
                CopyMemory( ref _ComInfo.Bufs, Idx, _RoutePrm.RequestSTN, 1 );
                Idx++;
                DataLenIdx = Idx;
                CopyMemory( ref _ComInfo.Bufs, Idx, ReqLen, 2 );
                Idx += 2;
                CopyMemory( ref _ComInfo.Bufs, Idx, _RoutePrm.CPUCheck, 2 );
                Idx += 2;
                CopyMemory( ref _ComInfo.Bufs, Idx, Cmd, 2 );
                Idx += 2;
                CopyMemory( ref _ComInfo.Bufs, Idx, SubCmd, 2 );
                Idx += 2;
            }

            return Idx;
        }

        /// <summary>
        /// Writes a 12-character ASCII address: the 4-character code from GetDeviceCodeAsc plus 8
        /// digits. For example, D100 becomes "D***00000100" and W1F becomes "W***0000001F". The
        /// mask clears the sign bit, so no minus sign can appear. Returns the index just past the
        /// address.
        /// </summary>
        private int SetSendBufForDeviceInfoAsc(int idx, int typ, int num, bool fHex)
        {
            string strDev;
            if (fHex)
            {
                strDev = GetDeviceCodeAsc(typ) + (num & 0x7FFFFFFF).ToString("X8");
            }
            else
            {
                strDev = GetDeviceCodeAsc(typ) + (num & 0x7FFFFFFF).ToString("D8");
            }
            for (int i = 0; i < strDev.Length; i++)
            {
                _ComInfo.Bufs[idx + i] = (byte)strDev[i];
            }
            return idx + strDev.Length;
        }

        /// <summary>
        /// Writes a short as 4 uppercase hex digits, or only its last 2 digits with fbyte, so 96
        /// becomes "0060" or "60". Returns the next index. Callers also use it to patch the length
        /// field at DataLenIdx in place.
        /// </summary>
        private int SetSendBufForDataInfoAsc(int idx, short data, bool fbyte = false)
        {
            string strDev;
            if (!fbyte)
            {
                strDev = data.ToString("X4");
            }
            else
            {
                strDev = data.ToString("X4");
                strDev = strDev.Substring(2, strDev.Length - 2);
            }
            for (int i = 0; i < strDev.Length; i++)
            {
                _ComInfo.Bufs[idx + i] = (byte)strDev[i];
            }
            return idx + strDev.Length;
        }

        /// <summary>
        /// Writes a 6-byte binary address: the number in 4 bytes, then the 2-byte code from
        /// GetDeviceCodeBin. Returns idx + 6.
        /// </summary>
        private int SetSendBufForDeviceInfoBin(int idx, int typ, int num)
        {
            CopyMemory( ref _ComInfo.Bufs, idx, num, 4 );
            idx += 4;
            CopyMemory( ref _ComInfo.Bufs, idx, GetDeviceCodeBin( typ ), 2 );

            return idx + 2;
        }

        /// <summary>
        /// Validates the start of the reply in _ComInfo.Bufr and extracts the end code, where
        /// response data begins (ResIdx) and how many data characters or bytes follow the end code
        /// (ResLen). It returns 0 even when EndCode is nonzero, so callers test EndCode themselves.
        /// ResIdx stays 0 when the reply ends right after the end code, as in a reply that carries
        /// no data.
        /// </summary>
        private int CheckHeaderData( int RecvLen, out short EndCode,
                                out int ResIdx, out int ResLen)
        {
            string strDat;
            int Idx = 0;

            EndCode = 0;
            ResIdx = 0;
            ResLen = 0;

            try
            {
                if( IsAscii )
                {
                    // An ASCII reply needs at least 22 characters: "D000", 10 routing characters,
                    // a 4-character length and a 4-character end code.
                    if( RecvLen < 22 )
                    {
                        return RET_RECV_LENGTH_ERROR;
                    }
                    if( _ComInfo.Bufr[0] != 'D' || _ComInfo.Bufr[1] != '0' ||
                        _ComInfo.Bufr[2] != '0' || _ComInfo.Bufr[3] != '0' )
                    {
                        return RET_HEADER_INFO_ERROR;
                    }
                    Idx += 4;

                    // Skips the 10 routing characters.
                    Idx += 10;
                    strDat = ((char)_ComInfo.Bufr[Idx]).ToString() +
                             ((char)_ComInfo.Bufr[Idx + 1]).ToString() +
                             ((char)_ComInfo.Bufr[Idx + 2]).ToString() +
                             ((char)_ComInfo.Bufr[Idx + 3]).ToString();
                    // The length field also counts the 4-character end code, so 4 is subtracted. A
                    // two-word read reply has length "000C" (12), which gives ResLen 8.
                    ResLen = Convert.ToInt32("0x" + strDat, 16) - 4;
                    Idx += 4;

                    strDat = ((char)_ComInfo.Bufr[Idx]).ToString() +
                             ((char)_ComInfo.Bufr[Idx + 1]).ToString() +
                             ((char)_ComInfo.Bufr[Idx + 2]).ToString() +
                             ((char)_ComInfo.Bufr[Idx + 3]).ToString();
                    // Convert.ToInt16 in base 16 turns end codes of 8000 and above into negative
                    // shorts, so callers mask with 0xFFFF.
                    EndCode = Convert.ToInt16("0x" + strDat, 16);
                    Idx += 4;

                    if( RecvLen > Idx )
                    {
                        ResIdx = Idx;
                    }
                }
                else
                {
                    short TmpDat = 0;
                    // A binary reply needs at least 11 bytes: the 2-byte subheader, 5 routing
                    // bytes, a 2-byte length and a 2-byte end code.
                    if( RecvLen < 11 )
                    {
                        return RET_RECV_LENGTH_ERROR;
                    }
                    if( _ComInfo.Bufr[Idx] != 0xD0 || _ComInfo.Bufr[Idx + 1] != 0x00 )
                    {
                        return RET_HEADER_INFO_ERROR;
                    }
                    Idx += 2;

                    Idx += 5;
                    // The length field at byte 7 includes the 2-byte end code. A two-word read
                    // reply has length 6, which gives ResLen 4. Data, if any, starts at byte 11.
                    CopyMemory( ref TmpDat, _ComInfo.Bufr, Idx );
                    ResLen = (TmpDat - 2);
                    Idx += 2;

                    CopyMemory( ref TmpDat, _ComInfo.Bufr, Idx );
                    EndCode = TmpDat;
                    Idx += 2;

                    if( RecvLen > Idx )
                    {
                        ResIdx = Idx;
                    }
                }
            }
            catch
            {
                // Reached when the ASCII length or end code is not valid hex.
                return RET_HEADER_INFO_ERROR;
            }

            return 0;
        }

        /// <summary>
        /// Writes one point with command 0x1401, sub-command 0x0003 and a count of 1. The value is
        /// '1' or '0' in ASCII, or 0x10 or 0x00 in binary. Only point-addressed types outside
        /// DEV_TS..DEV_LCC pass, which leaves SM, X, Y, M, L, F, V, B, SB, S, DX and DY. Return
        /// codes and timing follow ReadDeviceBlock.
        /// </summary>
        private int WriteBitDevice(string Device, bool fset)
        {
            if( !IsOpened() )
            {
                return RET_NOT_OPENED;
            }

            int res;
            int LenBuf;
            short EndCode;
            int ResIdx;
            int ResLen;
            int Idx;
            int DataLenIdx;
            int DevTyp;
            int DevNum;
            int BitNum;
            DeviceCodeType DevType;
            Stopwatch sw;

            if( !SeparateDevice(Device, out DevTyp, out DevNum, out BitNum) )
            {
                return RET_INVALID_ARGUMENT;
            }
            DevType = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if( !DevType.fBitDev || MIN_DEV > DevTyp || MAX_DEV < DevTyp || DEV_TS <= DevTyp && DevTyp <= DEV_LCC )
            {
                return RET_DEVICE_CODE_ERROR;
            }

            sw = Stopwatch.StartNew();
            if( IsAscii )
            {
                // The ASCII length is 12 fixed characters plus 12 for the address, 4 for the count
                // and 1 for the value, which makes 29.
                Idx = MakeHeaderAndCommandData(0x1401, 0x0003, 29, out DataLenIdx);
                // The address takes 12 characters and the count "0001" 4, with one character left
                // for the value.
                Idx = SetSendBufForDeviceInfoAsc(Idx, DevTyp, DevNum, DevType.fHex);
                Idx = SetSendBufForDataInfoAsc(Idx, 1);
                if( fset )
                {
                    _ComInfo.Bufs[Idx] =(byte)'1';
                }
                else
                {
                    _ComInfo.Bufs[Idx] =(byte) '0';
                }
                Idx++;

                if( (res = SendData(Idx)) != 0 )
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return res;
                }

                // LenBuf holds the received length here, not a chunk size as in the block methods.
                if( (res = ReceiveWithTimeoutChecking(out LenBuf)) != 0 )
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return res;
                }
                res = CheckHeaderData( LenBuf, out EndCode, out ResIdx, out ResLen );
                if( res != 0 )
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return res;
                }
                if( EndCode != 0 )
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return EndCode & 0xFFFF;
                }
            }
            else
            {
                // The binary length is 6 fixed bytes plus 6 for the address, 2 for the count and 1
                // value byte, which makes 15.
                Idx = MakeHeaderAndCommandData(0x1401, 0x0003, 15, out DataLenIdx);
                Idx = SetSendBufForDeviceInfoBin(Idx, DevTyp, DevNum);
                // A 2-byte count of one point, followed by a single value byte.
                CopyMemory( ref _ComInfo.Bufs, Idx, 1, 2 );
                Idx += 2;
                if( fset )
                {
                    _ComInfo.Bufs[Idx] = 0x10;
                }
                else
                {
                    _ComInfo.Bufs[Idx] = 0x00;
                }
                Idx++;

                if( (res = SendData(Idx)) != 0 )
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return res;
                }

                if( (res = ReceiveWithTimeoutChecking(out LenBuf)) != 0 )
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return res;
                }
                res = CheckHeaderData( LenBuf, out EndCode, out ResIdx, out ResLen );
                if( res != 0 )
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return res;
                }
                if( EndCode != 0 )
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return EndCode & 0xFFFF;
                }
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return 0;
        }

        /// <summary>
        /// Formats a type, number and optional bit back into a device string, moving by Offset
        /// first. Without a bit, Offset is added to the number and the result is padded per type,
        /// in hex for the eight hex types. With a bit, Offset counts bits across words, so D10.E
        /// with Offset 3 gives bit 17, which is D00011.1. Returns "" for a negative result or a
        /// type/bit combination it has no format for.
        /// </summary>
        private static string RemakeDevice(int DevTyp, int DevNum, int BitNum, int Offset)
        {
            if( BitNum < 0 )
            {
                int Num = (DevNum + Offset);
                if( Num < 0)
                {
                    return "";
                }
                // Padding makes different spellings agree: "M5" and "M0005" both become "M00005".
                // Widths differ by type, from two digits for Z to six for ZR and RD.
                switch( DevTyp )
                {
                    case DEV_SM:
                        return "SM" + Num.ToString("D4");
                    case DEV_SD:
                        return "SD" + Num.ToString("D4");
                    case DEV_X:
                        return "X" + Num.ToString("X4");
                    case DEV_Y:
                        return "Y" + Num.ToString("X4");
                    case DEV_M:
                        return "M" + Num.ToString("D5");
                    case DEV_L:
                        return "L" + Num.ToString("D4");
                    case DEV_F:
                        return "F" + Num.ToString("D4");
                    case DEV_V:
                        return "V" + Num.ToString("D4");
                    case DEV_B:
                        return "B" + Num.ToString("X4");
                    case DEV_D:
                        return "D" + Num.ToString("D5");
                    case DEV_W:
                        return "W" + Num.ToString("X4");
                    case DEV_TS:
                        return "TS" + Num.ToString("D4");
                    case DEV_TC:
                        return "TC" + Num.ToString("D4");
                    case DEV_TN:
                        return "TN" + Num.ToString("D4");
                    case DEV_LTS:
                        return "LTS" + Num.ToString("D4");
                    case DEV_LTC:
                        return "LTC" + Num.ToString("D4");
                    case DEV_LTN:
                        return "LTN" + Num.ToString("D4");
                    case DEV_STS:
                        return "STS" + Num.ToString("D4");
                    case DEV_STC:
                        return "STC" + Num.ToString("D4");
                    case DEV_STN:
                        return "STN" + Num.ToString("D4");
                    case DEV_LSTS:
                        return "LSTS" + Num.ToString("D4");
                    case DEV_LSTC:
                        return "LSTC" + Num.ToString("D4");
                    case DEV_LSTN:
                        return "LSTN" + Num.ToString("D4");
                    case DEV_CS:
                        return "CS" + Num.ToString("D4");
                    case DEV_CC:
                        return "CC" + Num.ToString("D4");
                    case DEV_CN:
                        return "CN" + Num.ToString("D4");
                    case DEV_LCS:
                        return "LCS" + Num.ToString("D4");
                    case DEV_LCC:
                        return "LCC" + Num.ToString("D4");
                    case DEV_LCN:
                        return "LCN" + Num.ToString("D4");
                    case DEV_SB:
                        return "SB" + Num.ToString("X4");
                    case DEV_SW:
                        return "SW" + Num.ToString("X4");
                    case DEV_S:
                        return "S" + Num.ToString("D4");
                    case DEV_DX:
                        return "DX" + Num.ToString("X4");
                    case DEV_DY:
                        return "DY" + Num.ToString("X4");
                    case DEV_Z:
                        return "Z" + Num.ToString("D2");
                    case DEV_LZ:
                        return "LZ" + Num.ToString();
                    case DEV_R:
                        return "R" + Num.ToString("D5");
                    case DEV_ZR:
                        return "ZR" + Num.ToString("D6");
                    case DEV_RD:
                        return "RD" + Num.ToString("D6");
                }
            }
            else
            {
                int WordOffset;
                int BitOffset;
                // C# division and remainder round toward zero, so a negative total needs the
                // correction below. For example, D10.0 with Offset -1 gives 0 and -1, corrected to
                // -1 and 15, which is D00009.F.
                WordOffset = (BitNum + Offset) / 16;
                BitOffset = (BitNum + Offset) % 16;
                if( BitOffset < 0 )
                {
                    WordOffset -= 1;
                    BitOffset += 16;
                }
                WordOffset += DevNum;
                if( WordOffset < 0 )
                {
                    return "";
                }
                // Only the seven suffix-capable types have a bit format, and the bit is printed as
                // one hex digit.
                switch( DevTyp )
                {
                    case DEV_SD:
                        return "SD" + WordOffset.ToString("D4") + "." + BitOffset.ToString("X");
                    case DEV_D:
                        return "D" + WordOffset.ToString("D5") + "." + BitOffset.ToString("X");
                    case DEV_W:
                        return "W" + WordOffset.ToString("X4") + "." + BitOffset.ToString("X");
                    case DEV_SW:
                        return "SW" + WordOffset.ToString("X4") + "." + BitOffset.ToString("X");
                    case DEV_R:
                        return "R" + WordOffset.ToString("D5") + "." + BitOffset.ToString("X");
                    case DEV_ZR:
                        return "ZR" + WordOffset.ToString("D6") + "." + BitOffset.ToString("X");
                    case DEV_RD:
                        return "RD" + WordOffset.ToString("D6") + "." + BitOffset.ToString("X");
                }
            }

            return "";
        }

        /// <summary>
        /// Four-character ASCII codes, padded with '*' so every address field is 4 + 8 = 12
        /// characters. Returns "" for an unknown index.
        /// </summary>
        private static string GetDeviceCodeAsc(int DevTyp)
        {
            switch( DevTyp )
            {
                case DEV_SM:
                    return "SM**";
                case DEV_SD:
                    return "SD**";
                case DEV_X:
                    return "X***";
                case DEV_Y:
                    return "Y***";
                case DEV_M:
                    return "M***";
                case DEV_L:
                    return "L***";
                case DEV_F:
                    return "F***";
                case DEV_V:
                    return "V***";
                case DEV_B:
                    return "B***";
                case DEV_D:
                    return "D***";
                case DEV_W:
                    return "W***";
                case DEV_TS:
                    return "TS**";
                case DEV_TC:
                    return "TC**";
                case DEV_TN:
                    return "TN**";
                case DEV_LTS:
                    return "LTS*";
                case DEV_LTC:
                    return "LTC*";
                case DEV_LTN:
                    return "LTN*";
                case DEV_STS:
                    return "STS*";
                case DEV_STC:
                    return "STC*";
                case DEV_STN:
                    return "STN*";
                case DEV_LSTS:
                    return "LSTS";
                case DEV_LSTC:
                    return "LSTC";
                case DEV_LSTN:
                    return "LSTN";
                case DEV_CS:
                    return "CS**";
                case DEV_CC:
                    return "CC**";
                case DEV_CN:
                    return "CN**";
                case DEV_LCS:
                    return "LCS*";
                case DEV_LCC:
                    return "LCC*";
                case DEV_LCN:
                    return "LCN*";
                case DEV_SB:
                    return "SB**";
                case DEV_SW:
                    return "SW**";
                case DEV_S:
                    return "S***";
                case DEV_DX:
                    return "DX**";
                case DEV_DY:
                    return "DY**";
                case DEV_Z:
                    return "Z***";
                case DEV_LZ:
                    return "LZ**";
                case DEV_R:
                    return "R***";
                case DEV_ZR:
                    return "ZR**";
                case DEV_RD:
                    return "RD**";
            }
            return "";
        }

        /// <summary>
        /// Binary device code for each type, written into the 2-byte code field by
        /// SetSendBufForDeviceInfoBin. Returns 0 for an unknown index.
        /// </summary>
        private static short GetDeviceCodeBin(int DevTyp)
        {
            switch( DevTyp )
            {
                case DEV_SM:
                    return 0x91;
                case DEV_SD:
                    return 0xA9;
                case DEV_X:
                    return 0x9C;
                case DEV_Y:
                    return 0x9D;
                case DEV_M:
                    return 0x90;
                case DEV_L:
                    return 0x92;
                case DEV_F:
                    return 0x93;
                case DEV_V:
                    return 0x94;
                case DEV_B:
                    return 0xA0;
                case DEV_D:
                    return 0xA8;
                case DEV_W:
                    return 0xB4;
                case DEV_TS:
                    return 0xC1;
                case DEV_TC:
                    return 0xC0;
                case DEV_TN:
                    return 0xC2;
                case DEV_LTS:
                    return 0x51;
                case DEV_LTC:
                    return 0x50;
                case DEV_LTN:
                    return 0x52;
                case DEV_STS:
                    return 0xC7;
                case DEV_STC:
                    return 0xC6;
                case DEV_STN:
                    return 0xC8;
                case DEV_LSTS:
                    return 0x59;
                case DEV_LSTC:
                    return 0x58;
                case DEV_LSTN:
                    return 0x5A;
                case DEV_CS:
                    return 0xC4;
                case DEV_CC:
                    return 0xC3;
                case DEV_CN:
                    return 0xC5;
                case DEV_LCS:
                    return 0x55;
                case DEV_LCC:
                    return 0x54;
                case DEV_LCN:
                    return 0x56;
                case DEV_SB:
                    return 0xA1;
                case DEV_SW:
                    return 0xB5;
                case DEV_S:
                    return 0x98;
                case DEV_DX:
                    return 0xA2;
                case DEV_DY:
                    return 0xA3;
                case DEV_Z:
                    return 0xCC;
                case DEV_LZ:
                    return 0x62;
                case DEV_R:
                    return 0xAF;
                case DEV_ZR:
                    return 0xB0;
                case DEV_RD:
                    return 0x2C;
            }
            return 0;
        }

        /// <summary>
        /// Connection handling and comparison pass straight to PLCComm. The transfer methods above
        /// call IsOpened before they send anything.
        /// </summary>
        public override bool IsOpened()
        {
            return base.IsOpened();
        }

        public override int Open()
        {
            return base.Open();
        }
        public override int Close()
        {
            return base.Close();
        }
        public override int Compare(string x, string y)
        {
            return base.Compare(x, y);
        }
    }
}
