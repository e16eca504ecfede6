/*
 * Implements a text-command PLC link on top of PLCComm. SeparateDevice splits device addresses
 * such as "DM100", "R1005", "B1A" or "DM10.3" into a type code, address number and bit number, and
 * JudgeDeviceType classifies that code. Block, bit and random operations build ASCII commands
 * ("RDS", "WRS", "WR") in the shared _ComInfo.Bufs buffer, and SendData closes each one with a
 * carriage return. Replies in _ComInfo.Bufr are parsed as ASCII hex. Register bit operations are
 * read-modify-write cycles through the block methods, and their timings are summed into
 * _ComInfo.Elapsed. The connection must be opened in ASCII mode before any transfer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PLCLib   //KEYENCE (HiLink)
{
    /// <summary>
    /// Each command is built in and answered through the inherited _ComInfo buffers. Every
    /// operation therefore finishes its send and its receive before the next command overwrites
    /// those buffers. Higher-level methods such as SetBit and the random methods only chain the
    /// block and bit primitives, one after another.
    /// </summary>
    [Microsoft.VisualBasic.ComClass]
    public class PLC_HiLink : PLCComm
    {
        #region ---constant variable--
        /// <summary>
        /// These are internal device-type codes shared by the parser, the classifier and the
        /// address builders. Their numeric order matters: IsWordDevice treats the contiguous run
        /// DEV_DM..DEV_Z as plain word devices, and the codes listed in GetAvailableDeviceInfo
        /// follow the same order.
        /// </summary>
        private const int DEV_R = 0;
        private const int DEV_B = 1;
        private const int DEV_MR = 2;
        private const int DEV_LR = 3;
        private const int DEV_CR = 4;
        private const int DEV_VB = 5;
        private const int DEV_DM = 6;
        private const int DEV_EM = 7;
        private const int DEV_FM = 8;
        private const int DEV_ZF = 9;
        private const int DEV_W = 10;
        private const int DEV_TM = 11;
        private const int DEV_Z = 12;
        private const int DEV_T = 13;
        private const int DEV_TC = 14;
        private const int DEV_TS = 15;
        private const int DEV_C = 16;
        private const int DEV_CC = 17;
        private const int DEV_CS = 18;
        private const int DEV_CTH = 19;
        private const int DEV_CTHC = 20;
        private const int DEV_CTHS = 21;
        private const int DEV_CTC = 22;
        private const int DEV_CTCC = 23;
        private const int DEV_CTCS = 24;
        private const int DEV_AT = 25;
        private const int DEV_CM = 26;
        private const int DEV_VM = 27;
        /// <summary>
        /// Every type code accepted by the transfer methods must lie in this range. Adding a new
        /// code after DEV_VM requires raising MAX_DEV, or the type is rejected.
        /// </summary>
        private const int MIN_DEV = 0;
        private const int MAX_DEV = 27;
        #endregion

        #region -EthernetCommDoc-
        /// <summary>
        /// Sets the default port and switches the parameter block to ASCII. Open refuses to connect
        /// when the base reports non-ASCII mode, because every command and reply here is handled as
        /// text.
        /// </summary>
        public PLC_HiLink() : base()
        {
            _ComPrm.Port = 8501;
            _ComPrm.fAscii = true;
        }

        public override VenderNames VenderName
        {
            get
            {
                return VenderNames.KEYENCE;
            }
        }

        public override ProtocolNames ProtocolName
        {
            get
            {
                return ProtocolNames.HiLink;
            }
        }
        /// <summary>
        /// These overrides only forward to the base implementation, so connection settings and
        /// logging behave exactly as in PLCComm.
        /// </summary>
        public override bool IsLogging { get => base.IsLogging; set => base.IsLogging = value; }
        public override string LogPath { get => base.LogPath; set => base.LogPath = value; }
        public override int Timeout { get => base.Timeout; set => base.Timeout = value; }
        public override string IPAddress { get => base.IPAddress; set => base.IPAddress = value; }
        public override int PortNumber { get => base.PortNumber; set => base.PortNumber = value; }
        public override bool IsUdp { get => base.IsUdp; set => base.IsUdp = value; }

        /// <summary>
        /// Rejects binary mode with RET_PARAMETER_ERROR before any connection attempt. Otherwise
        /// the base class opens the socket and its return code is passed through unchanged.
        /// </summary>
        public override int Open()
        {
            if (base.IsAscii == false)
            {
                return RET_PARAMETER_ERROR;
            }
            return base.Open();
        }
        public override bool IsOpened()
        {
            return base.IsOpened();
        }
        public override int Close()
        {
            return base.Close();
        }
        public override int Compare(string x, string y)
        {
            return base.Compare(x, y);
        }
        #endregion

        #region -PLCEthernetInterfaceDoc-
        /// <summary>
        /// Reads size consecutive words starting at Device into data[0..size-1] and returns RET_OK
        /// or the first error code. Large requests are split into chunks of at most
        /// GetAccessLength(DevTyp) words. Each chunk sends one "RDS &lt;device&gt;.H &lt;count&gt;"
        /// frame and advances the address before the next one. Elapsed covers the whole call,
        /// including a call that fails part way through.
        /// </summary>
        public override int ReadDeviceBlock(string Device, int size, ref short[] data)
        {
            if (!IsOpened()) { return RET_NOT_OPENED; }

            int length;
            int outbuf;
            int acc_size;
            int idx;
            int recv_length;
            int ret;
            int DevTyp, DevNum, BitNum;
            DeviceCodeType dt;
            int ii, src, dst;
            Stopwatch sw;

            // A parse failure, including a null or malformed address, becomes RET_INVALID_ARGUMENT
            // before anything is sent.
            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }
            // The caller's array must hold at least size elements, because results are written
            // from index 0 without further bounds checks.
            if (size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }
            dt = JudgeDeviceType(DevTyp, DevNum, BitNum);
            // Bit devices are also accepted here (fWordOK is set for every type). They are read as
            // packed 16-bit words, or as single contact states for T, C, CTH and CTC.
            if (!dt.fWordOK || DevTyp < MIN_DEV || MAX_DEV < DevTyp)
            {
                return RET_DEVICE_CODE_ERROR;
            }
            // This is the largest count sent in one frame for this type. For example, 2500 DM
            // words go out as three requests of 1000, 1000 and 500.
            acc_size = GetAccessLength(DevTyp);
            sw = Stopwatch.StartNew();
            // The command prefix is written once at the start of the buffer. Each loop iteration
            // restarts at outbuf and overwrites only the part after the prefix.
            outbuf = MakeCommandData("RDS ");
            dst = 0;
            while (size > 0)
            {
                if (size < acc_size)
                {
                    length = size;
                }
                else
                {
                    length = acc_size;
                }

                // The frame is device code and number, then ".H ", then the decimal count. Reading
                // 10 words from DM100 gives "RDS DM100.H 10" plus a carriage return.
                idx = outbuf;
                idx = SetSendBufForDeviceInfo(idx, DevTyp, DevNum, dt.fHex);
                idx = SetSendBufForStringInfo(idx, ".H ");
                idx = SetSendBufForDataInfo(idx, length);

                ret = SendData(idx);
                if (ret != RET_OK)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return ret;
                }
                // Waits for the reply in _ComInfo.Bufr. recv_length is the number of bytes
                // received, including the terminator.
                ret = ReceiveWithTimeoutChecking(out recv_length);
                if (ret != RET_OK)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return ret;
                }
                // A four-byte reply is treated as an error answer. Its first two characters are
                // parsed as a hex number and returned as the result code.
                if (recv_length == 4)
                {
                    //異常レスポンス
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return Int32.Parse($"{(char)_ComInfo.Bufr[0]}{(char)_ComInfo.Bufr[1]}", System.Globalization.NumberStyles.HexNumber);
                }
                recv_length--;//ERターミネータを取る
                // The reply layout depends on the type: 12-character records for timer and counter
                // families, 5-character records (four hex digits plus a separator) for everything
                // else.
                switch (DevTyp)
                {
                    case DEV_T:
                    case DEV_C:
                    case DEV_CTH:
                    case DEV_CTC:
                        // Contact-type devices yield one value per record: the first character of
                        // each 12-character record, parsed as a decimal digit.
                        if (recv_length < length * 12)
                        {
                            sw.Stop();
                            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                            return RET_RECV_LENGTH_ERROR;
                        }
                        src = 0;
                        for (ii = 0; ii < length; ii++)
                        {
                            data[dst] = Convert.ToInt16($"{(char)_ComInfo.Bufr[src]}");
                            dst++;
                            src += 12;
                        }
                        break;
                    case DEV_CTHC:
                    case DEV_CTCC:
                        if (recv_length < length * 12)
                        {
                            sw.Stop();
                            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                            return RET_RECV_LENGTH_ERROR;
                        }
                        // CTHC and CTCC are sent with the plain "CTH"/"CTC" code (see
                        // GetDeviceCode). The current value is therefore taken from the four hex
                        // characters at offset 2 of each 12-character record.
                        src = 2;
                        for (ii = 0; ii < length; ii++)
                        {
                            data[dst] = Int16.Parse($"{(char)_ComInfo.Bufr[src]}{(char)_ComInfo.Bufr[src + 1]}{(char)_ComInfo.Bufr[src + 2]}{(char)_ComInfo.Bufr[src + 3]}", System.Globalization.NumberStyles.HexNumber);
                            dst++;
                            src += 12;
                        }
                        break;
                    case DEV_CTHS:
                    case DEV_CTCS:
                        if (recv_length < length * 12)
                        {
                            sw.Stop();
                            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                            return RET_RECV_LENGTH_ERROR;
                        }
                        // CTHS and CTCS use the same 12-character records as the other counter
                        // kinds, but take the four hex characters at offset 7. So "C", "S" and the
                        // plain contact form differ only in which field is picked.
                        src = 7;
                        for (ii = 0; ii < length; ii++)
                        {
                            data[dst] = Int16.Parse($"{(char)_ComInfo.Bufr[src]}{(char)_ComInfo.Bufr[src + 1]}{(char)_ComInfo.Bufr[src + 2]}{(char)_ComInfo.Bufr[src + 3]}", System.Globalization.NumberStyles.HexNumber);
                            dst++;
                            src += 12;
                        }
                        break;
                    default:
                        // Each word is four hex digits and one separator. Three words therefore
                        // need at least 15 characters after the terminator is dropped.
                        if (recv_length < length * 5)
                        {
                            sw.Stop();
                            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                            return RET_RECV_LENGTH_ERROR;
                        }
                        src = 0;
                        for (ii = 0; ii < length; ii++)
                        {
                            // HexNumber parsing into Int16 wraps like two's complement. "FFFF"
                            // becomes -1, and any value from 8000 hex upward comes back negative.
                            data[dst] = Int16.Parse($"{(char)_ComInfo.Bufr[src]}{(char)_ComInfo.Bufr[src + 1]}{(char)_ComInfo.Bufr[src + 2]}{(char)_ComInfo.Bufr[src + 3]}", System.Globalization.NumberStyles.HexNumber);
                            dst++;
                            src += 5;
                        }
                        break;
                }
                // Contact devices advance by one per value read, like word devices. Otherwise the
                // next chunk would skip timers or counters.
                if (dt.fWordDev || DevTyp == DEV_T || DevTyp == DEV_C || DevTyp == DEV_CTH || DevTyp == DEV_CTC)
                {
                    DevNum += length;
                }
                else if (DevTyp == DEV_R || DevTyp == DEV_MR || DevTyp == DEV_LR || DevTyp == DEV_CR)
                {
                    // These are numbered channel x 100 + bit, so each word read moves one channel.
                    DevNum += length * 100;
                }
                else
                {
                    // Packed bit devices such as B or VB cover 16 addresses per word. Reading 2
                    // words from B0 moves the next chunk to B20 (hex 0x20 = 32).
                    DevNum += length * 16;//ビット単位デバイス
                }
                // The loop ends when every requested word has been read. dst keeps counting across
                // chunks, so data fills in order.
                size -= length;
            }
            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return RET_OK;
        }
        /// <summary>
        /// Writes size words from data[0..size-1] to consecutive addresses, in chunks like
        /// ReadDeviceBlock. Each chunk is sent as "WRS &lt;device&gt;.H &lt;count&gt;" followed by
        /// one four-digit hex field per word. It returns at the first failing chunk, so earlier
        /// chunks stay written.
        /// </summary>
        public override int WriteDeviceBlock(string Device, int size, ref short[] data)
        {
            if (!IsOpened()) { return RET_NOT_OPENED; }
            int length;
            int outbuf;
            int acc_size;
            int idx;
            int recv_length;
            int ret;
            int DevTyp, DevNum, BitNum;
            DeviceCodeType dt;
            int ii, src;
            Stopwatch sw;

            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }
            if (size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }
            dt = JudgeDeviceType(DevTyp, DevNum, BitNum);
            // Timer, counter and comparator contacts can only be read. They are rejected here,
            // which also makes SetBit, ResetBit and InverseBit fail on them through
            // WriteBitDevice.
            if (!dt.fWordOK || DevTyp < MIN_DEV || MAX_DEV < DevTyp || DevTyp == DEV_T || DevTyp == DEV_C || DevTyp == DEV_CTH || DevTyp == DEV_CTC)
            {
                return RET_DEVICE_CODE_ERROR;
            }
            acc_size = GetAccessLength(DevTyp);
            sw = Stopwatch.StartNew();
            outbuf = MakeCommandData("WRS ");
            src = 0;
            while (size > 0)
            {
                if (size < acc_size)
                {
                    length = size;
                }
                else
                {
                    length = acc_size;
                }
                // The prefix "WRS " stays in the buffer, and each chunk rewrites the address,
                // count and data after it.
                idx = outbuf;
                idx = SetSendBufForDeviceInfo(idx, DevTyp, DevNum, dt.fHex);
                idx = SetSendBufForStringInfo(idx, ".H ");
                idx = SetSendBufForDataInfo(idx, length);
                for (ii = 0; ii < length; ii++)
                {
                    // Each value becomes a space and four upper-case hex digits; a short of -1 is
                    // sent as " FFFF". Two words 1 and 255 give " 0001 00FF".
                    idx = SetSendBufForStringInfo(idx, $" {data[src]:X4}");
                    src++;
                }
                ret = SendData(idx);
                if (ret != RET_OK)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return ret;
                }
                ret = ReceiveWithTimeoutChecking(out recv_length);
                if (ret != RET_OK)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return ret;
                }
                // Only a four-byte answer is accepted. Any other length is reported as
                // RET_RECV_LENGTH_ERROR and ends the write.
                if (recv_length == 4)
                {
                    // An answer whose first two characters fail this check is parsed as a
                    // two-digit hex error code and returned.
                    if (_ComInfo.Bufr[0] != 'O' && _ComInfo.Bufr[1] != 'K')
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return Int32.Parse($"{(char)_ComInfo.Bufr[0]}{(char)_ComInfo.Bufr[1]}", System.Globalization.NumberStyles.HexNumber);
                    }
                }
                else
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return RET_RECV_LENGTH_ERROR;
                }
                // This step advances the address exactly as in ReadDeviceBlock: one per word for
                // word devices, one channel for R, MR, LR and CR, 16 per word for other bit devices.
                if (dt.fWordDev)
                {
                    DevNum += length;
                }
                else if (DevTyp == DEV_R || DevTyp == DEV_MR || DevTyp == DEV_LR || DevTyp == DEV_CR)
                {
                    DevNum += length * 100;
                }
                else
                {
                    DevNum += length * 16;//ビット単位デバイス
                }
                size -= length;
            }
            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return RET_OK;
        }

        /// <summary>
        /// For a packed bit device, the single address is written directly with WriteBitDevice. For
        /// a register bit such as "DM100.3", the whole word is read, bit 3 is ORed in, and the word
        /// is written back. A word address without a bit suffix has fBitOK false and is rejected.
        /// </summary>
        public override int SetBit(string Device)
        {
            int DevTyp, DevNum, BitNum;
            DeviceCodeType dt;

            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }
            dt = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if (dt.fBitDev)
            {
                //ビットデバイスに対する処理
                return WriteBitDevice(Device, true);
            }
            else if (dt.fBitOK)
            {
                //ワードデバイスに対する処理
                short[] data = new short[1];
                int ret;
                long elapsed;
                string dev;
                short term;

                // Cuts off the ".bit" suffix so the block methods see a plain word address.
                // "DM100.3" becomes "DM100".
                dev = Device.Substring(0, Device.IndexOf("."));
                ret = ReadDeviceBlock(dev, 1, ref data);
                if (ret != RET_OK)
                {
                    return ret;
                }
                // The read time is saved here, because WriteDeviceBlock overwrites
                // _ComInfo.Elapsed with its own timing.
                elapsed = _ComInfo.Elapsed;
                // For bit 3 the mask is 0x0008. For bit 15 the shifted value becomes the short
                // -32768, which still sets only the top bit.
                term = (short)(1 << BitNum);
                data[0] |= term;
                ret = WriteDeviceBlock(dev, 1, ref data);
                // The reported time is read plus write. If the read fails, only the read time
                // stays in Elapsed.
                _ComInfo.Elapsed += elapsed;
                return ret;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }
        }
        /// <summary>
        /// This mirrors SetBit, except that a register bit is cleared with AND of the inverted
        /// mask. Packed bit devices get a "WR ... 0" command.
        /// </summary>
        public override int ResetBit(string Device)
        {
            int DevTyp, DevNum, BitNum;
            DeviceCodeType dt;

            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }
            dt = JudgeDeviceType(DevTyp, DevNum, BitNum);
            int ret;
            if (dt.fBitDev)
            {
                //ビットデバイスに対する処理
                 ret = WriteBitDevice(Device, false);
            }
            else if (dt.fBitOK)
            {
                //ワードデバイスに対する処理
                short[] data = new short[1];
                long elapsed;
                string dev;
                short term;

                dev = Device.Substring(0, Device.IndexOf("."));
                ret = ReadDeviceBlock(dev, 1, ref data);
                if (ret != RET_OK)
                {
                    return ret;
                }
                elapsed = _ComInfo.Elapsed;
                // The inverted mask keeps every other bit. For bit 3 it is 0xFFF7, so 0x000F
                // becomes 0x0007.
                term = (short)(1 << BitNum);
                term = (short)~term;
                data[0] &= term;
                ret = WriteDeviceBlock(dev, 1, ref data);
                _ComInfo.Elapsed += elapsed;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }
            return ret;
        }
        /// <summary>
        /// Toggles one bit. It reads the current state, then writes the opposite: through
        /// WriteBitDevice for packed bit devices, or by XOR and a word write-back for register
        /// bits. Elapsed is the sum of the read and the write.
        /// </summary>
        public override int InverseBit(string Device)
        {
            DeviceCodeType dt;
            string dev;
            short[] data = new short[1];
            int ret;
            short term;
            long elapsed;
            int DevTyp, DevNum, BitNum;

            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }
            dt = JudgeDeviceType(DevTyp, DevNum, BitNum);
            // A packed bit address has no suffix (BitNum is -1 here). The word holding it is found
            // by rounding the address down, and its position inside that word becomes the new
            // BitNum.
            if (dt.fBitDev)
            {
                //ビットデバイスに対する処理
                switch (DevTyp)
                {
                    case DEV_R:
                    case DEV_MR:
                    case DEV_LR:
                    case DEV_CR:
                        // R-family addresses are channel*100+bit. "R1005" reads the word at R01000
                        // and tests bit 5.
                        dev = RemakeDevice(DevTyp, (DevNum / 100) * 100, BitNum);
                        BitNum = DevNum % 100;
                        break;
                    default:
                        // Hex-numbered and contact devices hold 16 addresses per word. "B1A" reads
                        // the word at B0010 and tests bit 10 (0x1A & 0x0F).
                        dev = RemakeDevice(DevTyp, DevNum & ~0x0F, BitNum);
                        BitNum = DevNum & 0x0F;
                        break;
                }
                ret = ReadDeviceBlock(dev, 1, ref data);
                if (ret != RET_OK)
                {
                    return ret;
                }
                elapsed = _ComInfo.Elapsed;
                term = (short)(1 << BitNum);
                // A clear bit is set, and a set bit is cleared. The write uses the original Device
                // string, not the rounded word address.
                if ((data[0] & term) == 0x0000)
                {
                    ret = WriteBitDevice(Device, true);
                }
                else
                {
                    ret = WriteBitDevice(Device, false);
                }
                _ComInfo.Elapsed += elapsed;
            }
            else if (dt.fBitOK)
            {
                //ワードデバイスに対する処理
                dev = Device.Substring(0, Device.IndexOf("."));
                ret = ReadDeviceBlock(dev, 1, ref data);
                if (ret != RET_OK)
                {
                    return ret;
                }
                elapsed = _ComInfo.Elapsed;
                term = (short)(1 << BitNum);
                // XOR with the mask toggles only that bit. For bit 0, 0x0005 becomes 0x0004.
                data[0] ^= term;
                ret = WriteDeviceBlock(dev, 1, ref data);
                _ComInfo.Elapsed += elapsed;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }
            return ret;
        }

        /// <summary>
        /// Reads one word per address in DeviceList, each with its own single-word ReadDeviceBlock
        /// call. DeviceList.Length must equal size. Elapsed becomes the total of all calls made,
        /// including the failing one when the loop stops early.
        /// </summary>
        public override int ReadDeviceRandom(string[] DeviceList, int size, ref short[] data)
        {
            short[] tbuf = new short[1];
            int ret;
            int ii;
            long elapsed = 0;

            if (DeviceList.Length != size || size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }
            for (ii = 0; ii < size; ii++)
            {
                ret = ReadDeviceBlock(DeviceList[ii], 1, ref tbuf);
                data[ii] = tbuf[0];
                // The times are added up because each inner call replaces _ComInfo.Elapsed with
                // its own time.
                elapsed += _ComInfo.Elapsed;
                if (ret != RET_OK)
                {
                    _ComInfo.Elapsed = elapsed;
                    return ret;
                }
            }
            _ComInfo.Elapsed = elapsed;
            return RET_OK;
        }
        /// <summary>
        /// Writes data[ii] to DeviceList[ii] one word at a time and stops at the first failure.
        /// Entries written before the failure stay written, and Elapsed reports the summed time of
        /// the calls made.
        /// </summary>
        public override int WriteDeviceRandom(string[] DeviceList, int size, ref short[] data)
        {
            short[] tbuf = new short[1];
            int ret;
            int ii;
            long elapsed = 0;

            if (DeviceList.Length != size || size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }
            for (ii = 0; ii < size; ii++)
            {
                tbuf[0] = data[ii];
                ret = WriteDeviceBlock(DeviceList[ii], 1, ref tbuf);
                elapsed += _ComInfo.Elapsed;
                if (ret != RET_OK)
                {
                    _ComInfo.Elapsed = elapsed;
                    return ret;
                }
            }
            _ComInfo.Elapsed = elapsed;
            return RET_OK;
        }
        /// <summary>
        /// Returns the 28 supported device kinds in the same order as the DEV_ codes. fHex is set
        /// only for B, VB and W, matching JudgeDeviceType. fWordBit is set exactly for the types
        /// whose ".bit" suffix SeparateDevice accepts.
        /// </summary>
        public override DeviceInformation[] GetAvailableDeviceInfo()
        {
            List<DeviceInformation> list = new List<DeviceInformation>();
            DeviceInformation di_r = new DeviceInformation { Name = "R", ComName = "R", Description = "リレー", fHex = false, fBit = true, fWord = false, fWordBit = false, fDWord = false, fTC = false };
            list.Add(di_r);
            DeviceInformation di_b = new DeviceInformation { Name = "B", ComName = "B", Description = "リンクリレー", fHex = true, fBit = true, fWord = false, fWordBit = false, fDWord = false, fTC = false };
            list.Add(di_b);
            DeviceInformation di_mr = new DeviceInformation { Name = "MR", ComName = "MR", Description = "内部補助リレー", fHex = false, fBit = true, fWord = false, fWordBit = false, fDWord = false, fTC = false };
            list.Add(di_mr);
            DeviceInformation di_lr = new DeviceInformation { Name = "LR", ComName = "LR", Description = "ラッチリレー", fHex = false, fBit = true, fWord = false, fWordBit = false, fDWord = false, fTC = false };
            list.Add(di_lr);
            DeviceInformation di_cr = new DeviceInformation { Name = "CR", ComName = "CR", Description = "コントロールリレー", fHex = false, fBit = true, fWord = false, fWordBit = false, fDWord = false, fTC = false };
            list.Add(di_cr);
            DeviceInformation di_vb = new DeviceInformation { Name = "VB", ComName = "VB", Description = "ワークリレー", fHex = true, fBit = true, fWord = false, fWordBit = false, fDWord = false, fTC = false };
            list.Add(di_vb);
            DeviceInformation di_dm = new DeviceInformation { Name = "DM", ComName = "DM", Description = "データメモリ", fHex = false, fBit = false, fWord = true, fWordBit = true, fDWord = false, fTC = false };
            list.Add(di_dm);
            DeviceInformation di_em = new DeviceInformation { Name = "EM", ComName = "EM", Description = "拡張データメモリ", fHex = false, fBit = false, fWord = true, fWordBit = true, fDWord = false, fTC = false };
            list.Add(di_em);
            DeviceInformation di_fm = new DeviceInformation { Name = "FM", ComName = "FM", Description = "ファイルレジスタ(カレント)", fHex = false, fBit = false, fWord = true, fWordBit = true, fDWord = false, fTC = false };
            list.Add(di_fm);
            DeviceInformation di_zf = new DeviceInformation { Name = "ZF", ComName = "ZF", Description = "ファイルレジスタ(連番)", fHex = false, fBit = false, fWord = true, fWordBit = true, fDWord = false, fTC = false };
            list.Add(di_zf);
            DeviceInformation di_w = new DeviceInformation { Name = "W", ComName = "W", Description = "リンクレジスタ", fHex = true, fBit = false, fWord = true, fWordBit = true, fDWord = false, fTC = false };
            list.Add(di_w);
            DeviceInformation di_tm = new DeviceInformation { Name = "TM", ComName = "TM", Description = "テンポラリデータメモリ", fHex = false, fBit = false, fWord = true, fWordBit = true, fDWord = false, fTC = false };
            list.Add(di_tm);
            DeviceInformation di_z = new DeviceInformation { Name = "Z", ComName = "Z", Description = "インデックスレジスタ", fHex = false, fBit = false, fWord = true, fWordBit = false, fDWord = false, fTC = false };
            list.Add(di_z);
            DeviceInformation di_t = new DeviceInformation { Name = "T", ComName = "T", Description = "タイマ 接点", fHex = false, fBit = true, fWord = false, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_t);
            DeviceInformation di_tc = new DeviceInformation { Name = "TC", ComName = "TC", Description = "タイマ 現在値", fHex = false, fBit = false, fWord = true, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_tc);
            DeviceInformation di_ts = new DeviceInformation { Name = "TS", ComName = "TS", Description = "タイマ 設定値", fHex = false, fBit = false, fWord = true, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_ts);
            DeviceInformation di_c = new DeviceInformation { Name = "C", ComName = "C", Description = "カウンタ 接点", fHex = false, fBit = true, fWord = false, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_c);
            DeviceInformation di_cc = new DeviceInformation { Name = "CC", ComName = "CC", Description = "カウンタ 現在値", fHex = false, fBit = false, fWord = true, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_cc);
            DeviceInformation di_cs = new DeviceInformation { Name = "CS", ComName = "CS", Description = "カウンタ 設定値", fHex = false, fBit = false, fWord = true, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_cs);
            DeviceInformation di_cth = new DeviceInformation { Name = "CTH", ComName = "CTH", Description = "高速カウンタ 接点", fHex = false, fBit = true, fWord = false, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_cth);
            DeviceInformation di_cthc = new DeviceInformation { Name = "CTHC", ComName = "CTHC", Description = "高速カウンタ 現在値", fHex = false, fBit = false, fWord = true, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_cthc);
            DeviceInformation di_cths = new DeviceInformation { Name = "CTHS", ComName = "CTHS", Description = "高速カウンタ 設定値", fHex = false, fBit = false, fWord = true, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_cths);
            DeviceInformation di_ctc = new DeviceInformation { Name = "CTC", ComName = "CTC", Description = "高速カウンタ・コンパレータ 接点", fHex = false, fBit = true, fWord = false, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_ctc);
            DeviceInformation di_ctcc = new DeviceInformation { Name = "CTCC", ComName = "CTCC", Description = "高速カウンタ・コンパレータ 現在値", fHex = false, fBit = false, fWord = true, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_ctcc);
            DeviceInformation di_ctcs = new DeviceInformation { Name = "CTCS", ComName = "CTCS", Description = "高速カウンタ・コンパレータ 設定値", fHex = false, fBit = false, fWord = true, fWordBit = false, fDWord = false, fTC = true };
            list.Add(di_ctcs);
            DeviceInformation di_at = new DeviceInformation { Name = "AT", ComName = "AT", Description = "デジタルトリマ", fHex = false, fBit = false, fWord = true, fWordBit = false, fDWord = false, fTC = false };
            list.Add(di_at);
            DeviceInformation di_cm = new DeviceInformation { Name = "CM", ComName = "CM", Description = "コントロールメモリ", fHex = false, fBit = false, fWord = true, fWordBit = true, fDWord = false, fTC = false };
            list.Add(di_cm);
            DeviceInformation di_vm = new DeviceInformation { Name = "VM", ComName = "VM", Description = "ワークメモリ", fHex = false, fBit = false, fWord = true, fWordBit = true, fDWord = false, fTC = false };
            list.Add(di_vm);

            return list.ToArray();
        }
        /// <summary>
        /// Parses an address into DevTyp, DevNum and BitNum and returns false instead of throwing.
        /// BitNum is 0..15 when a register bit suffix is given, and -1 otherwise. The prefix is
        /// matched case-insensitively. B, VB and W numbers are read as hex, everything else as
        /// decimal. A prefix-less number such as "1005" is taken as R.
        /// </summary>
        internal override bool SeparateDevice(string Device, out int DevTyp, out int DevNum, out int BitNum)
        {
            DevTyp = 0;
            DevNum = 0;
            BitNum = 0;
            try
            {
                // One dot means a bit suffix. Two or more dots make the address invalid.
                string[] devs = Device.Split(".".ToCharArray());
                bool fBitAccess;
                switch (devs.Length)
                {
                    case 1:
                        fBitAccess = false;
                        break;
                    case 2:
                        fBitAccess = true;
                        break;
                    default:
                        return false;
                }
                // Upper-casing first lets "dm100" and "DM100" parse the same way.
                devs[0] = devs[0].ToUpper();
                switch (devs[0].Substring(0, 1))
                {
                    case "R":
                        DevTyp = DEV_R;
                        DevNum = Int32.Parse(devs[0].Substring(1, devs[0].Length - 1));
                        break;
                    case "B":
                        DevTyp = DEV_B;
                        DevNum = Int32.Parse(devs[0].Substring(1, devs[0].Length - 1), System.Globalization.NumberStyles.HexNumber);
                        break;
                    // A bare "M" or "L" prefix is treated the same as "MR" or "LR", so "M100"
                    // parses as MR100.
                    case "M":
                        if (devs[0].Substring(1, 1) == "R")
                        {
                            DevTyp = DEV_MR;
                            DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                        }
                        else
                        {
                            DevTyp = DEV_MR;
                            DevNum = Int32.Parse(devs[0].Substring(1, devs[0].Length - 1));
                        }
                        break;
                    case "L":
                        if (devs[0].Substring(1, 1) == "R")
                        {
                            DevTyp = DEV_LR;
                            DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                        }
                        else
                        {
                            DevTyp = DEV_LR;
                            DevNum = Int32.Parse(devs[0].Substring(1, devs[0].Length - 1));
                        }
                        break;
                    case "C":
                        switch (devs[0].Substring(1, 1))
                        {
                            case "R":
                                DevTyp = DEV_CR;
                                DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                                break;
                            case "M":
                                DevTyp = DEV_CM;
                                DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                                break;
                            case "C":
                                DevTyp = DEV_CC;
                                DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                                break;
                            case "S":
                                DevTyp = DEV_CS;
                                DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                                break;
                            case "T":
                                // Three-letter counter prefixes are checked before their fourth
                                // letter. "CTHC5" gives CTHC number 5, while "CTH5" gives the
                                // plain CTH type.
                                if (devs[0].StartsWith("CTH"))
                                {
                                    // "CTH" with nothing after it makes this Substring throw, and
                                    // the catch below turns that into false.
                                    switch (devs[0].Substring(3, 1))
                                    {
                                        case "C":
                                            DevTyp = DEV_CTHC;
                                            DevNum = Int32.Parse(devs[0].Substring(4, devs[0].Length - 4));
                                            break;
                                        case "S":
                                            DevTyp = DEV_CTHS;
                                            DevNum = Int32.Parse(devs[0].Substring(4, devs[0].Length - 4));
                                            break;
                                        default:
                                            DevTyp = DEV_CTH;
                                            DevNum = Int32.Parse(devs[0].Substring(3, devs[0].Length - 3));
                                            break;
                                    }
                                }
                                else if (devs[0].StartsWith("CTC"))
                                {
                                    switch (devs[0].Substring(3, 1))
                                    {
                                        case "C":
                                            DevTyp = DEV_CTCC;
                                            DevNum = Int32.Parse(devs[0].Substring(4, devs[0].Length - 4));
                                            break;
                                        case "S":
                                            DevTyp = DEV_CTCS;
                                            DevNum = Int32.Parse(devs[0].Substring(4, devs[0].Length - 4));
                                            break;
                                        default:
                                            DevTyp = DEV_CTC;
                                            DevNum = Int32.Parse(devs[0].Substring(3, devs[0].Length - 3));
                                            break;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                                break;
                            default:
                                // Any other character after C means a plain counter, so "C10" is
                                // counter 10.
                                DevTyp = DEV_C;
                                DevNum = Int32.Parse(devs[0].Substring(1, devs[0].Length - 1));
                                break;
                        }
                        break;
                    case "V":
                        switch (devs[0].Substring(1, 1))
                        {
                            case "B":
                                DevTyp = DEV_VB;
                                DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2), System.Globalization.NumberStyles.HexNumber);
                                break;
                            case "M":
                                DevTyp = DEV_VM;
                                DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                                break;
                            default:
                                return false;
                        }
                        break;
                    // "D" alone is accepted as a DM prefix, so "D100" and "DM100" refer to the
                    // same register.
                    case "D":
                        if (devs[0].Substring(1, 1) == "M")
                        {
                            DevTyp = DEV_DM;
                            DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                        }
                        else
                        {
                            DevTyp = DEV_DM;
                            DevNum = Int32.Parse(devs[0].Substring(1, devs[0].Length - 1));
                        }
                        break;
                    case "E":
                        if (devs[0].Substring(1, 1) == "M")
                        {
                            DevTyp = DEV_EM;
                            DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "F":
                        if (devs[0].Substring(1, 1) == "M")
                        {
                            DevTyp = DEV_FM;
                            DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    // "ZF" is the file register, and a bare Z is the index register. "ZF5" and
                    // "Z5" therefore differ only by the F.
                    case "Z":
                        if (devs[0].Substring(1, 1) == "F")
                        {
                            DevTyp = DEV_ZF;
                            DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                        }
                        else
                        {
                            DevTyp = DEV_Z;
                            DevNum = Int32.Parse(devs[0].Substring(1, devs[0].Length - 1));
                        }
                        break;
                    case "W":
                        DevTyp = DEV_W;
                        DevNum = Int32.Parse(devs[0].Substring(1, devs[0].Length - 1), System.Globalization.NumberStyles.HexNumber);
                        break;
                    case "T":
                        switch (devs[0].Substring(1, 1))
                        {
                            case "M":
                                DevTyp = DEV_TM;
                                DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                                break;
                            case "C":
                                DevTyp = DEV_TC;
                                DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                                break;
                            case "S":
                                DevTyp = DEV_TS;
                                DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                                break;
                            default:
                                DevTyp = DEV_T;
                                DevNum = Int32.Parse(devs[0].Substring(1, devs[0].Length - 1));
                                break;
                        }
                        break;
                    case "A":
                        if (devs[0].Substring(1, 1) == "T")
                        {
                            DevTyp = DEV_AT;
                            DevNum = Int32.Parse(devs[0].Substring(2, devs[0].Length - 2));
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    // With no known prefix the whole string must be a decimal number, taken as an
                    // R address.
                    default:
                        DevTyp = DEV_R;
                        DevNum = Int32.Parse(devs[0]);
                        break;
                }
                // Int32.Parse accepts a leading minus sign, so negative addresses are rejected
                // here.
                if (DevNum < 0)
                {
                    return false;
                }
                if (MIN_DEV <= DevTyp && DevTyp <= MAX_DEV)
                {
                    switch (DevTyp)
                    {
                        // These register types allow a ".bit" suffix in decimal, 0 to 15.
                        // "DM10.16" is rejected.
                        case DEV_DM:
                        case DEV_EM:
                        case DEV_FM:
                        case DEV_ZF:
                        case DEV_W:
                        case DEV_TM:
                        case DEV_CM:
                        case DEV_VM:
                            if (fBitAccess)
                            {
                                BitNum = Int32.Parse(devs[1]);
                                if (BitNum < 0 || BitNum > 15)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                BitNum = -1;
                            }
                            break;
                        case DEV_Z:
                        case DEV_T:
                        case DEV_TC:
                        case DEV_TS:
                        case DEV_C:
                        case DEV_CC:
                        case DEV_CS:
                        case DEV_CTH:
                        case DEV_CTHC:
                        case DEV_CTHS:
                        case DEV_CTC:
                        case DEV_CTCC:
                        case DEV_CTCS:
                        case DEV_AT:
                            // Index register numbering starts at 1, so "Z0" is rejected. None of
                            // these types accept a bit suffix.
                            if (DevTyp == DEV_Z && DevNum < 1)
                            {
                                return false;
                            }
                            if (fBitAccess)
                            {
                                return false;
                            }
                            else
                            {
                                BitNum = -1;
                            }
                            break;
                        default:
#pragma warning disable CA1416
                            if (fBitAccess)
                            {
                                return false;
                            }
                            else
                            {
                                // R-family addresses encode bit 0..15 in their last two decimal
                                // digits. "R1015" passes, while "R1016" and "R1099" are rejected.
                                if (DevTyp == DEV_R || DevTyp == DEV_MR || DevTyp == DEV_LR || DevTyp == DEV_CR)
                                {
                                    int chbit = DevNum % 100;
                                    if (chbit < 0 || chbit > 15)
                                    {
                                        return false;
                                    }
                                }
                            }
                            BitNum = -1;
#pragma warning restore CA1416
                            break;
                    }
                    return true;
                }
                return false;
            }
            catch
            {
                // Any exception from Split, Substring or Parse (null input, too-short prefix,
                // non-numeric text) ends here as an invalid address.
                return false;
            }
        }
        /// <summary>
        /// True for the natively bit-addressed types, and for any register address carrying a
        /// ".bit" suffix. "DM10.3" counts as a bit device, "DM10" does not.
        /// </summary>
        public override bool IsBitDevice(string Device)
        {
            if (SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                switch (DevTyp)
                {
                    case DEV_R:
                    case DEV_B:
                    case DEV_MR:
                    case DEV_LR:
                    case DEV_CR:
                    case DEV_VB:
                    case DEV_T:
                    case DEV_C:
                    case DEV_CTH:
                    case DEV_CTC:
                        return true;
                }
                // Only register types can have BitNum other than -1, so this catches the "DMn.b"
                // form.
                if (BitNum != -1)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True only for a register address without a bit suffix. Types outside DEV_DM..DEV_Z and
        /// the listed counter, timer and memory types are bit devices and give false.
        /// </summary>
        public override bool IsWordDevice(string Device)
        {
            if (SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                switch (DevTyp)
                {
                    case DEV_TC:
                    case DEV_TS:
                    case DEV_CC:
                    case DEV_CS:
                    case DEV_CTHC:
                    case DEV_CTHS:
                    case DEV_CTCC:
                    case DEV_CTCS:
                    case DEV_AT:
                    case DEV_CM:
                    case DEV_VM:
                        break;
                    default:
                        // This relies on the DEV_ order: codes 6 through 12 are the plain register
                        // types.
                        if (DevTyp < DEV_DM || DEV_Z < DevTyp)
                        {
                            return false;
                        }
                        break;
                }
                if (BitNum == -1)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Tells whether Device can start a word transfer. R-family addresses must sit on a channel
        /// start (R1000, not R1005). Hex and contact bit devices must be a multiple of 16, and
        /// registers must not carry a bit suffix.
        /// </summary>
        public override bool IsWordAvailable(string Device)
        {
            if (SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                switch (DevTyp)
                {
                    case DEV_R:
                    case DEV_MR:
                    case DEV_LR:
                    case DEV_CR:
#pragma warning disable CA1416
                        int chbit = DevNum % 100;
                        if (chbit == 0)
                        {
                            return true;
                        }
#pragma warning restore CA1416
                        break;
                    case DEV_B:
                    case DEV_VB:
                    case DEV_T:
                    case DEV_C:
                    case DEV_CTH:
                    case DEV_CTC:
                        if ((DevNum & 0x0F) == 0)
                        {
                            return true;
                        }
                        break;
                    default:
                        if (BitNum == -1)
                        {
                            return true;
                        }
                        break;
                }
            }
            return false;
        }
        /// <summary>
        /// Parses and rebuilds the address in canonical padded form, shifted by Offset addresses
        /// (or bits, for a register bit). An unparsable address gives "".
        /// </summary>
        public override string RemakeDevice(string Device, int Offset = 0)
        {
            if (!SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                return "";
            }
            return RemakeDevice(DevTyp, DevNum, BitNum, Offset);
        }
        /// <summary>
        /// Like RemakeDevice, but Offset counts words. For R-family addresses the bit carry in
        /// RemakeDevice turns 16 bits into one channel: R00100 with Offset 1 becomes R00200.
        /// </summary>
        public override string RemakeDeviceWord(string Device, int Offset)
        {
            if (!SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                return "";
            }
            // For bit devices and register bits, one word is 16 bit addresses, so an offset of 2
            // words moves 32 bits.
            if (JudgeDeviceType(DevTyp, DevNum, BitNum).fBitDev || BitNum >= 0)
            {
                //ビットデバイスの場合は１６倍したワード数を加算する
                Offset *= 16;
            }
            return RemakeDevice(DevTyp, DevNum, BitNum, Offset);
        }
        /// <summary>
        /// Rounds an address down to the start of its word so it can be used with the block
        /// methods. "MR1007" becomes MR01000 and "B1F" becomes B0010. A register bit loses its
        /// suffix, so "DM5.3" becomes DM00005.
        /// </summary>
        public override string AdjustWordDevice(string Device)
        {
            if (!SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                return "";
            }
            if (JudgeDeviceType(DevTyp, DevNum, BitNum).fBitDev)
            {
#pragma warning disable CA1416
                switch (DevTyp)
                {
                    case DEV_R:
                    case DEV_MR:
                    case DEV_LR:
                    case DEV_CR:
                        DevNum = (DevNum / 100) * 100;
                        break;
                    default:
                        DevNum &= ~0x0F;
                        break;
                }
#pragma warning restore CA1416
            }
            else
            {
                BitNum = -1;
            }
            return RemakeDevice(DevTyp, DevNum, BitNum);
        }
        /// <summary>
        /// Parses "R000" and returns it in canonical form, "R00000".
        /// </summary>
        public override string GetDefaultBitDevice()
        {
            return RemakeDevice("R000");
        }
        /// <summary>
        /// Returns "DM00000" after the same parse-and-rebuild path.
        /// </summary>
        public override string GetDefaultWordDevice()
        {
            return RemakeDevice("DM0");
        }
        /// <summary>
        /// Gives the mask of the addressed bit inside its word. "DM0.5" and "R1005" both give 32,
        /// and "B1A" gives 1024. Unparsable input and plain word addresses give 1.
        /// </summary>
        public override int GetBitMaskData(string Device)
        {
            if (!SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                return 0x0001;
            }
            DeviceCodeType dt = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if (BitNum >= 0)
            {
                return 1 << BitNum;
            }
            else if (dt.fBitDev)
            {
#pragma warning disable CA1416
                switch (DevTyp)
                {
                    case DEV_R:
                    case DEV_MR:
                    case DEV_LR:
                    case DEV_CR:
                        return 1 << (DevNum % 100);
                    default:
                        // Subtracting the rounded-down address leaves the low four bits, the
                        // position inside the 16-address word.
                        return 1 << (DevNum - (DevNum & ~0x0F));
                }
#pragma warning restore CA1416
            }
            return 0x0001;
        }
        #endregion

        #region -local method-
        /// <summary>
        /// Classifies a parsed type for the transfer methods. fBitDev means the type is addressed
        /// bit by bit and packed 16 to a word. fWordDev means a register. fBitOK and fWordOK say
        /// which operations are accepted. fHex means the address number is written in hex.
        /// </summary>
        private struct DeviceCodeType
        {
            public bool fBitDev;
            public bool fWordDev;
            public bool fBitOK;
            public bool fWordOK;
            public bool fHex;
        }
        /// <summary>
        /// The num argument does not affect the result. Every type gets fWordOK. Bit operations are
        /// allowed on bit devices, and on registers only when a bit number is present (bit != -1).
        /// </summary>
        private static DeviceCodeType JudgeDeviceType(int typ, int num, int bit)
        {
            DeviceCodeType dt;

            dt = new DeviceCodeType();
            switch (typ)
            {
                case DEV_R:
                case DEV_B:
                case DEV_MR:
                case DEV_LR:
                case DEV_CR:
                case DEV_VB:
                case DEV_T:
                case DEV_C:
                case DEV_CTH:
                case DEV_CTC:
                    dt.fBitDev = true;
                    dt.fBitOK = true;
                    dt.fWordOK = true;
                    break;
                default:
                    // Everything not listed above is a register, including the timer and counter
                    // value types TC, CS and CTHC.
                    dt.fWordDev = true;
                    if (bit != -1)
                    {
                        dt.fBitOK = true;
                    }
                    dt.fWordOK = true;
                    break;
            }
            // Only B, VB and W use hex address numbers, matching the HexNumber parsing in
            // SeparateDevice.
            switch (typ)
            {
                case DEV_B:
                case DEV_VB:
                case DEV_W:
                    dt.fHex = true;
                    break;
                default:
                    break;
            }
            return dt;
        }
        /// <summary>
        /// Maximum words per read or write frame for each type. Index registers allow 12, timers
        /// and counters 120, high-speed counters 2, comparators 4 and AT 8. TM allows 512, and
        /// every other type 1000.
        /// </summary>
        private static int GetAccessLength(int typ)
        {
            int len;

            switch (typ)
            {
                case DEV_TM:
                    len = 512;
                    break;
                case DEV_Z:
                    len = 12;
                    break;
                case DEV_T:
                case DEV_TC:
                case DEV_TS:
                case DEV_C:
                case DEV_CC:
                case DEV_CS:
                    len = 120;
                    break;
                case DEV_CTH:
                case DEV_CTHC:
                case DEV_CTHS:
                    len = 2;
                    break;
                case DEV_CTC:
                case DEV_CTCC:
                case DEV_CTCS:
                    len = 4;
                    break;
                case DEV_AT:
                    len = 8;
                    break;
                default:
                    len = 1000;
                    break;
            }
            return len;
        }
        /// <summary>
        /// Clears the entire send buffer and writes the command text at its start. The returned
        /// length is where each chunk's variable part begins.
        /// </summary>
        private int MakeCommandData(string cmd)
        {
            Array.Clear(_ComInfo.Bufs, 0, _ComInfo.Bufs.Length);
            int idx;
            for (idx = 0; idx < cmd.Length; idx++)
            {
                _ComInfo.Bufs[idx] = (byte)cmd[idx];
            }
            return idx;
        }
        /// <summary>
        /// Appends the device code and address without padding. B 0x1A gives "B1A", and DM 100
        /// gives "DM100". It returns the index after the last byte written.
        /// </summary>
        private int SetSendBufForDeviceInfo(int idx, int typ, int num, bool fHex)
        {
            int ii;
            string dev_str;

            if (fHex)
            {
                dev_str = GetDeviceCode(typ) + num.ToString("X");
            }
            else
            {
                dev_str = GetDeviceCode(typ) + num.ToString();
            }
            for (ii = 0; ii < dev_str.Length; ii++)
            {
                _ComInfo.Bufs[idx + ii] = (byte)dev_str[ii];
            }
            return idx + ii;
        }
        /// <summary>
        /// Copies each character as a single byte, so only ASCII text is written correctly.
        /// </summary>
        private int SetSendBufForStringInfo(int idx, string data)
        {
            int ii;
            for (ii = 0; ii < data.Length; ii++)
            {
                _ComInfo.Bufs[idx + ii] = (byte)data[ii];
            }
            return idx + ii;
        }
        /// <summary>
        /// Writes the word count in decimal, so 1000 becomes the four bytes "1000".
        /// </summary>
        private int SetSendBufForDataInfo(int idx, int data)
        {
            int ii;
            string dev_str;

            dev_str = data.ToString();
            for (ii = 0; ii < dev_str.Length; ii++)
            {
                _ComInfo.Bufs[idx + ii] = (byte)dev_str[ii];
            }
            return idx + ii;
        }
        /// <summary>
        /// Every frame ends with a carriage return. The base is then asked to send length+1 bytes,
        /// so any bytes left over from a longer earlier frame are not sent.
        /// </summary>
        internal override int SendData(int length)
        {
            _ComInfo.Bufs[length] = 0x0D;
            length++;
            return base.SendData(length);
        }
        /// <summary>
        /// Sets or clears a single packed bit address with "WR &lt;device&gt; 1" or "WR
        /// &lt;device&gt; 0". "R1005" with fset true sends "WR R1005 1" plus a carriage return. As
        /// with block writes, only a four-byte answer counts as a reply.
        /// </summary>
        private int WriteBitDevice(string Device, bool fset)
        {
            if (!IsOpened()) { return RET_NOT_OPENED; }

            int outbuf;
            DeviceCodeType dt;
            int ret;
            Stopwatch sw;
            int DevTyp, DevNum, BitNum;

            if (!SeparateDevice(Device, out DevTyp, out DevNum, out BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }
            dt = JudgeDeviceType(DevTyp, DevNum, BitNum);
            // Register bits and read-only contacts are refused with RET_DEVICE_CODE_ERROR. Only R,
            // B, MR, LR, CR and VB can be written bit by bit.
            if (!dt.fBitDev || DevTyp < MIN_DEV || MAX_DEV < DevTyp || DevTyp == DEV_T || DevTyp == DEV_C || DevTyp == DEV_CTH || DevTyp == DEV_CTC)
            {
                return RET_DEVICE_CODE_ERROR;
            }
            sw = Stopwatch.StartNew();
            outbuf = MakeCommandData("WR ");
            outbuf = SetSendBufForDeviceInfo(outbuf, DevTyp, DevNum, dt.fHex);
            if (fset)
            {
                outbuf = SetSendBufForStringInfo(outbuf, " 1");
            }
            else
            {
                outbuf = SetSendBufForStringInfo(outbuf, " 0");
            }
            ret = SendData(outbuf);
            if (ret != RET_OK)
            {
                sw.Stop();
                _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                return ret;
            }
            ret = ReceiveWithTimeoutChecking(out int recv_length);
            if (ret != RET_OK)
            {
                sw.Stop();
                _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                return ret;
            }
            if (recv_length == 4)
            {
                if (_ComInfo.Bufr[0] != 'O' && _ComInfo.Bufr[1] != 'K')
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return Int32.Parse($"{(char)_ComInfo.Bufr[0]}{(char)_ComInfo.Bufr[1]}", System.Globalization.NumberStyles.HexNumber);
                }
            }
            else
            {
                sw.Stop();
                _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                return RET_RECV_LENGTH_ERROR;
            }
            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return RET_OK;
        }
        /// <summary>
        /// Builds the canonical address text for a type, number and bit, shifted by Offset. For
        /// plain addresses Offset is in address units. For register bits it counts bits and carries
        /// into the word number. It returns "" for a negative result, Z below 1, or a bit suffix on
        /// a non-register type.
        /// </summary>
        private static string RemakeDevice(int DevTyp, int DevNum, int BitNum, int Offset = 0)
        {
            int na_num;

            if (BitNum < 0)
            {
#pragma warning disable CA1416
                switch (DevTyp)
                {
                    case DEV_R:
                    case DEV_MR:
                    case DEV_LR:
                    case DEV_CR:
                        // R-family addresses are split into channel and bit. The bit then carries
                        // or borrows in steps of 16: R01015 with Offset 3 gives channel 11, bit 2,
                        // so R01102.
                        na_num = DevNum / 100;
                        int adjust_num = DevNum % 100;
                        if (adjust_num < 0 || adjust_num > 15)
                        {
                            return "";
                        }
                        adjust_num += Offset;
                        while (adjust_num > 15)
                        {
                            na_num++;
                            adjust_num -= 16;
                        }
                        // Negative offsets borrow from the channel. R01002 with Offset -5 gives
                        // channel 9, bit 13, so R00913.
                        while (adjust_num < 0)
                        {
                            na_num--;
                            adjust_num += 16;
                        }
                        na_num = (na_num * 100) + adjust_num;
                        break;
                    default:
                        na_num = DevNum + Offset;
                        break;
                }
#pragma warning restore CA1416
                // Index registers are numbered from 1, so a result of 0 or below is invalid for Z
                // alone.
                if (DevTyp == DEV_Z)
                {
                    if (na_num < 1)
                    {
                        return "";
                    }
                }
                else if (na_num < 0)
                {
                    return "";
                }
                // Each type has its own padding. Hex types get four hex digits, most decimal types
                // five or four digits, TM three and Z two. Counter-comparator and AT numbers are
                // unpadded.
                switch (DevTyp)
                {
                    case DEV_R:
                        return "R" + na_num.ToString("D5");
                    case DEV_B:
                        return "B" + na_num.ToString("X4");
                    case DEV_MR:
                        return "MR" + na_num.ToString("D5");
                    case DEV_LR:
                        return "LR" + na_num.ToString("D5");
                    case DEV_CR:
                        return "CR" + na_num.ToString("D4");
                    case DEV_VB:
                        return "VB" + na_num.ToString("X4");
                    case DEV_DM:
                        return "DM" + na_num.ToString("D5");
                    case DEV_EM:
                        return "EM" + na_num.ToString("D5");
                    case DEV_FM:
                        return "FM" + na_num.ToString("D5");
                    case DEV_ZF:
                        return "ZF" + na_num.ToString("D5");
                    case DEV_W:
                        return "W" + na_num.ToString("X4");
                    case DEV_TM:
                        return "TM" + na_num.ToString("D3");
                    case DEV_Z:
                        return "Z" + na_num.ToString("D2");
                    case DEV_T:
                        return "T" + na_num.ToString("D4");
                    case DEV_TC:
                        return "TC" + na_num.ToString("D4");
                    case DEV_TS:
                        return "TS" + na_num.ToString("D4");
                    case DEV_C:
                        return "C" + na_num.ToString("D4");
                    case DEV_CC:
                        return "CC" + na_num.ToString("D4");
                    case DEV_CS:
                        return "CS" + na_num.ToString("D4");
                    case DEV_CTH:
                        return "CTH" + na_num.ToString();
                    case DEV_CTHC:
                        return "CTHC" + na_num.ToString();
                    case DEV_CTHS:
                        return "CTHS" + na_num.ToString();
                    case DEV_CTC:
                        return "CTC" + na_num.ToString();
                    case DEV_CTCC:
                        return "CTCC" + na_num.ToString();
                    case DEV_CTCS:
                        return "CTCS" + na_num.ToString();
                    case DEV_AT:
                        return "AT" + na_num.ToString();
                    case DEV_CM:
                        return "CM" + na_num.ToString("D4");
                    case DEV_VM:
                        return "VM" + na_num.ToString("D5");
                }
            }
            else
            {
                // C# division and remainder truncate toward zero, so a negative sum needs the
                // correction below. DevNum 10, bit 14, Offset 3 gives word 11, bit 1. Bit 2 with
                // Offset -5 gives -3, which becomes one word back, bit 13.
                na_num = ((BitNum + Offset) / 16);
                BitNum = ((BitNum + Offset) % 16);
                if (BitNum < 0)
                {
                    na_num--;
                    BitNum += 16;
                }
                na_num += DevNum;
                if (na_num < 0)
                {
                    return "";
                }
                // Only the register types that accept a bit suffix can be rebuilt with one. Any
                // other type falls through to "".
                switch (DevTyp)
                {
                    case DEV_DM:
                        return "DM" + na_num.ToString("D5") + "." + BitNum.ToString();
                    case DEV_EM:
                        return "EM" + na_num.ToString("D5") + "." + BitNum.ToString();
                    case DEV_FM:
                        return "FM" + na_num.ToString("D5") + "." + BitNum.ToString();
                    case DEV_ZF:
                        return "ZF" + na_num.ToString("D5") + "." + BitNum.ToString();
                    case DEV_W:
                        return "W" + na_num.ToString("X4") + "." + BitNum.ToString();
                    case DEV_TM:
                        return "TM" + na_num.ToString("D3") + "." + BitNum.ToString();
                    case DEV_CM:
                        return "CM" + na_num.ToString("D4") + "." + BitNum.ToString();
                    case DEV_VM:
                        return "VM" + na_num.ToString("D5") + "." + BitNum.ToString();
                }
            }
            return "";
        }
        /// <summary>
        /// Maps a type code to the prefix used in commands. Unknown codes give an empty prefix.
        /// </summary>
        private static string GetDeviceCode(int DevTyp)
        {
            string dc;

            switch (DevTyp)
            {
                case DEV_R:
                    dc = "R";
                    break;
                case DEV_B:
                    dc = "B";
                    break;
                case DEV_MR:
                    dc = "MR";
                    break;
                case DEV_LR:
                    dc = "LR";
                    break;
                case DEV_CR:
                    dc = "CR";
                    break;
                case DEV_VB:
                    dc = "VB";
                    break;
                case DEV_DM:
                    dc = "DM";
                    break;
                case DEV_EM:
                    dc = "EM";
                    break;
                case DEV_FM:
                    dc = "FM";
                    break;
                case DEV_ZF:
                    dc = "ZF";
                    break;
                case DEV_W:
                    dc = "W";
                    break;
                case DEV_TM:
                    dc = "TM";
                    break;
                case DEV_Z:
                    dc = "Z";
                    break;
                case DEV_T:
                    dc = "T";
                    break;
                case DEV_TC:
                    dc = "TC";
                    break;
                case DEV_TS:
                    dc = "TS";
                    break;
                case DEV_C:
                    dc = "C";
                    break;
                case DEV_CC:
                    dc = "CC";
                    break;
                case DEV_CS:
                    dc = "CS";
                    break;
                case DEV_CTH:
                    dc = "CTH";
                    break;
                // The current-value and set-value kinds share the base counter prefix.
                // ReadDeviceBlock tells them apart by the offset it reads inside each reply
                // record.
                case DEV_CTHC:
                    dc = "CTH";
                    break;
                case DEV_CTHS:
                    dc = "CTH";
                    break;
                case DEV_CTC:
                    dc = "CTC";
                    break;
                case DEV_CTCC:
                    dc = "CTC";
                    break;
                case DEV_CTCS:
                    dc = "CTC";
                    break;
                case DEV_AT:
                    dc = "AT";
                    break;
                case DEV_CM:
                    dc = "CM";
                    break;
                case DEV_VM:
                    dc = "VM";
                    break;
                default:
                    dc = "";
                    break;
            }
            return dc;
        }
        #endregion
    }
}
