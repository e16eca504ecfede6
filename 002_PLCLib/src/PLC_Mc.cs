/*
 * Talks to a PLC over the protocol this class reports as MC3E. It turns text addresses such as
 * D100, X1F or D100.3 into request frames in ASCII or binary form, as IsAscii selects, and reads
 * the replies. SeparateDevice parses an address into a type code, a number and a bit, and
 * JudgeDeviceType derives flags from the type. The block, random and bit methods then build a
 * frame in the shared send buffer _ComInfo.Bufs, send it, receive into _ComInfo.Bufr and check the
 * reply with CheckHeaderData. MakeHeaderAndCommandData must run first for each request, because it
 * clears the send buffer and returns where command data starts. Once a request is under way, the
 * methods store its time in milliseconds in _ComInfo.Elapsed.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;

namespace PLCLib
{
    /// <summary>
    /// The ComClass attribute from Microsoft.VisualBasic exposes the class to COM clients, so its
    /// public members form the interface those clients see.
    /// </summary>
    [ComClass]
    public class PLC_Mc : PLCComm
    {
        /// <summary>
        /// Flags that JudgeDeviceType derives from a device type and bit number. The read, write
        /// and bit methods test them to choose between word access, single-point writes and a
        /// read-modify-write of one register bit.
        /// </summary>
        private struct DeviceCodeType
        {
            /// <summary>
            /// True for types that address single points, such as M or X. For these a word read
            /// returns 16 consecutive points, so the block methods step the device number by 16 per
            /// word.
            /// </summary>
            public bool fBitDev;
            /// <summary>
            /// True for the register types SD, D, W, TN, SN, CN, SW, Z, R and ZR, where the block
            /// methods step the device number by one per word.
            /// </summary>
            public bool fWordDev;
            /// <summary>
            /// True when one bit may be set or cleared: always for point devices, and for registers
            /// only when the address carried a bit suffix such as D100.3.
            /// </summary>
            public bool fBitOK;
            /// <summary>
            /// JudgeDeviceType sets this for every type, so word transfers are allowed on point
            /// devices and registers alike.
            /// </summary>
            public bool fWordOK;
            /// <summary>
            /// When true, the device number goes into ASCII requests as six hexadecimal digits
            /// instead of six decimal digits.
            /// </summary>
            public bool fHex;
        }

        /// <summary>
        /// Internal device type codes 0 to 27. SeparateDevice produces them, and the switches in
        /// JudgeDeviceType, RemakeDevice, GetDeviceCodeAsc and GetDeviceCodeBin select on them.
        /// MIN_DEV and MAX_DEV bound the range that is checked before a request is built.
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
        private const int DEV_SS = 14;
        private const int DEV_SC = 15;
        private const int DEV_SN = 16;
        private const int DEV_CS = 17;
        private const int DEV_CC = 18;
        private const int DEV_CN = 19;
        private const int DEV_SB = 20;
        private const int DEV_SW = 21;
        private const int DEV_S = 22;
        private const int DEV_DX = 23;
        private const int DEV_DY = 24;
        private const int DEV_Z = 25;
        private const int DEV_R = 26;
        private const int DEV_ZR = 27;
        private const int MIN_DEV = DEV_SM;
        private const int MAX_DEV = DEV_ZR;

        /// <summary>
        /// The base constructor runs first, so the port of 5000 set here replaces any port it may
        /// have set in _ComPrm.
        /// </summary>
        public PLC_Mc() : base()
        {
            _ComPrm.Port = 5000;
        }

        /// <summary>
        /// Identity that this driver reports through the PLCComm overrides.
        /// </summary>
        public override VenderNames VenderName => VenderNames.MITSUBISHI;

        public override ProtocolNames ProtocolName => ProtocolNames.MC3E;

        /// <summary>
        /// The property overrides from here through SizeType only forward to PLCComm, so their
        /// storage and any checks live in the base class.
        /// </summary>
        public override bool IsLogging
        {
            get { return base.IsLogging; }

            set { base.IsLogging = value; }
        }

        public override string LogPath
        {
            get { return base.LogPath; }

            set { base.LogPath = value; }
        }

        public override int Timeout
        {
            get { return base.Timeout; }

            set { base.Timeout = value; }
        }

        public override string IPAddress
        {
            get { return base.IPAddress; }

            set { base.IPAddress = value; }
        }

        public override int PortNumber
        {
            get { return base.PortNumber; }

            set { base.PortNumber = value; }
        }

        public override int BindPort
        {
            get { return base.BindPort; }

            set { base.BindPort = value; }
        }

        public override bool IsUdp
        {
            get { return base.IsUdp; }

            set { base.IsUdp = value; }
        }

        public override bool IsAscii
        {
            get { return base.IsAscii; }

            set { base.IsAscii = value; }
        }

        public override int NetworkNumber
        {
            get { return base.NetworkNumber; }

            set { base.NetworkNumber = value; }
        }

        public override int PCNumber
        {
            get { return base.PCNumber; }

            set { base.PCNumber = value; }
        }

        public override int ReqUnitIONumber
        {
            get { return base.ReqUnitIONumber; }

            set { base.ReqUnitIONumber = value; }
        }

        public override int ReqUnitStnNumber
        {
            get { return base.ReqUnitStnNumber; }

            set { base.ReqUnitStnNumber = value; }
        }

        public override int CPUCheckTime
        {
            get { return base.CPUCheckTime; }

            set { base.CPUCheckTime = value; }
        }

        /// <summary>
        /// Selects the chunk limits. 0 or any unlisted value uses the largest limits, 1 halves
        /// them, and 2 uses the smallest, down to one device per request for random reads.
        /// </summary>
        public override int SizeType
        {
            get { return base.SizeType; }

            set { base.SizeType = value; }
        }

        /// <summary>
        /// Reads size consecutive words starting at Device into data[0] to data[size-1], splitting
        /// the range into requests of at most SendSize words. Returns RET_OK, an error code from
        /// the checks or from the send, receive and header helpers, or the PLC's nonzero end code.
        /// Words read by earlier chunks stay in data when a later chunk fails.
        /// </summary>
        public override int ReadDeviceBlock(string Device, int size, ref short[] data)
        {
            if (!IsOpened())
            {
                return RET_NOT_OPENED;
            }
            int DevTyp;
            int SendNum;
            int buf;
            int SendSize;
            DeviceCodeType dt;
            int NumIdx = -1;
            int RecvLen;
            int ResIdx;
            int ResLen;
            short EndCode;
            int ret;
            int SendRet;
            // The address must parse, size must be at least 1 and data must hold at least size
            // entries. Extra entries in a longer array are left alone. A register with a bit
            // suffix also passes, and its whole word is read, because only the type and the number
            // are sent.
            if (!SeparateDevice(Device, out DevTyp, out int DevNum, out int BitNum) || size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }
            dt = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if (!dt.fWordOK || DevTyp < MIN_DEV || DevTyp > MAX_DEV)
            {
                return RET_DEVICE_CODE_ERROR;
            }
            // Words per request. For example, size 2000 with SizeType 0 goes out as three requests
            // of 960, 960 and 80 words, and with SizeType 2 it needs 32 requests, 31 of 64 words
            // and one of 16.
            switch (SizeType)
            {
                case 0:
                    SendSize = 960;
                    break;
                case 1:
                    SendSize = 480;
                    break;
                case 2:
                    SendSize = 64;
                    break;
                default:
                    SendSize = 960;
                    break;
            }

            // Timing starts after validation, so argument errors return without touching
            // _ComInfo.Elapsed. Every later exit stops the watch and stores the milliseconds.
            var sw = System.Diagnostics.Stopwatch.StartNew();

            if (IsAscii)
            {
                // After the length field come CPU timer (4), command (4), subcommand (4), device
                // (8) and count (4), so the ASCII request length is 24. This stays the same for
                // every chunk, so the header is built once.
                NumIdx = MakeHeaderAndCommandData(0x0401, 0x0000, 24, out int _);

                // buf is the next index in data to fill and carries across chunks, so each chunk's
                // words land after the previous ones. The ASCII header is 30 characters, so each
                // chunk writes the device at 30 to 37 and the count at 38 to 41, and sends 42
                // characters.
                buf = 0;
                while (size > 0)
                {
                    // The last chunk takes whatever remains, so SendNum never exceeds SendSize or
                    // the words still to read.
                    if (size < SendSize)
                    {
                        SendNum = size;
                    }
                    else
                    {
                        SendNum = SendSize;
                    }

                    // Each chunk starts writing at NumIdx again and overwrites the previous
                    // chunk's device and count, so the header built before the loop is reused
                    // unchanged.
                    SendRet = NumIdx;
                    SendRet = SetSendBufForDeviceInfoAsc(SendRet, DevTyp, DevNum, dt.fHex);
                    SendRet = SetSendBufForDataInfoAsc(SendRet, (short)SendNum);

                    // SendData receives the frame length, which is the index just past the last
                    // character written.
                    ret = SendData(SendRet);
                    if (ret != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return ret;
                    }

                    // ReceiveWithTimeoutChecking fills _ComInfo.Bufr and reports the byte count
                    // that CheckHeaderData then validates.
                    ret = ReceiveWithTimeoutChecking(out RecvLen);
                    if (ret != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return ret;
                    }

                    // On success, ResIdx points at the first data character and ResLen is the data
                    // length without the end code.
                    ret = CheckHeaderData(RecvLen, out EndCode, out ResIdx, out ResLen);
                    if (ret != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return ret;
                    }

                    // A nonzero end code from the PLC becomes the method's result. Masking with
                    // 0xFFFF makes the short a positive int, so an end code of 0x8000 comes back
                    // as 32768 and not -32768.
                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }


                    // Each word takes four hex characters, so the reply must hold at least 4 *
                    // SendNum data characters. For 10 words ResLen must be 40 or more. A shorter
                    // reply returns RET_RECV_LENGTH_ERROR before any word of this chunk is stored.
                    if (SendNum > ResLen / 4)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }

                    // Each word is four ASCII hex digits parsed as a short. Hex parsing keeps the
                    // 16-bit pattern, so FFFF becomes -1 and 8000 becomes -32768.
                    for (var i = 0; i < SendNum; i++)
                    {
                        data[buf] = short.Parse(((char)_ComInfo.Bufr[ResIdx]).ToString() + ((char)_ComInfo.Bufr[ResIdx + 1]).ToString() + ((char)_ComInfo.Bufr[ResIdx + 2]).ToString() + ((char)_ComInfo.Bufr[ResIdx + 3]).ToString(), System.Globalization.NumberStyles.HexNumber);
                        buf++;
                        ResIdx += 4;
                    }

                    // Point devices pack 16 points per word, so the next chunk starts 16 points
                    // further on for each word read. For example, reading 960 words from M0
                    // continues at M15360, and reading from D0 continues at D960.
                    if (dt.fWordDev)
                    {
                        DevNum += SendNum;
                    }
                    else
                    {
                        DevNum += SendNum * 16;
                    }

                    // size is the caller's argument, counted down in place. The loop ends when it
                    // reaches 0.
                    size -= SendNum;
                }
            }
            else
            {
                // The binary request length is 12: CPU timer 2, command 2, subcommand 2, device 4
                // and count 2.
                NumIdx = MakeHeaderAndCommandData(0x0401, 0x0000, 12, out int _);

                // In binary form the header is 15 bytes. Each chunk writes the 4-byte device at 15
                // to 18 and the 2-byte count at 19 and 20, and sends 21 bytes.
                buf = 0;
                while (size > 0)
                {
                    if (size < SendSize)
                    {
                        SendNum = size;
                    }
                    else
                    {
                        SendNum = SendSize;
                    }

                    SendRet = NumIdx;
                    SendRet = SetSendBufForDeviceInfoBin(SendRet, DevTyp, DevNum);
                    // Writes the word count as two bytes right after the device field.
                    // SetSendBufForDeviceInfoBin has already moved SendRet past the device.
                    CopyMemory(ref _ComInfo.Bufs, SendRet, SendNum, 2);
                    SendRet += 2;

                    ret = SendData(SendRet);
                    if (ret != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return ret;
                    }

                    ret = ReceiveWithTimeoutChecking(out RecvLen);
                    if (ret != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return ret;
                    }

                    ret = CheckHeaderData(RecvLen, out EndCode, out ResIdx, out ResLen);
                    if (ret != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return ret;
                    }

                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }

                    // Binary words are two bytes each, so ResLen must reach 2 * SendNum before the
                    // data is copied.
                    if (SendNum > ResLen / 2)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }

                    for (var i = 0; i < SendNum; i++)
                    {
                        // Copies two reply bytes into one short of data per word, with ResIdx
                        // moving two bytes per word.
                        CopyMemory(ref data[buf], _ComInfo.Bufr, ResIdx);
                        buf++;
                        ResIdx += 2;
                    }

                    if (dt.fWordDev)
                    {
                        DevNum += SendNum;
                    }
                    else
                    {
                        DevNum += SendNum * 16;
                    }

                    size -= SendNum;
                }
            }

            // Reaching this point means every chunk succeeded, and the stored time covers all
            // chunks together.
            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return RET_OK;
        }

        /// <summary>
        /// Writes data[0] to data[size-1] to size consecutive words starting at Device, split into
        /// chunks as in ReadDeviceBlock. Chunks go out in order, so a failure leaves earlier chunks
        /// written on the PLC and later ones untouched. Return codes follow ReadDeviceBlock.
        /// </summary>
        public override int WriteDeviceBlock(string Device, int size, ref short[] data)
        {
            if (!IsOpened())
            {
                return RET_NOT_OPENED;
            }
            int DevTyp;
            int SendNum;
            int buf;
            int SendSize;
            DeviceCodeType dt;
            int NumIdx = -1;
            int DataLenIdx;
            int RecvLen;
            int ResIdx;
            int ResLen;
            short EndCode;
            int ret;
            int SendRet;
            if (!SeparateDevice(Device, out DevTyp, out int DevNum, out int BitNum) || size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }
            dt = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if (!dt.fWordOK || DevTyp < MIN_DEV || DevTyp > MAX_DEV)
            {
                return RET_DEVICE_CODE_ERROR;
            }
            // Same per-request word limits as ReadDeviceBlock: 960, 480 or 64.
            switch (SizeType)
            {
                case 0:
                    SendSize = 960;
                    break;
                case 1:
                    SendSize = 480;
                    break;
                case 2:
                    SendSize = 64;
                    break;
                default:
                    SendSize = 960;
                    break;
            }

            var sw = System.Diagnostics.Stopwatch.StartNew();

            // The header is built once with a zero length. DataLenIdx records where that length
            // sits, so each chunk can patch in its own length, which grows with the number of
            // words.
            NumIdx = MakeHeaderAndCommandData(0x1401, 0x0000, 0x0000, out DataLenIdx);

            if (IsAscii)
            {
                // ret is borrowed as the read position in data across all chunks. buf first counts
                // words within a chunk and then holds each step's result code.
                ret = 0;
                while (size > 0)
                {
                    if (size < SendSize)
                    {
                        SendNum = size;
                    }
                    else
                    {
                        SendNum = SendSize;
                    }

                    // The ASCII request length is the 24 fixed characters plus 4 per
                    // word. For example, 10 words give 24 + 40 = 64.
                    SetSendBufForDataInfoAsc(DataLenIdx, (short)(24 + (SendNum * 4)));

                    SendRet = NumIdx;
                    SendRet = SetSendBufForDeviceInfoAsc(SendRet, DevTyp, DevNum, dt.fHex);
                    SendRet = SetSendBufForDataInfoAsc(SendRet, (short)SendNum);
                    // Appends each value as four hex characters, so a negative short such as -1 is
                    // sent as FFFF.
                    for (buf = 0; buf < SendNum; buf++)
                    {
                        SendRet = SetSendBufForDataInfoAsc(SendRet, data[ret]);
                        ret++;
                    }

                    buf = SendData(SendRet);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    buf = ReceiveWithTimeoutChecking(out RecvLen);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    // The reply to a write carries no data, so only the end code is kept.
                    buf = CheckHeaderData(RecvLen, out EndCode, out _, out _);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }

                    if (dt.fWordDev)
                    {
                        DevNum += SendNum;
                    }
                    else
                    {
                        DevNum += SendNum * 16;
                    }

                    size -= SendNum;
                }
            }
            else
            {
                // The binary frames reuse the same header. Their length field is two bytes at
                // DataLenIdx, which MakeHeaderAndCommandData sets to 7.
                ret = 0;
                while (size > 0)
                {
                    if (size < SendSize)
                    {
                        SendNum = size;
                    }
                    else
                    {
                        SendNum = SendSize;
                    }

                    // The binary request length is the 12 fixed bytes plus 2 per word.
                    // For example, 10 words give 32.
                    CopyMemory(ref _ComInfo.Bufs, DataLenIdx, 12 + (SendNum * 2), 2);

                    SendRet = NumIdx;
                    SendRet = SetSendBufForDeviceInfoBin(SendRet, DevTyp, DevNum);
                    // Word count, then each value as two bytes. A full 960-word chunk sends 21 +
                    // 1920 = 1941 bytes.
                    CopyMemory(ref _ComInfo.Bufs, SendRet, SendNum, 2);
                    SendRet += 2;
                    for (buf = 0; buf < SendNum; buf++)
                    {
                        CopyMemory(ref _ComInfo.Bufs, SendRet, data[ret], 2);
                        ret++;
                        SendRet += 2;
                    }

                    buf = SendData(SendRet);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    buf = ReceiveWithTimeoutChecking(out RecvLen);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    buf = CheckHeaderData(RecvLen, out EndCode, out ResIdx, out ResLen);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }

                    // As in reads, the start address moves by SendNum for registers and by 16 *
                    // SendNum for point devices. Writing 64 words from X0 continues at X400,
                    // because X numbers are hexadecimal and 1024 is 0x400.
                    if (dt.fWordDev)
                    {
                        DevNum += SendNum;
                    }
                    else
                    {
                        DevNum += SendNum * 16;
                    }

                    size -= SendNum;
                }
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return RET_OK;
        }

        /// <summary>
        /// Turns one point or register bit on. A point device goes to WriteBitDevice as a
        /// single-point write. A register bit such as D100.3 is set by reading the whole register,
        /// ORing in the bit and writing the word back.
        /// </summary>
        public override int SetBit(string Device)
        {
            int Ret;
            DeviceCodeType dt;
            if (!SeparateDevice(Device, out int DevTyp, out int _, out int BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }

            // JudgeDeviceType reads only the type and bit arguments, so the value passed for the
            // number does not change the flags.
            dt = JudgeDeviceType(DevTyp, DevTyp, BitNum);
            if (dt.fBitDev)
            {
                return WriteBitDevice(Device, true);
            }
            else if (dt.fBitOK)
            {
                // Split drops the suffix, so D100.3 becomes D100 and ReadDeviceBlock sees a plain
                // register address.
                var d = Microsoft.VisualBasic.Strings.Split(Device, ".");
                var word_device = d[0];
                var tmp = new short[1];

                Ret = ReadDeviceBlock(word_device, 1, ref tmp);
                if (Ret != 0)
                    return Ret;

                // Saves the read's time before WriteDeviceBlock overwrites _ComInfo.Elapsed, then
                // adds it back so that the total covers both requests.
                var time = _ComInfo.Elapsed;

                // For BitNum 3 the mask is 0x0008. For BitNum 15 the cast gives -32768, which
                // still holds only bit 15, so the OR works for every bit from 0 to F.
                short b = 1;
                b = (short)(b << BitNum);
                tmp[0] = (short)(tmp[0] | b);

                Ret = WriteDeviceBlock(word_device, 1, ref tmp);
                _ComInfo.Elapsed += time;
            }
            else
            {
                // A register address without a suffix lands here, because it names no single bit
                // to change.
                return RET_INVALID_ARGUMENT;
            }

            return Ret;
        }

        /// <summary>
        /// Clears one point or register bit, mirroring SetBit. Point devices use WriteBitDevice
        /// with false. Register bits use read, AND with the inverted mask, then write.
        /// </summary>
        public override int ResetBit(string Device)
        {
            int Ret;
            DeviceCodeType dt;

            if (!SeparateDevice(Device, out int DevTyp, out int _, out int BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }

            dt = JudgeDeviceType(DevTyp, DevTyp, BitNum);
            if (dt.fBitDev)
            {
                return WriteBitDevice(Device, false);
            }
            else if (dt.fBitOK)
            {
                var d = Microsoft.VisualBasic.Strings.Split(Device, ".");

                var word_device = d[0];
                var tmp = new short[1];

                Ret = ReadDeviceBlock(word_device, 1, ref tmp);
                if (Ret != 0)
                    return Ret;

                var time = _ComInfo.Elapsed;

                // For BitNum 3 the mask 0x0008 inverts to 0xFFF7, so the AND clears bit 3 and
                // keeps the other fifteen bits.
                short b = 1;
                b = (short)(b << BitNum);
                b = (short)~b;
                tmp[0] = (short)(tmp[0] & b);

                Ret = WriteDeviceBlock(word_device, 1, ref tmp);
                _ComInfo.Elapsed += time;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }

            return Ret;
        }

        /// <summary>
        /// Flips one point or register bit and returns the result of the write. Both paths read the
        /// current state first, so the time left in _ComInfo.Elapsed covers two requests.
        /// </summary>
        public override int InverseBit(string Device)
        {
            int Ret;
            DeviceCodeType dt;
            string dev;
            short[] val = new short[1];
            short b;
            long now;

            if (!SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }

            dt = JudgeDeviceType(DevTyp, DevTyp, BitNum);
            if (dt.fBitDev)
            {
                // Rounds the point number down to the start of its 16-point word and formats it as
                // an address. For M35 this gives M00032, and the bit inside that word is 35 & 0xF
                // = 3. For X1F it gives X0010 with bit F.
                var worddev = dt.fHex ? RemakeDevice(DevTyp, (int)((uint)DevNum & 0xFFFFFFF0u), BitNum, 0) : RemakeDevice(DevTyp, (int)((uint)DevNum / 16u) * 16, BitNum, 0);
                BitNum = DevNum & 0xF;
                Ret = ReadDeviceBlock(worddev, 1, ref val);
                if (Ret != 0)
                {
                    return Ret;
                }

                now = _ComInfo.Elapsed;

                b = 1;
                b = (short)(b << BitNum);
                // A point that reads off is written on, and one that reads on is written off. The
                // write goes through WriteBitDevice, so timer and counter contacts and coils are
                // read but then rejected there.
                if ((val[0] & b) == 0)
                {
                    Ret = WriteBitDevice(Device, true);
                }
                else
                {
                    Ret = WriteBitDevice(Device, false);
                }

                _ComInfo.Elapsed += now;
            }
            else if (dt.fBitOK)
            {
                var d = Microsoft.VisualBasic.Strings.Split(Device, ".");

                dev = d[0];

                Ret = ReadDeviceBlock(dev, 1, ref val);
                if (Ret != 0)
                {
                    return Ret;
                }

                now = _ComInfo.Elapsed;

                b = 1;
                b = (short)(b << BitNum);
                // XOR flips only the chosen bit. For example, 0x00F0 with bit 4 becomes 0x00E0.
                val[0] = (short)(val[0] ^ b);

                Ret = WriteDeviceBlock(dev, 1, ref val);
                _ComInfo.Elapsed += now;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }

            return Ret;
        }

        /// <summary>
        /// Reads one word from each address in DeviceList into the matching slot of data, grouping
        /// up to SendSize addresses per request. The addresses need not be adjacent or share a
        /// type.
        /// </summary>
        public override int ReadDeviceRandom(string[] DeviceList, int size, ref short[] data)
        {
            if (!IsOpened())
            {
                return RET_NOT_OPENED;
            }
            // size must equal DeviceList.Length exactly, while data may still be longer than size.
            if (DeviceList.Length != size || size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }
            int[] DevTyp = new int[size];
            int[] DevNum = new int[size];
            int[] BitNum = new int[size];
            int SendNum;
            int buf;
            int SendSize;
            DeviceCodeType[] dt = new DeviceCodeType[size];
            int NumIdx = -1;
            int DataLenIdx;
            int RecvLen;
            int ResIdx;
            int ResLen;
            short EndCode;
            int ret;
            int TmpPtr = 0;
            int TmpBiP = 0;
            // All addresses are parsed before anything is sent, so one bad entry rejects the whole
            // call. A register with a bit suffix passes, and its whole word is read.
            for (var i = 0; i < size; i++)
            {
                if (!SeparateDevice(DeviceList[i], out DevTyp[i], out DevNum[i], out BitNum[i]))
                {
                    return RET_INVALID_ARGUMENT;
                }

                dt[i] = JudgeDeviceType(DevTyp[i], DevNum[i], BitNum[i]);
                if (!dt[i].fWordOK || DevTyp[i] < MIN_DEV || DevTyp[i] > MAX_DEV)
                {
                    return RET_DEVICE_CODE_ERROR;
                }
            }
            switch (SizeType)
            {
                case 0:
                    SendSize = 192;
                    break;
                case 1:
                    SendSize = 96;
                    break;
                case 2:
                    SendSize = 0;
                    break;
                default:
                    SendSize = 192;
                    break;
            }

            // SizeType 2 sets SendSize to 0, which switches to one ReadDeviceBlock per address.
            // Their times are summed into Elapsed. On failure, the sum up to and including the
            // failing read is stored.
            if (SendSize == 0)
            {
                var wbuf = new short[1];
                long dtime = 0;
                for (var i = 0; i < size; i++)
                {
                    ret = ReadDeviceBlock(DeviceList[i], 1, ref wbuf);
                    data[i] = wbuf[0];
                    dtime += _ComInfo.Elapsed;
                    if (ret != RET_OK)
                    {
                        _ComInfo.Elapsed = dtime;
                        return ret;
                    }
                }
                _ComInfo.Elapsed = dtime;
                return RET_OK;
            }

            var sw = System.Diagnostics.Stopwatch.StartNew();

            // The header is built once with a zero length, and the length at DataLenIdx is patched
            // for each chunk.
            NumIdx = MakeHeaderAndCommandData(0x0403, 0x0000, 0x0000, out DataLenIdx);

            // ret indexes the parsed address arrays and TmpBiP indexes data. Both run on across
            // chunks, so chunk two starts at entry SendSize.
            ResIdx = 0;
            ResLen = 0;
            ret = 0;

            if (IsAscii)
            {
                while (size > 0)
                {
                    if (size < SendSize)
                    {
                        SendNum = size;
                    }
                    else
                    {
                        SendNum = SendSize;
                    }

                    // The ASCII request length is 16 fixed characters: timer 4,
                    // command 4, subcommand 4, and word and double-word counts of 2 each. Each
                    // device adds 8. For example, 5 devices give 56.
                    SetSendBufForDataInfoAsc(DataLenIdx, (short)(16 + (SendNum * 8)));

                    TmpPtr = NumIdx;
                    // The word count and the double-word count are written as two hex characters
                    // each because fbyte is set, so 192 becomes C0. The double-word count is
                    // always 0 here.
                    TmpPtr = SetSendBufForDataInfoAsc(TmpPtr, (short)SendNum, true);
                    TmpPtr = SetSendBufForDataInfoAsc(TmpPtr, 0, true);

                    // Each address adds eight characters, a two-character code and six digits.
                    // Five addresses therefore send 34 + 40 = 74 characters.
                    for (buf = 0; buf < SendNum; buf++)
                    {
                        TmpPtr = SetSendBufForDeviceInfoAsc(TmpPtr, DevTyp[ret], DevNum[ret], dt[ret].fHex);
                        ret++;
                    }

                    buf = SendData(TmpPtr);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    buf = ReceiveWithTimeoutChecking(out RecvLen);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    buf = CheckHeaderData(RecvLen, out EndCode, out ResIdx, out ResLen);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }

                    // The reply must carry one four-character word per requested address.
                    if (SendNum > ResLen / 4)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }

                    for (buf = 0; buf < SendNum; buf++)
                    {
                        // Results come back in request order, so data[TmpBiP] matches
                        // DeviceList[TmpBiP].
                        data[TmpBiP] = short.Parse(((char)_ComInfo.Bufr[ResIdx]).ToString() + ((char)_ComInfo.Bufr[ResIdx + 1]).ToString() +
                            ((char)_ComInfo.Bufr[ResIdx + 2]).ToString() + ((char)_ComInfo.Bufr[ResIdx + 3]).ToString(), System.Globalization.NumberStyles.HexNumber);
                        TmpBiP++;
                        ResIdx += 4;
                    }

                    size -= SendNum;
                }
            }
            else
            {
                while (size > 0)
                {
                    if (size < SendSize)
                    {
                        SendNum = size;
                    }
                    else
                    {
                        SendNum = SendSize;
                    }

                    // Binary length: CPU timer, command and subcommand at 2 bytes each plus two
                    // 1-byte counts make 8, and each address adds 4. Five addresses give 28.
                    CopyMemory(ref _ComInfo.Bufs, DataLenIdx, 8 + (SendNum * 4), 2);

                    TmpPtr = NumIdx;
                    // The word count takes one byte here, which holds the largest SendSize of 192.
                    // The double-word count byte after it is 0.
                    CopyMemory(ref _ComInfo.Bufs, TmpPtr, SendNum, 1);
                    TmpPtr++;
                    CopyMemory(ref _ComInfo.Bufs, TmpPtr, 0, 1);
                    TmpPtr++;

                    for (buf = 0; buf < SendNum; buf++)
                    {
                        TmpPtr = SetSendBufForDeviceInfoBin(TmpPtr, DevTyp[ret], DevNum[ret]);
                        ret++;
                    }

                    buf = SendData(TmpPtr);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    buf = ReceiveWithTimeoutChecking(out RecvLen);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    buf = CheckHeaderData(RecvLen, out EndCode, out ResIdx, out ResLen);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }

                    if (SendNum > ResLen / 2)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }

                    for (buf = 0; buf < SendNum; buf++)
                    {
                        // Copies each two-byte word into the next data slot in address order.
                        CopyMemory(ref data[TmpBiP], _ComInfo.Bufr, ResIdx);
                        TmpBiP++;
                        ResIdx += 2;
                    }

                    size -= SendNum;
                }
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return RET_OK;
        }

        /// <summary>
        /// Writes data[i] to the i-th address in DeviceList, grouping entries into requests of up
        /// to SendSize. Every address is parsed before sending. If a later request fails, entries
        /// from earlier requests are already written.
        /// </summary>
        public override int WriteDeviceRandom(string[] DeviceList, int size, ref short[] data)
        {
            if (!IsOpened())
            {
                return RET_NOT_OPENED;
            }
            if (DeviceList.Length != size || size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }
            int[] DevTyp = new int[size];
            int[] DevNum = new int[size];
            int[] BitNum = new int[size];
            int SendNum;
            int buf;
            int SendSize;
            DeviceCodeType[] dt = new DeviceCodeType[size];
            int NumIdx = -1;
            int DataLenIdx;
            int RecvLen;
            short EndCode;
            int ret;
            int TmpPtr = 0;
            int TmpBiP = 0;
            for (var i = 0; i < size; i++)
            {
                if (!SeparateDevice(DeviceList[i], out DevTyp[i], out DevNum[i], out BitNum[i]))
                {
                    return RET_INVALID_ARGUMENT;
                }

                dt[i] = JudgeDeviceType(DevTyp[i], DevNum[i], BitNum[i]);
                if (!dt[i].fWordOK || DevTyp[i] < MIN_DEV || DevTyp[i] > MAX_DEV)
                {
                    return RET_DEVICE_CODE_ERROR;
                }
            }
            // Sets the largest number of entries per request: 160, 80, or 10 for SizeType 2.
            switch (SizeType)
            {
                case 0:
                    SendSize = 160;
                    break;
                case 1:
                    SendSize = 80;
                    break;
                case 2:
                    SendSize = 10;
                    break;
                default:
                    SendSize = 160;
                    break;
            }

            var sw = System.Diagnostics.Stopwatch.StartNew();

            // The header is built once with a zero length, and each chunk patches its own length
            // at DataLenIdx.
            NumIdx = MakeHeaderAndCommandData(0x1402, 0x0000, 0x0000, out DataLenIdx);

            ret = 0;

            if (IsAscii)
            {
                while (size > 0)
                {
                    if (size < SendSize)
                    {
                        SendNum = size;
                    }
                    else
                    {
                        SendNum = SendSize;
                    }

                    // Each ASCII entry is an 8-character device plus a 4-character value, which is
                    // 12 characters. With 16 fixed characters, 3 entries give 52.
                    SetSendBufForDataInfoAsc(DataLenIdx, (short)(16 + (SendNum * 12)));

                    TmpPtr = NumIdx;
                    // The entry count as two hex characters, then a double-word count of 00.
                    TmpPtr = SetSendBufForDataInfoAsc(TmpPtr, (short)SendNum, true);
                    TmpPtr = SetSendBufForDataInfoAsc(TmpPtr, 0, true);
                    for (buf = 0; buf < SendNum; buf++)
                    {
                        // Each entry is the address followed directly by its value, so addresses
                        // and values alternate in the frame.
                        TmpPtr = SetSendBufForDeviceInfoAsc(TmpPtr, DevTyp[ret], DevNum[ret], dt[ret].fHex);
                        TmpPtr = SetSendBufForDataInfoAsc(TmpPtr, data[TmpBiP]);
                        ret++;
                        TmpBiP++;
                    }

                    buf = SendData(TmpPtr);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    buf = ReceiveWithTimeoutChecking(out RecvLen);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    buf = CheckHeaderData(RecvLen, out EndCode, out _, out _);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }

                    size -= SendNum;
                }
            }
            else
            {
                while (size > 0)
                {
                    if (size < SendSize)
                    {
                        SendNum = size;
                    }
                    else
                    {
                        SendNum = SendSize;
                    }

                    // Binary length is 8 fixed bytes plus 6 per entry, 4 for the address and 2 for
                    // the value. Three entries give 26, and a full 160 give 968.
                    CopyMemory(ref _ComInfo.Bufs, DataLenIdx, 8 + (SendNum * 6), 2);

                    TmpPtr = NumIdx;
                    CopyMemory(ref _ComInfo.Bufs, TmpPtr, SendNum, 1);
                    TmpPtr++;
                    CopyMemory(ref _ComInfo.Bufs, TmpPtr, 0, 1);
                    TmpPtr++;
                    for (buf = 0; buf < SendNum; buf++)
                    {
                        // The address takes 4 bytes and the value the next 2, after which TmpPtr
                        // is ready for the following entry.
                        TmpPtr = SetSendBufForDeviceInfoBin(TmpPtr, DevTyp[ret], DevNum[ret]);
                        CopyMemory(ref _ComInfo.Bufs, TmpPtr, data[TmpBiP], 2);
                        TmpPtr += 2;
                        ret++;
                        TmpBiP++;
                    }

                    buf = SendData(TmpPtr);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    buf = ReceiveWithTimeoutChecking(out RecvLen);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    buf = CheckHeaderData(RecvLen, out EndCode, out _, out _);
                    if (buf != RET_OK)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return buf;
                    }

                    if (EndCode != 0)
                    {
                        sw.Stop();
                        _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                        return EndCode & 0xFFFF;
                    }

                    size -= SendNum;
                }
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return RET_OK;
        }

        /// <summary>
        /// Builds a fresh list describing the 28 device types this class parses, in the same order
        /// as the DEV_ constants. fWordBit is true for exactly the types SeparateDevice accepts
        /// with a bit suffix (SD, D, W, SW, R and ZR). fTC marks the nine timer and counter types,
        /// and fHex marks X, Y, B, W, SB, SW, DX and DY. A new array is built on every call.
        /// </summary>
        public override DeviceInformation[] GetAvailableDeviceInfo()
        {
            List<DeviceInformation> l = new List<DeviceInformation>();
            DeviceInformation d;

            d = new DeviceInformation()
            {
                Name = "SM",
                ComName = "SM",
                Description = "特殊リレー",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "SD",
                ComName = "SD",
                Description = "特殊レジスタ",
                fHex = false,
                fBit = false,
                fWord = true,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            // X and Y take hexadecimal numbers in SeparateDevice, so X1F is point 31, and fHex is
            // set to match.
            d = new DeviceInformation()
            {
                Name = "X",
                ComName = "X",
                Description = "入力リレー",
                fHex = true,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "Y",
                ComName = "Y",
                Description = "出力リレー",
                fHex = true,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "M",
                ComName = "M",
                Description = "内部リレー",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "L",
                ComName = "L",
                Description = "ラッチリレー",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "F",
                ComName = "F",
                Description = "アナンシェータ",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "V",
                ComName = "V",
                Description = "エッジリレー",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "B",
                ComName = "B",
                Description = "リンクリレー",
                fHex = true,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "D",
                ComName = "D",
                Description = "データレジスタ",
                fHex = false,
                fBit = false,
                fWord = true,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "W",
                ComName = "W",
                Description = "リンクレジスタ",
                fHex = true,
                fBit = false,
                fWord = true,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            // The timer types TS, TC and TN, like the other timer and counter entries, carry fTC.
            d = new DeviceInformation()
            {
                Name = "TS",
                ComName = "TS",
                Description = "タイマ 接点",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = true
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "TC",
                ComName = "TC",
                Description = "タイマ コイル",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = true
            };
            l.Add(d);
            // TN, SN and CN are word types with fWordBit false, which matches SeparateDevice
            // refusing a bit suffix on them.
            d = new DeviceInformation()
            {
                Name = "TN",
                ComName = "TN",
                Description = "タイマ 現在値",
                fHex = false,
                fBit = false,
                fWord = true,
                fWordBit = false,
                fDWord = false,
                fTC = true
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "SS",
                ComName = "SS",
                Description = "積算タイマ 接点",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = true
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "SC",
                ComName = "SC",
                Description = "積算タイマ コイル",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = true
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "SN",
                ComName = "SN",
                Description = "積算タイマ 現在値",
                fHex = false,
                fBit = false,
                fWord = true,
                fWordBit = false,
                fDWord = false,
                fTC = true
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "CS",
                ComName = "CS",
                Description = "カウンタ 接点",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = true
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "CC",
                ComName = "CC",
                Description = "カウンタ コイル",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = true
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "CN",
                ComName = "CN",
                Description = "カウンタ 現在値",
                fHex = false,
                fBit = false,
                fWord = true,
                fWordBit = false,
                fDWord = false,
                fTC = true
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "SB",
                ComName = "SB",
                Description = "リンク特殊リレー",
                fHex = true,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "SW",
                ComName = "SW",
                Description = "リンク特殊レジスタ",
                fHex = true,
                fBit = false,
                fWord = true,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "S",
                ComName = "S",
                Description = "ステップリレー",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "DX",
                ComName = "DX",
                Description = "ダイレクト入力リレー",
                fHex = true,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "DY",
                ComName = "DY",
                Description = "ダイレクト出力リレー",
                fHex = true,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            // Z is the one word type outside the timer and counter group with fWordBit false, and
            // SeparateDevice refuses Z with a suffix.
            d = new DeviceInformation()
            {
                Name = "Z",
                ComName = "Z",
                Description = "インデックスレジスタ",
                fHex = false,
                fBit = false,
                fWord = true,
                fWordBit = false,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "R",
                ComName = "R",
                Description = "ファイルレジスタ(バンク)",
                fHex = false,
                fBit = false,
                fWord = true,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            l.Add(d);
            d = new DeviceInformation()
            {
                Name = "ZR",
                ComName = "ZR",
                Description = "ファイルレジスタ(連番)",
                fHex = false,
                fBit = false,
                fWord = true,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            l.Add(d);

            return l.ToArray();
        }

        /// <summary>
        /// Parses an address such as D100, x1f, TS5 or D100.A into a DEV_ type, a device number and
        /// a bit number, which is -1 when there is no suffix. Returns false for anything it cannot
        /// parse, including any exception thrown while slicing or parsing. The out values are set
        /// to 0 first, so a false result may leave partly parsed values behind.
        /// </summary>
        internal override bool SeparateDevice(string Device, out int DevTyp, out int DevNum, out int BitNum)
        {
            DevTyp = 0;
            DevNum = 0;
            BitNum = 0;
            try
            {
                var s = Microsoft.VisualBasic.Strings.Split(Device, ".");
                bool bdev;
                // No dot means a plain address and one dot means a suffix. Two or more dots, as in
                // D1.2.3, return false.
                switch (s.Length)
                {
                    case 1:
                        {
                            bdev = false;
                            break;
                        }
                    case 2:
                        {
                            bdev = true;
                            break;
                        }
                    default:
                        {
                            return false;
                        }
                }

                // Upper-casing first makes x1f and X1F equivalent, and the same holds for the hex
                // digits.
                s[0] = s[0].ToUpper();
                switch (s[0].Substring(0, 1))
                {
                    case "X":
                        {
                            {
                                DevTyp = DEV_X;
                                // X, Y, B, W and the DX, DY, SB and SW forms take hexadecimal
                                // numbers, so X1F gives 31. The others are decimal, so M1F fails
                                // to parse and returns false.
                                DevNum = int.Parse(s[0].Substring(1), System.Globalization.NumberStyles.HexNumber);
                                break;
                            }
                        }

                    case "Y":
                        {
                            {
                                DevTyp = DEV_Y;
                                DevNum = int.Parse(s[0].Substring(1), System.Globalization.NumberStyles.HexNumber);
                                break;
                            }
                        }

                    case "M":
                        {
                            {
                                DevTyp = DEV_M;
                                DevNum = int.Parse(s[0].Substring(1));
                                break;
                            }
                        }

                    case "L":
                        {
                            {
                                DevTyp = DEV_L;
                                DevNum = int.Parse(s[0].Substring(1));
                                break;
                            }
                        }

                    case "F":
                        {
                            {
                                DevTyp = DEV_F;
                                DevNum = int.Parse(s[0].Substring(1));
                                break;
                            }
                        }

                    case "V":
                        {
                            {
                                DevTyp = DEV_V;
                                DevNum = int.Parse(s[0].Substring(1));
                                break;
                            }
                        }

                    case "B":
                        {
                            {
                                DevTyp = DEV_B;
                                DevNum = int.Parse(s[0].Substring(1), System.Globalization.NumberStyles.HexNumber);
                                break;
                            }
                        }

                    case "W":
                        {
                            {
                                DevTyp = DEV_W;
                                DevNum = int.Parse(s[0].Substring(1), System.Globalization.NumberStyles.HexNumber);
                                break;
                            }
                        }

                    case "R":
                        {
                            {
                                DevTyp = DEV_R;
                                DevNum = int.Parse(s[0].Substring(1));
                                break;
                            }
                        }

                    case "D":
                        {
                            // D is checked for a second letter X or Y before it falls back to a
                            // data register, so DX10 gives DEV_DX with number 16 and D10 gives
                            // DEV_D with number 10. A lone D makes Substring(1, 1) throw, which
                            // ends in false.
                            switch (s[0].Substring(1, 1))
                            {
                                case "X":
                                    {
                                        {
                                            DevTyp = DEV_DX;
                                            DevNum = int.Parse(s[0].Substring(2), System.Globalization.NumberStyles.HexNumber);
                                            break;
                                        }
                                    }

                                case "Y":
                                    {
                                        {
                                            DevTyp = DEV_DY;
                                            DevNum = int.Parse(s[0].Substring(2), System.Globalization.NumberStyles.HexNumber);
                                            break;
                                        }
                                    }

                                default:
                                    {
                                        {
                                            DevTyp = DEV_D;
                                            DevNum = int.Parse(s[0].Substring(1));
                                            break;
                                        }
                                    }
                            }

                            break;
                        }

                    case "T":
                        {
                            // A T not followed by S, C or N is read as TS, so T5 and TS5 give the
                            // same result.
                            switch (s[0].Substring(1, 1))
                            {
                                case "S":
                                    {
                                        {
                                            DevTyp = DEV_TS;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                case "C":
                                    {
                                        {
                                            DevTyp = DEV_TC;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                case "N":
                                    {
                                        {
                                            DevTyp = DEV_TN;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                default:
                                    {
                                        {
                                            DevTyp = DEV_TS;
                                            DevNum = int.Parse(s[0].Substring(1));
                                            break;
                                        }
                                    }
                            }

                            break;
                        }

                    case "S":
                        {
                            // After S, the second letter selects SM, SD, SS, SC, SN, SB or SW.
                            // Anything else, such as the digit in S10, gives the S type with the
                            // number after the first letter.
                            switch (s[0].Substring(1, 1))
                            {
                                case "M":
                                    {
                                        {
                                            DevTyp = DEV_SM;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                case "D":
                                    {
                                        {
                                            DevTyp = DEV_SD;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                case "S":
                                    {
                                        {
                                            DevTyp = DEV_SS;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                case "C":
                                    {
                                        {
                                            DevTyp = DEV_SC;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                case "N":
                                    {
                                        {
                                            DevTyp = DEV_SN;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                case "B":
                                    {
                                        {
                                            DevTyp = DEV_SB;
                                            DevNum = int.Parse(s[0].Substring(2), System.Globalization.NumberStyles.HexNumber);
                                            break;
                                        }
                                    }

                                case "W":
                                    {
                                        {
                                            DevTyp = DEV_SW;
                                            DevNum = int.Parse(s[0].Substring(2), System.Globalization.NumberStyles.HexNumber);
                                            break;
                                        }
                                    }

                                default:
                                    {
                                        {
                                            DevTyp = DEV_S;
                                            DevNum = int.Parse(s[0].Substring(1));
                                            break;
                                        }
                                    }
                            }

                            break;
                        }

                    case "C":
                        {
                            // A C not followed by S, C or N is read as CS, so C5 and CS5 match, as
                            // with T.
                            switch (s[0].Substring(1, 1))
                            {
                                case "S":
                                    {
                                        {
                                            DevTyp = DEV_CS;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                case "C":
                                    {
                                        {
                                            DevTyp = DEV_CC;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                case "N":
                                    {
                                        {
                                            DevTyp = DEV_CN;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                default:
                                    {
                                        {
                                            DevTyp = DEV_CS;
                                            DevNum = int.Parse(s[0].Substring(1));
                                            break;
                                        }
                                    }
                            }

                            break;
                        }

                    case "Z":
                        {
                            // ZR10 gives DEV_ZR 10, and both ZZ3 and Z3 give DEV_Z 3.
                            switch (s[0].Substring(1, 1))
                            {
                                case "R":
                                    {
                                        {
                                            DevTyp = DEV_ZR;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                case "Z":
                                    {
                                        {
                                            DevTyp = DEV_Z;
                                            DevNum = int.Parse(s[0].Substring(2));
                                            break;
                                        }
                                    }

                                default:
                                    {
                                        {
                                            DevTyp = DEV_Z;
                                            DevNum = int.Parse(s[0].Substring(1));
                                            break;
                                        }
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            return false;
                        }
                }
                // Negative numbers are refused. M-5 parses to -5 and fails here, and hex parsing
                // turns FFFFFFFF into -1, which fails too.
                if (DevNum < 0)
                {
                    return false;
                }
                if (DEV_SM <= DevTyp & DevTyp <= DEV_ZR)
                {
                    {
                        // Only these six register types accept a bit suffix. The suffix is one hex
                        // digit from 0 to F, so D100.A gives bit 10, and D100.10 parses to 16 and
                        // is refused.
                        if (DevTyp == DEV_SD || DevTyp == DEV_D || DevTyp == DEV_W || DevTyp == DEV_SW || DevTyp == DEV_R || DevTyp == DEV_ZR)
                        {
                            if (bdev)
                            {
                                BitNum = int.Parse(s[1], System.Globalization.NumberStyles.HexNumber);
                                if (BitNum < 0 | BitNum > 0xF)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                BitNum = -1;
                            }
                        }
                        else
                        {
                            // Any other type with a suffix, such as M10.1 or TN5.0, returns false.
                            if (bdev)
                            {
                                return false;
                            }
                            else
                            {
                                BitNum = -1;
                            }
                        }

                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True for the point device types whatever their number, and for registers only when a bit
        /// suffix was given. So D100.3 counts as a bit device and D100 does not. Unparseable
        /// addresses give false.
        /// </summary>
        public override bool IsBitDevice(string Device)
        {
            if (SeparateDevice(Device, out int DevTyp, out int _, out int BitNum))
            {
                switch (DevTyp)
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
                    case DEV_SS:
                    case DEV_SC:
                    case DEV_CS:
                    case DEV_CC:
                    case DEV_SB:
                    case DEV_S:
                    case DEV_DX:
                    case DEV_DY:
                        {
                            return true;
                        }

                    default:
                        {
                            if (BitNum != -1)
                            {
                                return true;
                            }

                            break;
                        }
                }
            }

            return false;
        }

        /// <summary>
        /// True only for register types without a suffix. Point devices such as M0 give false even
        /// though word access to them is allowed, which IsWordAvailable reports.
        /// </summary>
        public override bool IsWordDevice(string Device)
        {
            if (SeparateDevice(Device, out int DevTyp, out int _, out int BitNum))
            {
                switch (DevTyp)
                {
                    case DEV_SD:
                    case DEV_D:
                    case DEV_W:
                    case DEV_TN:
                    case DEV_SN:
                    case DEV_CN:
                    case DEV_SW:
                    case DEV_Z:
                    case DEV_R:
                    case DEV_ZR:
                        {
                            if (BitNum == -1)
                            {
                                return true;
                            }

                            break;
                        }
                }
            }

            return false;
        }

        /// <summary>
        /// Word registers qualify without a suffix. A bit device qualifies only when its number is
        /// a multiple of 16 (the low four bits must be zero), because only then
        /// does it start a packed word. For example, M32 qualifies and M33 does not. An unparseable
        /// address gives false.
        /// </summary>
        public override bool IsWordAvailable(string Device)
        {
            if (SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                switch (DevTyp)
                {
                    case DEV_SD:
                    case DEV_D:
                    case DEV_W:
                    case DEV_TN:
                    case DEV_SN:
                    case DEV_CN:
                    case DEV_SW:
                    case DEV_Z:
                    case DEV_R:
                    case DEV_ZR:
                        {
                            if (BitNum == -1)
                            {
                                return true;
                            }

                            break;
                        }

                    default:
                        {
                            // The test runs on the parsed value, so for hex-numbered X, X10 (16)
                            // qualifies and X8 does not.
                            if ((DevNum & 0x0F) == 0)
                            {
                                return true;
                            }

                            break;
                        }
                }
            }

            return false;
        }

        /// <summary>
        /// Rewrites an address in this class's fixed format, optionally moved by Offset, or returns
        /// an empty string if it does not parse. For example, m5 with Offset 3 becomes M00008, and
        /// x1f becomes X001F.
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
        /// As RemakeDevice, but Offset counts words. For bit devices and register bits each word is
        /// 16 points, so M0 with offset 2 becomes M00032 and D100.3 becomes D00102.3.
        /// </summary>
        public override string RemakeDeviceWord(string Device, int Offset)
        {
            if (!SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                return "";
            }

            var dt = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if (dt.fBitDev || BitNum >= 0)
            {
                // DEV_SN has the value 16, the number of points in one word, so this scales the
                // word offset to points.
                Offset *= DEV_SN;
            }

            return RemakeDevice(DevTyp, DevNum, BitNum, Offset);
        }

        /// <summary>
        /// Maps an address to the word that holds it. Point devices round down to a multiple of 16,
        /// so M35 becomes M00032 and X1F becomes X0010. Registers lose any suffix, so D100.3
        /// becomes D00100. Unparseable input gives an empty string.
        /// </summary>
        public override string AdjustWordDevice(string Device)
        {
            if (!SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                return "";
            }
            var dt = JudgeDeviceType(DevTyp, DevNum, BitNum);
            if (dt.fBitDev)
            {
                DevNum &= ~0xF;
            }
            else
            {
                BitNum = -1;
            }

            return RemakeDevice(DevTyp, DevNum, BitNum, 0);
        }

        /// <summary>
        /// Defaults come out in the formatted style, M00000 here and D00000 below.
        /// </summary>
        public override string GetDefaultBitDevice()
        {
            return this.RemakeDevice("M0", 0);
        }

        public override string GetDefaultWordDevice()
        {
            return this.RemakeDevice("D0", 0);
        }

        /// <summary>
        /// Gives the mask of the addressed bit within its word. D100.A gives 0x400. A point device
        /// uses the low four bits of its number, so M35 gives 0x8. A register without a suffix and
        /// an unparseable address both give 1.
        /// </summary>
        public override int GetBitMaskData(string Device)
        {
            DeviceCodeType dt;
            if (!SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                return 0x1;
            }
            dt = JudgeDeviceType(DevTyp, DevTyp, BitNum);

            if (BitNum >= 0)
            {
                return 0x1 << BitNum;
            }
            else
            {
                return dt.fBitDev ? 0x1 << (DevNum & 0xF) : 0x1;
            }
        }

        /// <summary>
        /// Classifies a type into DeviceCodeType flags. The first switch separates point devices
        /// from registers, and a register becomes bit-capable only when bit is not -1. The second
        /// switch marks the types whose numbers go into ASCII requests in hex.
        /// </summary>
        private static DeviceCodeType JudgeDeviceType(int typ, int num, int bit)
        {
            DeviceCodeType dt = new DeviceCodeType();
            switch (typ)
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
                case DEV_SS:
                case DEV_SC:
                case DEV_CS:
                case DEV_CC:
                case DEV_SB:
                case DEV_S:
                case DEV_DX:
                case DEV_DY:
                    {
                        dt.fBitDev = true;
                        dt.fBitOK = true;
                        dt.fWordOK = true;
                        break;
                    }

                default:
                    {
                        // SD, D, W, TN, SN, CN, SW, Z, R, ZR
                        dt.fWordDev = true;
                        if (bit != -1)
                        {
                            dt.fBitOK = true;
                        }
                        dt.fWordOK = true;
                        break;
                    }
            }

            switch (typ)
            {
                case DEV_X:
                case DEV_Y:
                case DEV_B:
                case DEV_W:
                case DEV_SB:
                case DEV_SW:
                case DEV_DX:
                case DEV_DY:
                    {
                        dt.fHex = true;
                        break;
                    }

                case DEV_ZR:
                    {
                        dt.fHex = true;
                        break;
                    }
            }

            return dt;
        }

        /// <summary>
        /// Clears the whole send buffer, writes the frame header and command, and returns the index
        /// where command data starts: 30 in ASCII form and 15 in binary. ReqLen goes into the
        /// length field and DataLenIdx reports where that field is, so callers with a variable
        /// length can pass 0 and patch it later. The ASCII form takes route values from the public
        /// properties, and the binary form takes them from the _RoutePrm fields.
        /// </summary>
        private int MakeHeaderAndCommandData(short Cmd, short SubCmd, short ReqLen, out int DataLenIdx)
        {
            Array.Clear(_ComInfo.Bufs, 0, _ComInfo.Bufs.Length);
            int Idx;
            if (IsAscii)
            {
                // Each value is padded to a fixed hex width, so NetworkNumber 0 gives 00 and
                // ReqLen 24 gives 0018.
                string cmd_str = "5000" + NetworkNumber.ToString("X2") + PCNumber.ToString("X2") + ReqUnitIONumber.ToString("X4") + ReqUnitStnNumber.ToString("X2") + ReqLen.ToString("X4") + CPUCheckTime.ToString("X4") + Cmd.ToString("X4") + SubCmd.ToString("X4");
                // The length field comes after "5000" (4) plus 2+2+4+2 route characters, at 14,
                // so callers can patch it in place.
                DataLenIdx = 14;
                Idx = cmd_str.Length;
                for (var s = 0; s < cmd_str.Length; s++)
                {
                    // Strings.Asc gives each character's code, stored as one byte per character.
                    _ComInfo.Bufs[s] = (byte)Strings.Asc(cmd_str.Substring(s, 1));
                }
            }
            else
            {
                // Binary layout: two subheader bytes, network, PC, two-byte request I/O and
                // station, then the two-byte length at index 7, followed by CPU timer, command and
                // subcommand, ending at 15.
                Idx = 0;
                _ComInfo.Bufs[0] = 80;
                _ComInfo.Bufs[1] = 0;
                Idx += 2;
                CopyMemory(ref _ComInfo.Bufs, Idx, _RoutePrm.Network, 1);
                Idx += 1;
                CopyMemory(ref _ComInfo.Bufs, Idx, _RoutePrm.PC, 1);
                Idx += 1;
                CopyMemory(ref _ComInfo.Bufs, Idx, _RoutePrm.RequestIO, 2);
                Idx += 2;
                CopyMemory(ref _ComInfo.Bufs, Idx, _RoutePrm.RequestSTN, 1);
                Idx += 1;
                DataLenIdx = Idx;
                CopyMemory(ref _ComInfo.Bufs, Idx, ReqLen, 2);
                Idx += 2;
                CopyMemory(ref _ComInfo.Bufs, Idx, _RoutePrm.CPUCheck, 2);
                Idx += 2;
                CopyMemory(ref _ComInfo.Bufs, Idx, Cmd, 2);
                Idx += 2;
                CopyMemory(ref _ComInfo.Bufs, Idx, SubCmd, 2);
                Idx += 2;
            }
            return Idx;
        }

        /// <summary>
        /// Writes an address at idx as ASCII characters: the two-character code, then at least six
        /// digits in hex or decimal as fHex says. D100 gives D*000100 and X1F gives X*00001F. The
        /// number is first masked to its low 24 bits. Returns the index after the last character,
        /// which is idx + 8 when the number fits in six digits.
        /// </summary>
        private int SetSendBufForDeviceInfoAsc(int idx, int typ, int num, bool fHex)
        {
            string buf;
            if (fHex)
            {
                buf = GetDeviceCodeAsc(typ) + ((uint)num & 0xFFFFFF).ToString("X6");
            }
            else
            {
                buf = GetDeviceCodeAsc(typ) + ((uint)num & 0xFFFFFF).ToString("D6");
            }

            int ResIdx = 0;
            for (var I = 0; I < buf.Length; I++)
            {
                _ComInfo.Bufs[idx + ResIdx] = (byte)(Strings.Asc(buf.Substring(I, 1)));
                ResIdx++;
            }

            return idx + ResIdx;
        }

        /// <summary>
        /// Writes a short at idx as four hex characters, or with fbyte only the last two, and
        /// returns the index after them. 5 gives 0005, or 05 with fbyte, and -1 gives FFFF. Callers
        /// also use it to patch the length field in place and ignore the result.
        /// </summary>
        private int SetSendBufForDataInfoAsc(int idx, short data, bool fbyte = false)
        {
            string buf;
            if (!fbyte)
            {
                buf = data.ToString("X4");
            }
            else
            {
                buf = Strings.Right(data.ToString("X4"), 2);
            }

            int ResIdx = 0;
            for (var I = 0; I < buf.Length; I++)
            {
                _ComInfo.Bufs[idx + ResIdx] = (byte)(Strings.Asc(buf.Substring(I, 1)));
                ResIdx++;
            }

            return idx + ResIdx;
        }

        /// <summary>
        /// Binary address: the number is copied as four bytes, then the fourth byte is replaced by
        /// the device code, leaving a three-byte number and a one-byte code. Returns idx + 4.
        /// </summary>
        private int SetSendBufForDeviceInfoBin(int idx, int typ, int num)
        {
            CopyMemory(ref _ComInfo.Bufs, idx, num, 4);
            _ComInfo.Bufs[idx + 3] = GetDeviceCodeBin(typ);
            return idx + 4;
        }

        /// <summary>
        /// Checks the reply in _ComInfo.Bufr and extracts the end code, the data start and the data
        /// length. ResIdx stays 0 when the reply ends right after the end code, so callers compare
        /// against ResLen before reading data. Any exception while reading or parsing becomes
        /// RET_HEADER_INFO_ERROR.
        /// </summary>
        private int CheckHeaderData(int RecvLen, out short EndCode, out int ResIdx, out int ResLen)
        {
            int ret;

            int tmp_idx = 0;
            EndCode = 0;
            ResIdx = 0;
            ResLen = 0;

            try
            {
                if (IsAscii)
                {
                    // The shortest ASCII reply is 22 characters. That is "D000" (4),
                    // the route fields (10), the length field (4) and the end code (4). Anything
                    // shorter cannot hold an end code, so indexing stops here.
                    if (RecvLen < 22)
                    {
                        return RET_RECV_LENGTH_ERROR;
                    }

                    // The first four characters must be the ASCII reply subheader. Anything else
                    // is a header error.
                    if (_ComInfo.Bufr[0] != 0x44 || _ComInfo.Bufr[1] != 0x30 || _ComInfo.Bufr[2] != 0x30 || _ComInfo.Bufr[3] != 0x30)
                    {
                        return RET_HEADER_INFO_ERROR;
                    }

                    tmp_idx += 4;
                    // Skips network (2), PC (2), request I/O (4) and station (2) to reach the length
                    // field at character 14.
                    tmp_idx += 10;
                    // The length field also counts the end code, so 4 is taken off. A reply to a
                    // two-word read has length 12, which gives ResLen 8.
                    ResLen = short.Parse(((char)_ComInfo.Bufr[tmp_idx]).ToString() +
                                         ((char)_ComInfo.Bufr[tmp_idx + 1]).ToString() +
                                         ((char)_ComInfo.Bufr[tmp_idx + 2]).ToString() +
                                         ((char)_ComInfo.Bufr[tmp_idx + 3]).ToString(), System.Globalization.NumberStyles.HexNumber) - 4;
                    tmp_idx += 4;

                    EndCode = short.Parse(((char)_ComInfo.Bufr[tmp_idx]).ToString() +
                                          ((char)_ComInfo.Bufr[tmp_idx + 1]).ToString() +
                                          ((char)_ComInfo.Bufr[tmp_idx + 2]).ToString() +
                                          ((char)_ComInfo.Bufr[tmp_idx + 3]).ToString(), System.Globalization.NumberStyles.HexNumber);
                    tmp_idx += 4;

                    // Data starts at 22, but only when the reply goes on past the end code.
                    if (RecvLen > tmp_idx)
                    {
                        ResIdx = tmp_idx;
                    }
                }
                else
                {
                    short tmpValue = 0;
                    // The shortest binary reply is 11 bytes. That is the 2-byte
                    // subheader, 5 route bytes, the 2-byte length and the 2-byte end code.
                    if (RecvLen < 11)
                    {
                        return RET_RECV_LENGTH_ERROR;
                    }

                    // The binary reply must open with the two subheader bytes 0xD0 and 0x00.
                    if (_ComInfo.Bufr[tmp_idx] != 0xD0 || _ComInfo.Bufr[tmp_idx + 1] != 0x00)
                    {
                        return RET_HEADER_INFO_ERROR;
                    }

                    tmp_idx += 2;
                    tmp_idx += 5;
                    CopyMemory(ref tmpValue, _ComInfo.Bufr, tmp_idx);
                    // The 2-byte end code is taken off, so a two-word read reply with length 6
                    // gives ResLen 4, and the data starts at 11.
                    ResLen = tmpValue - 2;
                    tmp_idx += 2;
                    CopyMemory(ref tmpValue, _ComInfo.Bufr, tmp_idx);
                    EndCode = tmpValue;
                    tmp_idx += 2;

                    if (RecvLen > tmp_idx)
                    {
                        ResIdx = tmp_idx;
                    }
                }

                ret = RET_OK;
            }
            catch
            {
                ret = RET_HEADER_INFO_ERROR;
            }

            return ret;
        }

        /// <summary>
        /// Writes a single point on or off with a one-point request in bit units. Only point device
        /// types outside the TS to CC range are accepted, so M, X or B points work while TS5
        /// returns RET_DEVICE_CODE_ERROR. Returns RET_OK, a helper's error code or the PLC end
        /// code.
        /// </summary>
        private int WriteBitDevice(string Device, bool fset)
        {
            if (!IsOpened())
            {
                return RET_NOT_OPENED;
            }

            short EndCode;
            short tmp;
            DeviceCodeType dt;
            int rev;
            var sw = System.Diagnostics.Stopwatch.StartNew();
            if (!SeparateDevice(Device, out int DevTyp, out int DevNum, out int BitNum))
            {
                return RET_INVALID_ARGUMENT;
            }

            dt = JudgeDeviceType(DevTyp, DevTyp, BitNum);
            // DEV_TS through DEV_CC are types 11 to 18. The point types in that range are TS, TC,
            // SS, SC, CS and CC.
            if (!dt.fBitDev || DevTyp < MIN_DEV || DevTyp > MAX_DEV || DEV_TS <= DevTyp && DevTyp <= DEV_CC)
            {
                return RET_DEVICE_CODE_ERROR;
            }

            int NumIdx;
            int RecvLen;
            int tmpPtr;
            int ResIdx;
            int ResLen;
            if (IsAscii)
            {
                // The request length is 25: the 24 fixed ASCII characters plus one character for
                // the point value.
                tmpPtr = MakeHeaderAndCommandData(0x1401, 0x0001, 25, out int _);
                // ASCII frame: a 30-character header, an 8-character address, a count of 0001,
                // then one character, 1 for on or 0 for off, for 43 characters in all.
                tmpPtr = SetSendBufForDeviceInfoAsc(tmpPtr, DevTyp, DevNum, dt.fHex);
                tmpPtr = SetSendBufForDataInfoAsc(tmpPtr, 1);
                if (fset)
                {
                    _ComInfo.Bufs[tmpPtr] = 0x31;
                }
                else
                {
                    _ComInfo.Bufs[tmpPtr] = 0x30;
                }

                tmpPtr++;
                rev = SendData(tmpPtr);
                if (rev != RET_OK)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return rev;
                }

                rev = ReceiveWithTimeoutChecking(out RecvLen);
                if (rev != RET_OK)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return rev;
                }

                rev = CheckHeaderData(RecvLen, out EndCode, out ResIdx, out ResLen);
                if (rev != RET_OK)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return rev;
                }

                if (EndCode != 0)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return EndCode & 0xFFFF;
                }
            }
            else
            {
                // The request length is 13: the 12 fixed binary bytes plus one byte for the point
                // value.
                tmpPtr = MakeHeaderAndCommandData(0x1401, 0x0001, 13, out int _);
                // Binary frame: a 15-byte header, a 4-byte address, a 2-byte count of 1 and one
                // value byte, for 22 bytes in all.
                tmpPtr = SetSendBufForDeviceInfoBin(tmpPtr, DevTyp, DevNum);
                tmp = 1;
                CopyMemory(ref _ComInfo.Bufs, tmpPtr, tmp, 2);
                tmpPtr += 2;
                if (fset)
                {
                    // In binary bit mode a byte carries two points in its two nibbles, and the
                    // first point is the upper one. 0x10 turns on the single point
                    // sent.
                    _ComInfo.Bufs[tmpPtr] = 0x10;
                }
                else
                {
                    _ComInfo.Bufs[tmpPtr] = 0;
                }

                tmpPtr++;
                rev = SendData(tmpPtr);
                if (rev != RET_OK)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return rev;
                }

                rev = ReceiveWithTimeoutChecking(out RecvLen);
                if (rev != RET_OK)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return rev;
                }

                rev = CheckHeaderData(RecvLen, out EndCode, out NumIdx, out ResLen);
                if (rev != RET_OK)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return rev;
                }

                if (EndCode != 0)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return EndCode & 0xFFFF;
                }
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;
            return RET_OK;
        }

        /// <summary>
        /// Formats a type, number and bit as address text. With no bit, Offset is added to the
        /// number directly. With a bit, Offset counts bits and carries into the register number.
        /// Widths are minimums, so M123456 keeps all six digits. A negative result or an unknown
        /// type gives an empty string.
        /// </summary>
        private static string RemakeDevice(int DevTyp, int DevNum, int BitNum, int Offset)
        {
            int TmpNum;
            string ret;
            if (BitNum < 0)
            {
                TmpNum = DevNum + Offset;
                if (TmpNum < 0)
                {
                    return "";
                }
                // Hex-numbered types use four hex digits. M, D and R use five decimal digits, Z
                // two, ZR six and the rest four.
                switch (DevTyp)
                {
                    case DEV_SM: // SM
                        {
                            ret = "SM" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_SD: // SD
                        {
                            ret = "SD" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_X: // X
                        {
                            ret = "X" + TmpNum.ToString("X4");
                            break;
                        }

                    case DEV_Y: // Y
                        {
                            ret = "Y" + TmpNum.ToString("X4");
                            break;
                        }

                    case DEV_M: // M
                        {
                            ret = "M" + TmpNum.ToString("D5");
                            break;
                        }

                    case DEV_L: // L
                        {
                            ret = "L" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_F: // F
                        {
                            ret = "F" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_V: // V
                        {
                            ret = "V" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_B: // B
                        {
                            ret = "B" + TmpNum.ToString("X4");
                            break;
                        }

                    case DEV_D: // D
                        {
                            ret = "D" + TmpNum.ToString("D5");
                            break;
                        }

                    case DEV_W: // W
                        {
                            ret = "W" + TmpNum.ToString("X4");
                            break;
                        }

                    case DEV_TS: // TS
                        {
                            ret = "TS" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_TC: // TC
                        {
                            ret = "TC" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_TN: // TN
                        {
                            ret = "TN" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_SS: // SS
                        {
                            ret = "SS" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_SC: // SC
                        {
                            ret = "SC" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_SN: // SN
                        {
                            ret = "SN" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_CS: // CS
                        {
                            ret = "CS" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_CC: // CC
                        {
                            ret = "CC" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_CN: // CN
                        {
                            ret = "CN" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_SB: // SB
                        {
                            ret = "SB" + TmpNum.ToString("X4");
                            break;
                        }

                    case DEV_SW: // SW
                        {
                            ret = "SW" + TmpNum.ToString("X4");
                            break;
                        }

                    case DEV_S: // S
                        {
                            ret = "S" + TmpNum.ToString("D4");
                            break;
                        }

                    case DEV_DX: // DX
                        {
                            ret = "DX" + TmpNum.ToString("X4");
                            break;
                        }

                    case DEV_DY: // DY
                        {
                            ret = "DY" + TmpNum.ToString("X4");
                            break;
                        }

                    case DEV_Z: // Z
                        {
                            ret = "Z" + TmpNum.ToString("D2");
                            break;
                        }

                    case DEV_R: // R
                        {
                            ret = "R" + TmpNum.ToString("D5");
                            break;
                        }

                    case DEV_ZR: // ZR
                        {
                            ret = "ZR" + TmpNum.ToString("D6");
                            break;
                        }

                    default:
                        {
                            ret = "";
                            break;
                        }
                }
                return ret;
            }
            else
            {
                // Carries bits into words. For D100.E with Offset 3, 14 + 3 = 17, which is one
                // word on and bit 1, giving D00101.1.
                TmpNum = (BitNum + Offset) / 16;
                var tmpBitNum = (BitNum + Offset) % 16;
                // C# division truncates toward zero, so a negative sum needs a borrow. For D100.0
                // with Offset -1, -1 / 16 is 0 and -1 % 16 is -1, which becomes word -1 and bit
                // 15, giving D00099.F.
                if (tmpBitNum < 0)
                {
                    TmpNum--;
                    tmpBitNum += 16;
                }

                TmpNum += DevNum;
                if (TmpNum < 0)
                {
                    return "";
                }

                // Only the six suffix-capable register types have a bit form, and any other type
                // with a bit gives an empty string. The bit is written as one hex digit.
                switch (DevTyp)
                {
                    case DEV_SD: // SD
                        {
                            ret = "SD" + TmpNum.ToString("D4") + "." + tmpBitNum.ToString("X");
                            break;
                        }

                    case DEV_D: // D
                        {
                            ret = "D" + TmpNum.ToString("D5") + "." + tmpBitNum.ToString("X");
                            break;
                        }

                    case DEV_W: // W
                        {
                            ret = "W" + TmpNum.ToString("X4") + "." + tmpBitNum.ToString("X");
                            break;
                        }

                    case DEV_SW: // SW
                        {
                            ret = "SW" + TmpNum.ToString("X4") + "." + tmpBitNum.ToString("X");
                            break;
                        }

                    case DEV_R: // R
                        {
                            ret = "R" + TmpNum.ToString("D5") + "." + tmpBitNum.ToString("X");
                            break;
                        }

                    case DEV_ZR: // ZR
                        {
                            ret = "ZR" + TmpNum.ToString("D6") + "." + tmpBitNum.ToString("X");
                            break;
                        }

                    default:
                        {
                            ret = "";
                            break;
                        }
                }
                return ret;
            }
        }

        /// <summary>
        /// Two-character device codes for ASCII frames. One-letter names are padded with an
        /// asterisk, so every code has two characters and an address stays eight characters long.
        /// Unknown types give an empty string.
        /// </summary>
        private static string GetDeviceCodeAsc(int DevTyp)
        {
            string ret;
            switch (DevTyp)
            {
                case DEV_SM: // SM
                    {
                        ret = "SM";
                        break;
                    }

                case DEV_SD: // SD
                    {
                        ret = "SD";
                        break;
                    }

                case DEV_X: // X
                    {
                        ret = "X*";
                        break;
                    }

                case DEV_Y: // Y
                    {
                        ret = "Y*";
                        break;
                    }

                case DEV_M: // M
                    {
                        ret = "M*";
                        break;
                    }

                case DEV_L: // L
                    {
                        ret = "L*";
                        break;
                    }

                case DEV_F: // F
                    {
                        ret = "F*";
                        break;
                    }

                case DEV_V: // V
                    {
                        ret = "V*";
                        break;
                    }

                case DEV_B: // B
                    {
                        ret = "B*";
                        break;
                    }

                case DEV_D: // D
                    {
                        ret = "D*";
                        break;
                    }

                case DEV_W: // W
                    {
                        ret = "W*";
                        break;
                    }

                case DEV_TS: // TS
                    {
                        ret = "TS";
                        break;
                    }

                case DEV_TC: // TC
                    {
                        ret = "TC";
                        break;
                    }

                case DEV_TN: // TN
                    {
                        ret = "TN";
                        break;
                    }

                case DEV_SS: // SS
                    {
                        ret = "SS";
                        break;
                    }

                case DEV_SC: // SC
                    {
                        ret = "SC";
                        break;
                    }

                case DEV_SN: // SN
                    {
                        ret = "SN";
                        break;
                    }

                case DEV_CS: // CS
                    {
                        ret = "CS";
                        break;
                    }

                case DEV_CC: // CC
                    {
                        ret = "CC";
                        break;
                    }

                case DEV_CN: // CN
                    {
                        ret = "CN";
                        break;
                    }

                case DEV_SB: // SB
                    {
                        ret = "SB";
                        break;
                    }

                case DEV_SW: // SW
                    {
                        ret = "SW";
                        break;
                    }

                case DEV_S: // S
                    {
                        ret = "S*";
                        break;
                    }

                case DEV_DX: // DX
                    {
                        ret = "DX";
                        break;
                    }

                case DEV_DY: // DY
                    {
                        ret = "DY";
                        break;
                    }

                case DEV_Z: // Z
                    {
                        ret = "Z*";
                        break;
                    }

                case DEV_R: // R
                    {
                        ret = "R*";
                        break;
                    }

                case DEV_ZR: // ZR
                    {
                        ret = "ZR";
                        break;
                    }

                default:
                    {
                        ret = "";
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// One-byte device codes, placed in the fourth byte of a binary address by
        /// SetSendBufForDeviceInfoBin. Unknown types give 0.
        /// </summary>
        private static byte GetDeviceCodeBin(int DevTyp)
        {
            byte ret;
            switch (DevTyp)
            {
                case DEV_SM: // SM
                    {
                        ret = 0x91;
                        break;
                    }

                case DEV_SD: // SD
                    {
                        ret = 0xA9;
                        break;
                    }

                case DEV_X: // X
                    {
                        ret = 0x9C;
                        break;
                    }

                case DEV_Y: // Y
                    {
                        ret = 0x9D;
                        break;
                    }

                case DEV_M: // M
                    {
                        ret = 0x90;
                        break;
                    }

                case DEV_L: // L
                    {
                        ret = 0x92;
                        break;
                    }

                case DEV_F: // F
                    {
                        ret = 0x93;
                        break;
                    }

                case DEV_V: // V
                    {
                        ret = 0x94;
                        break;
                    }

                case DEV_B: // B
                    {
                        ret = 0xA0;
                        break;
                    }

                case DEV_D: // D
                    {
                        ret = 0xA8;
                        break;
                    }

                case DEV_W: // W
                    {
                        ret = 0xB4;
                        break;
                    }

                case DEV_TS: // TS
                    {
                        ret = 0xC1;
                        break;
                    }

                case DEV_TC: // TC
                    {
                        ret = 0xC0;
                        break;
                    }

                case DEV_TN: // TN
                    {
                        ret = 0xC2;
                        break;
                    }

                case DEV_SS: // SS
                    {
                        ret = 0xC7;
                        break;
                    }

                case DEV_SC: // SC
                    {
                        ret = 0xC6;
                        break;
                    }

                case DEV_SN: // SN
                    {
                        ret = 0xC8;
                        break;
                    }

                case DEV_CS: // CS
                    {
                        ret = 0xC4;
                        break;
                    }

                case DEV_CC: // CC
                    {
                        ret = 0xC3;
                        break;
                    }

                case DEV_CN: // CN
                    {
                        ret = 0xC5;
                        break;
                    }

                case DEV_SB: // SB
                    {
                        ret = 0xA1;
                        break;
                    }

                case DEV_SW: // SW
                    {
                        ret = 0xB5;
                        break;
                    }

                case DEV_S: // S
                    {
                        ret = 0x98;
                        break;
                    }

                case DEV_DX: // DX
                    {
                        ret = 0xA2;
                        break;
                    }

                case DEV_DY: // DY
                    {
                        ret = 0xA3;
                        break;
                    }

                case DEV_Z: // Z
                    {
                        ret = 0xCC;
                        break;
                    }

                case DEV_R: // R
                    {
                        ret = 0xAF;
                        break;
                    }

                case DEV_ZR: // ZR
                    {
                        ret = 0xB0;
                        break;
                    }

                default:
                    {
                        ret = 0x0;
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// Connection state, opening, closing and comparison are left to PLCComm, and these
        /// overrides only forward to it.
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
