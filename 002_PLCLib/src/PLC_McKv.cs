/*
 * Reads and writes the devices of a networked controller through PLCComm, using 3E-style frames in
 * ASCII or binary encoding depending on IsAscii. A device name is first split by SeparateDevice
 * into a type, a number and an optional bit, and JudgeDeviceType then gives its attributes. The
 * block, random and bit methods then build each request in the shared send buffer _ComInfo.Bufs
 * with MakeHeaderAndCommandData and the SetSendBuf helpers. For every request they call SendData,
 * ReceiveWithTimeoutChecking and CheckHeaderData in that order. Large transfers are split into
 * chunks, and every exit after timing starts stores the elapsed milliseconds in _ComInfo.Elapsed.
 * SetBit, ResetBit and InverseBit change a bit inside a word with a read and a write sent as
 * separate requests, and helpers such as RemakeDevice and AdjustWordDevice turn parsed parts back
 * into padded names.
 */
using System;

using System.Collections.Generic;

namespace PLCLib
{
    /// <summary>
    /// PLC Library class.
    /// 
    /// Support function of KV series.
    /// </summary>
    [Microsoft.VisualBasic.ComClass]
    public class PLC_McKv : PLCComm
    {
        /// <summary>
        /// Device type of the internal relay to send the data to KV device.
        /// </summary>
        private const int DEV_R = 0;
        /// <summary>
        /// Device type of the link relay to send the data to KV device.
        /// </summary>
        private const int DEV_B = 1;
        /// <summary>
        /// Device type of the auxiliary relay to send the data to KV device.
        /// </summary>
        private const int DEV_MR = 2;
        /// <summary>
        /// Device type of the latch relay to send the data to KV device.
        /// </summary>
        private const int DEV_LR = 3;
        /// <summary>
        /// Device type of the control relay to send the data to KV device.
        /// </summary>
        private const int DEV_CR = 4;
        /// <summary>
        /// Device type of the data memory to send the data to KV device.
        /// </summary>
        private const int DEV_DM = 6;
        /// <summary>
        /// Device type of the extend data memory to send the data to KV device.
        /// </summary>
        private const int DEV_EM = 7;
        /// <summary>
        /// Device type of the file register that is current by parameter setting to send the data to KV device.
        /// </summary>
        private const int DEV_FM = 8;
        /// <summary>
        /// Device type of the file register in batch to send the data to KV device.
        /// </summary>
        private const int DEV_ZF = 9;
        /// <summary>
        /// Device type of the link data memory to send the data to KV device.
        /// </summary>
        private const int DEV_W = 10;
        /// <summary>
        /// Device type of the contact of timer to send the data to KV device.
        /// </summary>
        private const int DEV_T = 13;
        /// <summary>
        /// Device type of the current value of timer to send the data to KV device.
        /// </summary>
        private const int DEV_TC = 14;
        /// <summary>
        /// Device type of the contact of counter to send the data to KV device.
        /// </summary>
        private const int DEV_C = 16;
        /// <summary>
        /// Device type of the current value of counter to send the data to KV device.
        /// </summary>
        private const int DEV_CC = 17;
        /// <summary>
        /// Device type of the control memory to send the data to KV device.
        /// </summary>
        private const int DEV_CM = 26;
        /// <summary>
        /// Minimum value of device type to send the data to KV device.
        /// </summary>
        private const int MIN_DEV = 0;
        /// <summary>
        /// Maximum value of device type to send the data to KV device.
        /// </summary>
        private const int MAX_DEV = 26;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PLC_McKv()
        {
            // Puts 5000 into the inherited _ComPrm.Port when the object is built, so every new
            // instance starts with that port unless something later replaces it.
            _ComPrm.Port = 5000;
        }
        /// <summary>
        /// Property to provide the vender name.<br/>
        /// </summary>
        public override VenderNames VenderName
        {
            // Fixed vendor value with no setter; it does not depend on any connection setting.
            get { return VenderNames.KEYENCE; }
        }
        /// <summary>
        /// Property to provide the protocol name.<br/>
        /// </summary>
        public override ProtocolNames ProtocolName
        {
            // Reported as MC3E whatever IsAscii says; the choice between ASCII and binary frames
            // is a separate property.
            get { return ProtocolNames.MC3E; }
        }
        /// <summary>
        /// Property to set or get the IsLogging.
        /// </summary>
        public override bool IsLogging
        {
            // This and the following properties pass straight through to PLCComm and keep no state
            // of their own, so their behaviour lives in the base class.
            get { return base.IsLogging; }
            set { base.IsLogging = value; }
        }
        /// <summary>
        /// Property to set or get the LogPath.
        /// </summary>
        public override string LogPath
        {
            get { return base.LogPath; }
            set { base.LogPath = value; }
        }
        /// <summary>
        /// Property to set or get the Timeout value.
        /// (0:Use system default timeout value, >0:Used timeout value)
        /// </summary>
        public override int Timeout
        {
            get { return base.Timeout; }
            set { base.Timeout = value; }
        }
        /// <summary>
        /// Property to set or get the IP address of other station.
        /// </summary>
        public override string IPAddress
        {
            get { return base.IPAddress; }
            set { base.IPAddress = value; }
        }
        /// <summary>
        /// Property to set or get the port number of other station.
        /// </summary>
        public override int PortNumber
        {
            get { return base.PortNumber; }
            set { base.PortNumber = value; }
        }
        /// <summary>
        /// Property to set or get the port number of this station.
        /// </summary>
        public override int BindPort
        {
            get { return base.BindPort; }
            set { base.BindPort = value; }
        }
        /// <summary>
        /// Property to set or get Communication method.
        /// (True:UDP, False:TCP)
        /// </summary>
        public override bool IsUdp
        {
            get { return base.IsUdp; }
            set { base.IsUdp = value; }
        }
        /// <summary>
        /// Property to set or get whether the code for request/response is binary code (False) or ascii code (True).
        /// </summary>
        public override bool IsAscii
        {
            // IsAscii is read again by MakeHeaderAndCommandData, CheckHeaderData and each request
            // method, so changing it while a request is in progress would mix the two encodings
            // within one exchange.
            get { return base.IsAscii; }
            set { base.IsAscii = value; }
        }
        /// <summary>
        /// Property to set or get the Network number of access destination device.
        /// </summary>
        public override int NetworkNumber
        {
            // NetworkNumber, PCNumber, ReqUnitIONumber, ReqUnitStnNumber and CPUCheckTime are
            // formatted into the ASCII header by MakeHeaderAndCommandData, while the binary header
            // takes its routing values from _RoutePrm instead.
            get { return base.NetworkNumber; }
            set { base.NetworkNumber = value; }
        }
        /// <summary>
        /// Property to set or get the PC number of access destination device.
        /// </summary>
        public override int PCNumber
        {
            get { return base.PCNumber; }
            set { base.PCNumber = value; }
        }
        /// <summary>
        /// Property to set or get the I/O number in the multi-drop system where the master module is.<br/>
        /// The result when other I/O number is set is undefined.
        /// </summary>
        public override int ReqUnitIONumber
        {
            get { return base.ReqUnitIONumber; }
            set { base.ReqUnitIONumber = value; }
        }
        /// <summary>
        /// Property to set or get the station number in the multi-drop system where the request destination module is.<br/>
        /// The result when other station number is set is undefined.
        /// </summary>
        public override int ReqUnitStnNumber
        {
            get { return base.ReqUnitStnNumber; }
            set { base.ReqUnitStnNumber = value; }
        }
        /// <summary>
        /// Property to set or get the CPU check time of access destination device.
        /// </summary>
        public override int CPUCheckTime
        {
            get { return base.CPUCheckTime; }
            set { base.CPUCheckTime = value; }
        }
        /// <summary>
        /// Method to read data in batch from device of other station.
        /// </summary>
        /// <param name="Device">Device name to read it</param>
        /// <param name="size">Number of read data</param>
        /// <param name="data">Data array (out)</param>
        /// <returns>Processing result (0:Successful, other than 0:Error code)</returns>
        public override int ReadDeviceBlock(string Device, int size, ref short[] data)
        {
            // An open connection is required; without it nothing is parsed, timed or sent, and
            // Elapsed keeps its previous value.
            if (IsOpened() == false)
            {
                return RET_NOT_OPENED;
            }

            int cmdsiz;
            int shift;
            int readsiz;
            int request;

            int p_DevTyp;
            int p_DevNum;
            DeviceCodeType p_DevPrm;

            int retsiz;
            int idx;

            short endcd;
            int endi;
            int datai;
            int datalen;
            System.Diagnostics.Stopwatch Stopwatch;
            int i, j, k;
            int x, z;

            // Parses with fCom true, so an R, MR, LR or CR number becomes a packed bit address
            // ready for the frame, e.g. R1205 becomes 12*16+5 = 197. A bit suffix on a word device
            // is accepted, but the bit is ignored here and whole words are read from that address.
            if (SeparateDevice(Device, out p_DevTyp, out p_DevNum, out z, true) == false)
            {
                return RET_INVALID_ARGUMENT;
            }
            // size must be at least 1 and data must hold at least size elements; only the first
            // size elements are filled.
            if (size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }
            p_DevPrm = JudgeDeviceType(p_DevTyp, p_DevNum, z);
            // JudgeDeviceType sets fWordOK for every type, and SeparateDevice only yields types
            // inside MIN_DEV..MAX_DEV, so with the current tables any name that parsed passes this
            // check.
            if (p_DevPrm.fWordOK == false || p_DevTyp < MIN_DEV || MAX_DEV < p_DevTyp)
            {
                return RET_DEVICE_CODE_ERROR;
            }

            // Both encodings read at most 960 words per request; e.g. size 2000 is sent as chunks
            // of 960, 960 and 80 words.
            if (IsAscii)
            {
                readsiz = 960;
            }
            else
            {
                readsiz = 960;
            }
            // Timing starts only after validation, so argument errors return without touching
            // _ComInfo.Elapsed.
            Stopwatch = System.Diagnostics.Stopwatch.StartNew();

            if (IsAscii)
            {
                // 24 is the ASCII request length counted from the CPU check timer: timer, command
                // and subcommand take 4 characters each, the device field 8 and the word count 4.
                // This is the same for every chunk, so the header is built once before the loop.
                request = 0x0018;
                cmdsiz = MakeHeaderAndCommandData(0x0401, 0, (short)(request), out idx);

                // shift is the index into data and carries over from one chunk to the next.
                shift = 0;
                while (0 < size)
                {
                    if (size < readsiz)
                    {
                        retsiz = size;
                    }
                    else
                    {
                        retsiz = readsiz;
                    }

                    // Each chunk rewrites the device and count fields right after the header,
                    // which stays in the buffer unchanged from MakeHeaderAndCommandData.
                    i = cmdsiz;
                    i = SetSendBufForDeviceInfoAsc(i, p_DevTyp, p_DevNum, p_DevPrm.fHex);
                    i = SetSendBufForDataInfoAsc(i, (short)(retsiz), false);

                    // Any nonzero result from sending, receiving or header checking stops the
                    // whole read at once, and words from earlier chunks stay stored in data.
                    endi = SendData(i);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    // k receives the received length, which CheckHeaderData needs for its
                    // minimum-length test.
                    endi = ReceiveWithTimeoutChecking(out k);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    // i becomes the offset of the first data character in _ComInfo.Bufr, and j the
                    // number of data characters after the end code.
                    endi = CheckHeaderData(k, out endcd, out i, out j);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    // A nonzero end code from the controller is returned masked to 16 bits, so a
                    // short of -32767 (0x8001) comes back as the positive value 32769.
                    if (endcd != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endcd & 0xFFFF;
                    }
                    datai = i;
                    datalen = j;

                    // Each word takes four hex characters, so the reply must carry at least
                    // retsiz*4 data characters; 960 words need 3840.
                    if (retsiz > datalen / 4)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }
                    for (x = 0; x < retsiz; x++)
                    {
                        // Four hex characters are parsed as one Int16; parsing hex into a signed
                        // 16-bit type treats the top bit as the sign, so FFFF gives -1.
                        data[shift] = Int16.Parse(((Char)_ComInfo.Bufr[datai]).ToString() + ((Char)_ComInfo.Bufr[datai + 1]).ToString() + ((Char)_ComInfo.Bufr[datai + 2]).ToString() + ((Char)_ComInfo.Bufr[datai + 3]).ToString(), System.Globalization.NumberStyles.HexNumber);
                        shift++;
                        datai += 4;
                    }

                    // The start address moves on by one per word for word devices and by 16 points
                    // per word for bit devices. With the packed R-style address this lands on the
                    // next hundred: R1200 (192) plus one word is 208, which is R1300.
                    if (p_DevPrm.fWordDev)
                    {
                        p_DevNum += retsiz;
                    }
                    else
                    {
                        p_DevNum += retsiz * 16; // 16ビット単位のビットデバイスの場合
                    }
                    size -= retsiz;

                }
            }
            else
            {
                // 12 is the binary request length from the CPU check timer on: timer, command and
                // subcommand take 2 bytes each, the device field 4 and the word count 2.
                request = 12;
                cmdsiz = MakeHeaderAndCommandData(0x0401, 0, (short)request, out idx);

                shift = 0;
                while (0 < size)
                {
                    if (size < readsiz)
                    {
                        retsiz = size;
                    }
                    else
                    {
                        retsiz = readsiz;
                    }

                    i = cmdsiz;
                    // The device field is a 3-byte number plus a 1-byte type code, and the word
                    // count goes into the two bytes after it.
                    i = SetSendBufForDeviceInfoBin(i, p_DevTyp, p_DevNum);
                    CopyMemory(ref _ComInfo.Bufs, i, retsiz, 2);
                    i += 2;
                    endi = SendData(i);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    endi = ReceiveWithTimeoutChecking(out k);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    endi = CheckHeaderData(k, out endcd, out i, out j);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    if (endcd != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endcd & 0xFFFF;
                    }
                    datai = i;
                    datalen = j;

                    // Binary replies carry two bytes per word, so at least retsiz*2 data bytes
                    // must follow the end code.
                    if (retsiz > datalen / 2)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }
                    for (x = 0; x < retsiz; x++)
                    {
                        // Each word comes from two consecutive reply bytes starting at datai.
                        CopyMemory(ref data[shift], _ComInfo.Bufr, datai);
                        shift++;
                        datai += 2;
                    }

                    if (p_DevPrm.fWordDev)
                    {
                        p_DevNum += retsiz;
                    }
                    else
                    {
                        p_DevNum += retsiz * 16; // 16ビット単位のビットデバイスの場合
                    }
                    size -= retsiz;

                }
            }

            // Reaching this point means every chunk succeeded, and Elapsed covers all of them
            // together.
            Stopwatch.Stop();
            _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
            return RET_OK;
        }

        /// <summary>
        /// Method to write data in batch to device of other station.
        /// </summary>
        /// <param name="Device">Device name to write it</param>
        /// <param name="size">Number of writing data</param>
        /// <param name="data">Data array</param>
        /// <returns>Processing result (0:Successful, other than 0:Error code)</returns>
        public override int WriteDeviceBlock(string Device, int size, ref short[] data)
        {
            if (IsOpened() == false)
            {
                return RET_NOT_OPENED;
            }

            int cmdsiz;
            int shift;
            int writsiz;

            int p_DevTyp;
            int p_DevNum;
            DeviceCodeType p_DevPrm;

            int retsiz;
            int idx;

            short endcd;
            int endi;
            int datalen;
            System.Diagnostics.Stopwatch Stopwatch;
            int i;
            int datai;
            int x, y, z;

            // Parses with fCom true, as ReadDeviceBlock does; a bit suffix on a word device is
            // accepted, but whole words are written starting at that address.
            if (SeparateDevice(Device, out p_DevTyp, out p_DevNum, out z, true) == false)
            {
                return RET_INVALID_ARGUMENT;
            }
            if (size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }
            p_DevPrm = JudgeDeviceType(p_DevTyp, p_DevNum, z);
            if (p_DevPrm.fWordOK == false || p_DevTyp < MIN_DEV || MAX_DEV < p_DevTyp)
            {
                return RET_DEVICE_CODE_ERROR;
            }

            // Writes are split into chunks of at most 960 words in both encodings.
            if (IsAscii)
            {
                writsiz = 960;
            }
            else
            {
                writsiz = 960;
            }
            Stopwatch = System.Diagnostics.Stopwatch.StartNew();

            // The header is built once with length 0, and each chunk writes its real length at idx
            // before sending, because the length grows with the number of words in the chunk.
            cmdsiz = MakeHeaderAndCommandData(0x1401, 0, 0, out idx);

            if (IsAscii)
            {
                shift = 0;
                while (0 < size)
                {
                    if (size < writsiz)
                    {
                        retsiz = size;
                    }
                    else
                    {
                        retsiz = writsiz;
                    }
                    // ASCII length is 24 fixed characters plus four per word, e.g. 960 words give
                    // 24 + 3840 = 3864, written as four hex characters into the header.
                    SetSendBufForDataInfoAsc(idx, (short)(24 + (retsiz * 4)), false);

                    i = cmdsiz;
                    i = SetSendBufForDeviceInfoAsc(i, p_DevTyp, p_DevNum, p_DevPrm.fHex);
                    i = SetSendBufForDataInfoAsc(i, (short)(retsiz), false);
                    for (x = 0; x < retsiz; x++)
                    {
                        // Each value is written as four upper-case hex characters, so a negative
                        // short such as -1 is sent as FFFF.
                        i = SetSendBufForDataInfoAsc(i, data[shift]);
                        shift++;
                    }

                    endi = SendData(i);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    // A write reply carries only a header and end code, so only CheckHeaderData's
                    // result and the end code are tested.
                    endi = ReceiveWithTimeoutChecking(out datalen);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    endi = CheckHeaderData(datalen, out endcd, out datai, out y);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    if (endcd != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endcd & 0xFFFF;
                    }
                    // The address moves on exactly as in ReadDeviceBlock, so the next chunk starts
                    // right after the words just written.
                    if (p_DevPrm.fWordDev)
                    {
                        p_DevNum += retsiz;
                    }
                    else
                    {
                        p_DevNum += retsiz * 16; // 16ビット単位のビットデバイスの場合
                    }
                    size -= retsiz;

                }
            }
            else
            {
                shift = 0;
                while (0 < size)
                {
                    if (size < writsiz)
                    {
                        retsiz = size;
                    }
                    else
                    {
                        retsiz = writsiz;
                    }
                    // Binary length is 12 fixed bytes plus two per word, e.g. 80 words give 172.
                    CopyMemory(ref _ComInfo.Bufs, idx, 12 + (retsiz * 2), 2);

                    i = cmdsiz;
                    i = SetSendBufForDeviceInfoBin(i, p_DevTyp, p_DevNum);
                    CopyMemory(ref _ComInfo.Bufs, i, retsiz, 2);
                    i += 2;
                    for (x = 0; x < retsiz; x++)
                    {
                        // Each value fills two bytes of the send buffer through CopyMemory, and i
                        // moves past them.
                        CopyMemory(ref _ComInfo.Bufs, i, data[shift], 2);
                        shift++;
                        i += 2;
                    }

                    endi = SendData(i);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    endi = ReceiveWithTimeoutChecking(out datalen);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    // y and i only take the data offset and length, which a write reply does not
                    // need; i is reset at the top of the next chunk.
                    endi = CheckHeaderData(datalen, out endcd, out y, out i);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    if (endcd != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endcd & 0xFFFF;
                    }
                    if (p_DevPrm.fWordDev)
                    {
                        p_DevNum += retsiz;
                    }
                    else
                    {
                        p_DevNum += retsiz * 16; // 16ビット単位のビットデバイスの場合
                    }
                    size -= retsiz;

                }
            }

            Stopwatch.Stop();
            _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
            return RET_OK;
        }

        /// <summary>
        /// Method to set the bit device of other station to on (1).
        /// </summary>
        /// <param name="Device">Device name to write it</param>
        /// <returns>Processing result (0:Successful, other than 0:Error code)</returns>
        public override int SetBit(string Device)
        {
            int endi;
            int p_DevTyp;
            int p_DevNum;
            int p_DevBit;
            DeviceCodeType p_DevPrm;

            // Parses with fCom false, so R-style numbers keep their written form; the methods
            // called below parse the name again themselves.
            if (this.SeparateDevice(Device, out p_DevTyp, out p_DevNum, out p_DevBit) == false)
            {
                return RET_INVALID_ARGUMENT;
            }
            p_DevPrm = JudgeDeviceType(p_DevTyp, p_DevNum, p_DevBit);
            // Bit devices go to WriteBitDevice, which sends a single-point write.
            if (p_DevPrm.fBitDev)
            {
                return WriteBitDevice(Device, true);
            }
            else if (p_DevPrm.fBitOK)
            {
                string Device1;
                short[] wdata = new short[1];

                // fBitOK without fBitDev only occurs for a word device with a bit suffix, so the
                // name has a dot; cutting at it gives the word, e.g. DM100.3 gives DM100.
                Device1 = Device.Substring(0, Device.IndexOf("."));

                // The bit is set by reading the word, ORing in the mask and writing the word back
                // in two separate requests, so a change made to other bits of that word between
                // the two requests is overwritten.
                endi = this.ReadDeviceBlock(Device1, 1, ref wdata);
                if (endi != 0)
                {
                    return endi;
                }

                // The read's time is kept so that after the write Elapsed holds the sum of both
                // requests.
                long wt = _ComInfo.Elapsed;
                Int16 mask;
                mask = (Int16)(1 << p_DevBit);
                wdata[0] = (Int16)(wdata[0] | mask);

                endi = this.WriteDeviceBlock(Device1, 1, ref wdata);
                _ComInfo.Elapsed += wt;
            }
            else
            {
                // Word devices without a bit suffix cannot be set as a single bit.
                return RET_INVALID_ARGUMENT;
            }
            return endi;
        }

        /// <summary>
        /// Method to set the bit device of other station to off (0).
        /// </summary>
        /// <param name="Device">Device name to write it</param>
        /// <returns>Processing result (0:Successful, other than 0:Error code)</returns>
        public override int ResetBit(string Device)
        {
            int endi;
            int p_DevTyp;
            int p_DevNum;
            int p_DevBit;
            DeviceCodeType p_DevPrm;

            // Parsing and dispatch match SetBit; only the bit operation differs.
            if (this.SeparateDevice(Device, out p_DevTyp, out p_DevNum, out p_DevBit) == false)
            {
                return RET_INVALID_ARGUMENT;
            }
            p_DevPrm = JudgeDeviceType(p_DevTyp, p_DevNum, p_DevBit);
            if (p_DevPrm.fBitDev)
            {
                return WriteBitDevice(Device, false);
            }
            else if (p_DevPrm.fBitOK)
            {
                string Device1;
                short[] wdata = new short[1];

                Device1 = Device.Substring(0, Device.IndexOf("."));

                endi = this.ReadDeviceBlock(Device1, 1, ref wdata);
                if (endi != 0)
                {
                    return endi;
                }

                long wt = _ComInfo.Elapsed;
                Int16 mask;
                mask = (Int16)(1 << p_DevBit);
                // Inverting the mask clears just the chosen bit, e.g. bit 3 gives mask 0xFFF7, and
                // a word of 0x000F becomes 0x0007.
                mask = (Int16)(~mask);
                wdata[0] = (Int16)(wdata[0] & mask);

                endi = this.WriteDeviceBlock(Device1, 1, ref wdata);
                // Elapsed ends as write time plus read time, as in SetBit.
                _ComInfo.Elapsed += wt;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }
            return endi;
        }

        /// <summary>
        /// Method to invert the bit device of other station.
        /// </summary>
        /// <param name="Device">Device name to write it</param>
        /// <returns>Processing result (0:Successful, other than 0:Error code)</returns>
        public override int InverseBit(string Device)
        {
            int endi;
            int p_DevTyp;
            int p_DevNum;
            int p_DevBit;
            DeviceCodeType p_DevPrm;

            string Device1;
            short[] wdata = new short[1];
            long wt;
            Int16 mask;

            if (this.SeparateDevice(Device, out p_DevTyp, out p_DevNum, out p_DevBit) == false)
            {
                return RET_INVALID_ARGUMENT;
            }
            p_DevPrm = JudgeDeviceType(p_DevTyp, p_DevNum, p_DevBit);
            // For a bit device the current state comes from reading the word that holds it, and
            // the opposite value is then sent with WriteBitDevice.
            if (p_DevPrm.fBitDev)
            {
                switch (p_DevTyp)
                {
                    case DEV_R:
                    case DEV_MR:
                    case DEV_LR:
                    case DEV_CR:
                        // R-style names round down to their hundred and take the last two digits
                        // as the bit, e.g. R1205 reads R01200 and tests bit 5.
                        Device1 = RemakeDevice(p_DevTyp, p_DevNum / 100 * 100, p_DevBit, 0);
                        p_DevBit = p_DevNum % 100;
                        break;
                    default:
                        // Other bit devices round down to a multiple of 16, e.g. B1A reads B0010
                        // and tests bit 10.
                        Device1 = RemakeDevice(p_DevTyp, p_DevNum & ~15, p_DevBit, 0);
                        p_DevBit = p_DevNum & 15;
                        break;
                }
                // ReadDeviceBlock parses Device1 again with fCom true, so the word read covers
                // exactly the 16 points that include the target.
                endi = this.ReadDeviceBlock(Device1, 1, ref wdata);
                if (endi != 0)
                {
                    return endi;
                }
                wt = _ComInfo.Elapsed;
                mask = (Int16)(1 << p_DevBit);
                if ((wdata[0] & mask) == 0)
                {
                    // WriteBitDevice refuses the T and C types, so inverting those returns its
                    // device code error after the read has been made.
                    endi = this.WriteBitDevice(Device, true);
                }
                else
                {
                    endi = this.WriteBitDevice(Device, false);
                }
                // Elapsed becomes write time plus read time.
                _ComInfo.Elapsed += wt;
            }
            else if (p_DevPrm.fBitOK)
            {
                Device1 = Device.Substring(0, Device.IndexOf("."));

                endi = this.ReadDeviceBlock(Device1, 1, ref wdata);
                if (endi != 0)
                {
                    return endi;
                }

                wt = _ComInfo.Elapsed;
                mask = (Int16)(1 << p_DevBit);
                // XOR flips only the masked bit, and the whole word is then written back.
                wdata[0] = (Int16)(wdata[0] ^ mask);

                endi = this.WriteDeviceBlock(Device1, 1, ref wdata);
                _ComInfo.Elapsed += wt;
            }
            else
            {
                return RET_INVALID_ARGUMENT;
            }
            return endi;
        }

        /// <summary>
        /// Method to read data in batch from device of other station.
        /// </summary>
        /// <param name="DeviceList">Device name list to read it</param>
        /// <param name="size">Number of device name list</param>
        /// <param name="data">Data list (out)</param>
        /// <returns>Processing result (0:Successful, other than 0:Error code)</returns>
        public override int ReadDeviceRandom(string[] DeviceList, int size, ref short[] data)
        {
            if (IsOpened() == false)
            {
                return RET_NOT_OPENED;
            }

            // The list length must equal size exactly, unlike the block methods, where data may be
            // longer.
            if ( DeviceList.Length != size || size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }

            int[] p_DevTyp = new int[size];
            int[] p_DevNum = new int[size];
            int[] p_DevBit = new int[size];
            int cmdsiz;
            int readsiz;

            DeviceCodeType[] p_DevPrm = new DeviceCodeType[size];

            int idx;

            short endcd;
            int endi;
            int datalen;

            System.Diagnostics.Stopwatch Stopwatch;
            int num;
            int i, j, k;
            int shift, readshift;

            // Every name is parsed with fCom true and checked before anything is sent, so one bad
            // name fails the call without any traffic; bit suffixes on word devices are ignored.
            for (int x = 0; x < size; x++)
            {
                if (SeparateDevice(DeviceList[x], out p_DevTyp[x], out p_DevNum[x], out p_DevBit[x], true) == false)
                {
                    return RET_INVALID_ARGUMENT;
                }

                p_DevPrm[x] = JudgeDeviceType(p_DevTyp[x], p_DevNum[x], p_DevBit[x]);
                if (p_DevPrm[x].fWordOK == false || p_DevTyp[x] < MIN_DEV || MAX_DEV < p_DevTyp[x])
                {
                    return RET_DEVICE_CODE_ERROR;
                }
            }


            // At most 192 addresses go into one request in both encodings (0x00C0 is 192).
            if (IsAscii)
            {
                readsiz = 0x00C0;
            }
            else
            {
                readsiz = 192;
            }
            Stopwatch = System.Diagnostics.Stopwatch.StartNew();

            // One header serves all chunks; its length field at idx is overwritten for each chunk.
            cmdsiz = MakeHeaderAndCommandData(0x0403, 0, 0, out idx);
            // shift counts addresses already encoded and readshift values already stored; both
            // move by num per chunk.
            shift = 0;
            readshift = 0;

            if (IsAscii)
            {
                while (0 < size)
                {
                    if (size < readsiz)
                    {
                        num = size;
                    }
                    else
                    {
                        num = readsiz;
                    }
                    // ASCII length is 16 fixed characters (timer, command and subcommand, plus two
                    // 2-character counts) and eight per address, e.g. 192 addresses give 1552.
                    SetSendBufForDataInfoAsc(idx, (short)(16 + (num * 8)), false);

                    i = cmdsiz;
                    // The word count uses the two-character byte form, and the count field after
                    // it is written as 0; the reply is parsed as one word per address.
                    i = SetSendBufForDataInfoAsc(i, (short)num, true);
                    i = SetSendBufForDataInfoAsc(i, 0, true);

                    for (int x = 0; x < num; x++)
                    {
                        // Each address is encoded on its own, so the list may mix types and need
                        // not be contiguous.
                        i = SetSendBufForDeviceInfoAsc(i, p_DevTyp[shift], p_DevNum[shift], p_DevPrm[shift].fHex);
                        shift++;
                    }

                    endi = SendData(i);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    endi = ReceiveWithTimeoutChecking(out k);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    endi = CheckHeaderData(k, out endcd, out j, out datalen);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    if (endcd != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endcd & 0xFFFF;
                    }
                    // Each address returns four hex characters, so the reply must hold at least
                    // num*4 data characters.
                    if (num > datalen / 4)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }
                    for (int x = 0; x < num; x++)
                    {
                        // Values are stored in list order while j walks through the reply data.
                        data[readshift] = Int16.Parse(((Char)_ComInfo.Bufr[j]).ToString() + ((Char)_ComInfo.Bufr[j + 1]).ToString() + ((Char)_ComInfo.Bufr[j + 2]).ToString() + ((Char)_ComInfo.Bufr[j + 3]).ToString(), System.Globalization.NumberStyles.HexNumber);
                        readshift++;
                        j += 4;
                    }

                    size -= num;
                }
            }
            else
            {
                while (0 < size)
                {
                    if (size < readsiz)
                    {
                        num = size;
                    }
                    else
                    {
                        num = readsiz;
                    }
                    // Binary length is 8 fixed bytes (timer, command, subcommand and two 1-byte
                    // counts) plus four per address.
                    CopyMemory(ref _ComInfo.Bufs, idx, 8 + (num * 4), 2);

                    i = cmdsiz;
                    // The count takes a single byte, which the 192 limit per chunk keeps within
                    // range.
                    CopyMemory(ref _ComInfo.Bufs, i, num, 1);
                    i++;
                    CopyMemory(ref _ComInfo.Bufs, i, 0, 1);
                    i++;

                    for (int x = 0; x < num; x++)
                    {
                        i = SetSendBufForDeviceInfoBin(i, p_DevTyp[shift], p_DevNum[shift]);
                        shift++;
                    }

                    endi = SendData(i);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    endi = ReceiveWithTimeoutChecking(out k);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    endi = CheckHeaderData(k, out endcd, out j, out datalen);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    if (endcd != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endcd & 0xFFFF;
                    }
                    if (num > datalen / 2)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return RET_RECV_LENGTH_ERROR;
                    }
                    for (int x = 0; x < num; x++)
                    {
                        CopyMemory(ref data[readshift], _ComInfo.Bufr, j);
                        readshift++;
                        j += 2;
                    }

                    size -= num;
                }
            }

            Stopwatch.Stop();
            _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
            return RET_OK;
        }

        /// <summary>
        /// Method to write data in batch to device of other station.
        /// </summary>
        /// <param name="DeviceList">Device name list to write it</param>
        /// <param name="size">Number of device name list</param>
        /// <param name="data">Data list</param>
        /// <returns>Processing result (0:Successful, other than 0:Error code)</returns>
        public override int WriteDeviceRandom(string[] DeviceList, int size, ref short[] data)
        {
            if (IsOpened() == false)
            {
                return RET_NOT_OPENED;
            }

            if (DeviceList.Length != size || size < 1 || data.Length < size)
            {
                return RET_INVALID_ARGUMENT;
            }

            int[] p_DevTyp = new int[size];
            int[] p_DevNum = new int[size];
            int[] p_DevBit = new int[size];
            int cmdsiz;
            int writsiz;

            DeviceCodeType[] p_DevPrm = new DeviceCodeType[size];

            int idx;

            short endcd;
            int endi;

            System.Diagnostics.Stopwatch Stopwatch;
            int num;
            int i, j, k;
            int shift, writshift;

            for (int x = 0; x < size; x++)
            {
                if (SeparateDevice(DeviceList[x], out p_DevTyp[x], out p_DevNum[x], out p_DevBit[x], true) == false)
                {
                    return RET_INVALID_ARGUMENT;
                }

                p_DevPrm[x] = JudgeDeviceType(p_DevTyp[x], p_DevNum[x], p_DevBit[x]);
                if (p_DevPrm[x].fWordOK == false || p_DevTyp[x] < MIN_DEV || MAX_DEV < p_DevTyp[x])
                {
                    return RET_DEVICE_CODE_ERROR;
                }
            }

            // At most 160 address and value pairs go into one request in both encodings.
            if (IsAscii)
            {
                writsiz = 160;
            }
            else
            {
                writsiz = 160;
            }
            Stopwatch = System.Diagnostics.Stopwatch.StartNew();

            cmdsiz = MakeHeaderAndCommandData(0x1402, 0, 0, out idx);
            shift = 0;
            writshift = 0;

            if (IsAscii)
            {
                while (0 < size)
                {
                    if (size < writsiz)
                    {
                        num = size;
                    }
                    else
                    {
                        num = writsiz;
                    }
                    // ASCII length is 16 fixed characters plus 12 per pair, 8 for the address and
                    // 4 for the value, e.g. 160 pairs give 1936.
                    SetSendBufForDataInfoAsc(idx, (short)(16 + (num * 12)), false);

                    i = cmdsiz;
                    i = SetSendBufForDataInfoAsc(i, (short)num, true);
                    i = SetSendBufForDataInfoAsc(i, 0, true);

                    for (int x = 0; x < num; x++)
                    {
                        // Address and value alternate for each pair, and writshift moves in step
                        // with shift so value n goes to address n.
                        i = SetSendBufForDeviceInfoAsc(i, p_DevTyp[shift], p_DevNum[shift], p_DevPrm[shift].fHex);
                        i = SetSendBufForDataInfoAsc(i, data[writshift]);
                        shift++;
                        writshift++;
                    }

                    endi = SendData(i);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }

                    endi = ReceiveWithTimeoutChecking(out k);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    // The write reply has no data; i and j only receive the offset and length.
                    endi = CheckHeaderData(k, out endcd, out i, out j);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    if (endcd != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endcd & 0xFFFF;
                    }

                    size -= num;
                }
            }
            else
            {
                while (0 < size)
                {
                    if (size < writsiz)
                    {
                        num = size;
                    }
                    else
                    {
                        num = writsiz;
                    }
                    // Binary length is 8 fixed bytes plus 6 per pair, 4 for the address and 2 for
                    // the value, e.g. 160 pairs give 968.
                    CopyMemory(ref _ComInfo.Bufs, idx, 8 + (num * 6), 2);

                    i = cmdsiz;
                    CopyMemory(ref _ComInfo.Bufs, i, num, 1);
                    i++;
                    CopyMemory(ref _ComInfo.Bufs, i, 0, 1);
                    i++;

                    for (int x = 0; x < num; x++)
                    {
                        i = SetSendBufForDeviceInfoBin(i, p_DevTyp[shift], p_DevNum[shift]);
                        CopyMemory(ref _ComInfo.Bufs, i, data[writshift], 2);
                        i += 2;
                        shift++;
                        writshift++;
                    }

                    endi = SendData(i);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    endi = ReceiveWithTimeoutChecking(out k);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    endi = CheckHeaderData(k, out endcd, out j, out i);
                    if (endi != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endi;
                    }
                    if (endcd != 0)
                    {
                        Stopwatch.Stop();
                        _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                        return endcd & 0xFFFF;
                    }

                    size -= num;
                }
            }

            Stopwatch.Stop();
            _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
            return RET_OK;
        }

        /// <summary>
        /// Method to read information about the device that can be accessed the station do a monitor.
        /// </summary>
        /// <returns>Information about the device</returns>
        public override DeviceInformation[] GetAvailableDeviceInfo()
        {
            // Builds 15 entries in a fixed order: R, B, MR, LR, CR, DM, EM, FM, ZF, W, T, TC, C,
            // CC, CM. Each entry is a new object, so every call returns separate instances.
            List<DeviceInformation> lst = new List<DeviceInformation>();
            DeviceInformation dev = new DeviceInformation();

            // Name and ComName are the prefixes SeparateDevice accepts, and Description is
            // Japanese display text.
            dev.Name = "R";
            dev.ComName = "R";
            dev.Description = "リレー";
            dev.fHex = false;
            dev.fBit = true;
            dev.fWord = false;
            dev.fWordBit = false;
            dev.fDWord = false;
            dev.fTC = false;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "B";
            dev.ComName = "B";
            dev.Description = "リンクリレー";
            // fHex in this list is true only for B and W, the types whose numbers SeparateDevice
            // and RemakeDevice read and write in hexadecimal; the frame encoders use the fHex from
            // JudgeDeviceType instead.
            dev.fHex = true;
            dev.fBit = true;
            dev.fWord = false;
            dev.fWordBit = false;
            dev.fDWord = false;
            dev.fTC = false;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "MR";
            dev.ComName = "MR";
            dev.Description = "内部補助リレー";
            dev.fHex = false;
            dev.fBit = true;
            dev.fWord = false;
            dev.fWordBit = false;
            dev.fDWord = false;
            dev.fTC = false;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "LR";
            dev.ComName = "LR";
            dev.Description = "ラッチリレー";
            dev.fHex = false;
            dev.fBit = true;
            dev.fWord = false;
            dev.fWordBit = false;
            dev.fDWord = false;
            dev.fTC = false;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "CR";
            dev.ComName = "CR";
            dev.Description = "コントロールリレー";
            dev.fHex = false;
            dev.fBit = true;
            dev.fWord = false;
            dev.fWordBit = false;
            dev.fDWord = false;
            dev.fTC = false;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "DM";
            dev.ComName = "DM";
            dev.Description = "データメモリ";
            dev.fHex = false;
            dev.fBit = false;
            dev.fWord = true;
            // fWordBit marks word devices that accept a .0 to .15 suffix; TC and CC have it false,
            // matching SeparateDevice, which rejects a suffix on them.
            dev.fWordBit = true;
            dev.fDWord = false;
            dev.fTC = false;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "EM";
            dev.ComName = "EM";
            dev.Description = "拡張データメモリ";
            dev.fHex = false;
            dev.fBit = false;
            dev.fWord = true;
            dev.fWordBit = true;
            dev.fDWord = false;
            dev.fTC = false;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "FM";
            dev.ComName = "FM";
            dev.Description = "ファイルレジスタ(カレント)";
            dev.fHex = false;
            dev.fBit = false;
            dev.fWord = true;
            dev.fWordBit = true;
            dev.fDWord = false;
            dev.fTC = false;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "ZF";
            dev.ComName = "ZF";
            dev.Description = "ファイルレジスタ(連番)";
            dev.fHex = false;
            dev.fBit = false;
            dev.fWord = true;
            dev.fWordBit = true;
            dev.fDWord = false;
            dev.fTC = false;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "W";
            dev.ComName = "W";
            dev.Description = "リンクレジスタ";
            dev.fHex = true;
            dev.fBit = false;
            dev.fWord = true;
            dev.fWordBit = true;
            dev.fDWord = false;
            dev.fTC = false;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "T";
            dev.ComName = "T";
            dev.Description = "タイマ 接点";
            dev.fHex = false;
            dev.fBit = true;
            dev.fWord = false;
            dev.fWordBit = false;
            dev.fDWord = false;
            // fTC is set for the timer and counter types T, TC, C and CC only.
            dev.fTC = true;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "TC";
            dev.ComName = "TC";
            dev.Description = "タイマ 現在値";
            dev.fHex = false;
            dev.fBit = false;
            dev.fWord = true;
            dev.fWordBit = false;
            dev.fDWord = false;
            dev.fTC = true;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "C";
            dev.ComName = "C";
            dev.Description = "カウンタ 接点";
            dev.fHex = false;
            dev.fBit = true;
            dev.fWord = false;
            dev.fWordBit = false;
            dev.fDWord = false;
            dev.fTC = true;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "CC";
            dev.ComName = "CC";
            dev.Description = "カウンタ 現在値";
            dev.fHex = false;
            dev.fBit = false;
            dev.fWord = true;
            dev.fWordBit = false;
            dev.fDWord = false;
            dev.fTC = true;
            lst.Add(dev);

            dev = new DeviceInformation();
            dev.Name = "CM";
            dev.ComName = "CM";
            dev.Description = "コントロールメモリ";
            dev.fHex = false;
            dev.fBit = false;
            dev.fWord = true;
            dev.fWordBit = true;
            dev.fDWord = false;
            dev.fTC = false;
            lst.Add(dev);

            return (lst.ToArray());
        }

        /// <summary>
        /// Method to separate device name.
        /// </summary>
        /// <param name="Device">Device name</param>
        /// <param name="DevTyp">Device type (out)</param>
        /// <param name="DevNum">Device number (out)</param>
        /// <param name="BitNum">Device bit number (out)</param>
        /// <returns>Processing result (true:Successful, false:Failed)</returns>
        internal override bool SeparateDevice(string Device, out int DevTyp, out int DevNum, out int BitNum)
        {
            // This overload always parses with fCom false, keeping R-style numbers in their
            // written form for the name helpers.
            return SeparateDevice(Device, out DevTyp, out DevNum, out BitNum, false);
        }

        /// <summary>
        /// Method to separate device name.
        /// </summary>
        /// <param name="Device">Device name</param>
        /// <param name="DevTyp">Device type (out)</param>
        /// <param name="DevNum">Device number (out)</param>
        /// <param name="BitNum">Device bit number (out)</param>
        /// <param name="fCom">Whether to send the communication command (True, False)</param>
        /// <returns>Processing result (true:Successful, false:Failed)</returns>
        private static bool SeparateDevice(String Device, out int DevTyp, out int DevNum, out int BitNum, bool fCom)
        {
            string[] p_Dev;
            int numdev;
            int bend;
            bool endf;

            // The outputs are zeroed first so that they hold defined values whenever false is
            // returned.
            DevTyp = 0;
            DevNum = 0;
            BitNum = 0;

            try
            {
                // At most one dot is allowed: one part means no bit, two parts mean a bit suffix,
                // and more parts fail.
                p_Dev = Device.Split(".".ToCharArray());
                numdev = p_Dev.Length;

                if (numdev == 1)
                {
                    bend = 0;
                }
                else if (numdev == 2)
                {
                    bend = 1;
                }
                else
                {
                    endf = false;
                    goto EndFunction;
                }

                // Upper-casing makes prefixes case-insensitive, so dm100 parses like DM100.
                p_Dev[0] = p_Dev[0].ToUpper();
                // Dispatch is on the first letter and then on the second letter where two-letter
                // prefixes exist; an empty name throws here, and the catch turns that into false.
                switch (p_Dev[0].Substring(0, 1))
                {
                    case "R":
                        DevTyp = DEV_R;
                        DevNum = Int32.Parse(p_Dev[0].Substring(1, p_Dev[0].Length - 1));
                        break;
                    case "B":
                        DevTyp = DEV_B;
                        // B and W numbers are hexadecimal, so B1A is 26.
                        DevNum = Int32.Parse(p_Dev[0].Substring(1, p_Dev[0].Length - 1), System.Globalization.NumberStyles.HexNumber);
                        break;
                    case "M":
                        // M and MR both give the MR type; a bare M throws on Substring, and the
                        // catch turns that into false.
                        if (p_Dev[0].Substring(1, 1) == "R")
                        {
                            DevTyp = DEV_MR;
                            DevNum = Int32.Parse(p_Dev[0].Substring(2, p_Dev[0].Length - 2));
                        }
                        else
                        {
                            DevTyp = DEV_MR;
                            DevNum = Int32.Parse(p_Dev[0].Substring(1, p_Dev[0].Length - 1));
                        }
                        break;
                    case "L":
                        if (p_Dev[0].Substring(1, 1) == "R")
                        {
                            DevTyp = DEV_LR;
                            DevNum = Int32.Parse(p_Dev[0].Substring(2, p_Dev[0].Length - 2));
                        }
                        else
                        {
                            DevTyp = DEV_LR;
                            DevNum = Int32.Parse(p_Dev[0].Substring(1, p_Dev[0].Length - 1));
                        }
                        break;
                    case "C":
                        // After C, the letters R, M and C select CR, CM and CC; any other
                        // character means the counter contact C, with the rest read as a decimal
                        // number.
                        switch (p_Dev[0].Substring(1, 1))
                        {
                            case "R":
                                DevTyp = DEV_CR;
                                DevNum = Int32.Parse(p_Dev[0].Substring(2, p_Dev[0].Length - 2));
                                break;
                            case "M":
                                DevTyp = DEV_CM;
                                DevNum = Int32.Parse(p_Dev[0].Substring(2, p_Dev[0].Length - 2));
                                break;
                            case "C":
                                DevTyp = DEV_CC;
                                DevNum = Int32.Parse(p_Dev[0].Substring(2, p_Dev[0].Length - 2));
                                break;
                            default:
                                DevTyp = DEV_C;
                                DevNum = Int32.Parse(p_Dev[0].Substring(1, p_Dev[0].Length - 1));
                                break;
                        }
                        break;
                    // DM and a bare D both give the DM type.
                    case "D":
                        if (p_Dev[0].Substring(1, 1) == "M")
                        {
                            DevTyp = DEV_DM;
                            DevNum = Int32.Parse(p_Dev[0].Substring(2, p_Dev[0].Length - 2));
                        }
                        else
                        {
                            DevTyp = DEV_DM;
                            DevNum = Int32.Parse(p_Dev[0].Substring(1, p_Dev[0].Length - 1));
                        }
                        break;
                    case "E":
                        // E, F and Z must be followed by M, M and F respectively; any other second
                        // letter is rejected.
                        if (p_Dev[0].Substring(1, 1) == "M")
                        {
                            DevTyp = DEV_EM;
                            DevNum = Int32.Parse(p_Dev[0].Substring(2, p_Dev[0].Length - 2));
                        }
                        else
                        {
                            endf = false;
                            goto EndFunction;
                        }
                        break;
                    case "F":
                        if (p_Dev[0].Substring(1, 1) == "M")
                        {
                            DevTyp = DEV_FM;
                            DevNum = Int32.Parse(p_Dev[0].Substring(2, p_Dev[0].Length - 2));
                        }
                        else
                        {
                            endf = false;
                            goto EndFunction;
                        }
                        break;
                    case "Z":
                        if (p_Dev[0].Substring(1, 1) == "F")
                        {
                            DevTyp = DEV_ZF;
                            DevNum = Int32.Parse(p_Dev[0].Substring(2, p_Dev[0].Length - 2));
                        }
                        else
                        {
                            endf = false;
                            goto EndFunction;
                        }
                        break;
                    case "W":
                        DevTyp = DEV_W;
                        DevNum = Int32.Parse(p_Dev[0].Substring(1, p_Dev[0].Length - 1), System.Globalization.NumberStyles.HexNumber);
                        break;
                    case "T":
                        // TC selects the timer current value; otherwise the name is the timer
                        // contact T with a decimal number.
                        if (p_Dev[0].Substring(1, 1) == "C")
                        {
                            DevTyp = DEV_TC;
                            DevNum = Int32.Parse(p_Dev[0].Substring(2, p_Dev[0].Length - 2));
                        }
                        else
                        {
                            DevTyp = DEV_T;
                            DevNum = Int32.Parse(p_Dev[0].Substring(1, p_Dev[0].Length - 1));
                        }
                        break;
                    default:
                        // A name with no known prefix is read as R with a plain decimal number, so
                        // 1205 parses like R1205, and any letters make Int32.Parse throw and
                        // return false.
                        DevTyp = DEV_R;
                        DevNum = Int32.Parse(p_Dev[0]);
                        break;
                }

                // Int32.Parse accepts a leading minus sign, so negative numbers are rejected here.
                if (DevNum < 0)
                {
                    endf = false;
                    goto EndFunction;
                }

                if (MIN_DEV <= DevTyp && DevTyp <= MAX_DEV)
                {
                    switch (DevTyp)
                    {
                        case DEV_TC:
                        case DEV_CC:
                            // Timer and counter current values take no bit suffix, and BitNum -1
                            // marks word access.
                            if (bend == 1)
                            {
                                endf = false;
                                goto EndFunction;
                            }
                            BitNum = -1;
                            endf = true;
                            goto EndFunction;
                        case DEV_DM:
                        case DEV_EM:
                        case DEV_FM:
                        case DEV_ZF:
                        case DEV_W:
                        case DEV_CM:
                            // Word devices take an optional bit from 0 to 15: DM100.15 gives
                            // BitNum 15, DM100.16 fails, and no suffix gives -1.
                            if (bend == 1)
                            {
                                BitNum = Int32.Parse(p_Dev[1]);
                                if (BitNum < 0 || 15 < BitNum)
                                {
                                    endf = false;
                                    goto EndFunction;
                                }
                            }
                            else
                            {
                                BitNum = -1;
                            }
                            endf = true;
                            goto EndFunction;
                        default:
                            // Bit devices accept no suffix at all.
                            if (bend == 1)
                            {
                                endf = false;
                                goto EndFunction;
                            }
                            if (DevTyp == DEV_R || DevTyp == DEV_MR || DevTyp == DEV_LR || DevTyp == DEV_CR)
                            {
                                // The last two decimal digits must be 0 to 15, so R1215 passes and
                                // R1216 fails.
                                int wrkbit = DevNum % 100;
                                if (wrkbit < 0 || 15 < wrkbit)
                                {
                                    endf = false;
                                    goto EndFunction;
                                }
                                if (fCom)
                                {
                                    // With fCom the number becomes a flat bit address of 16 points
                                    // per hundred: R1205 gives 12*16+5 = 197. Without fCom it
                                    // stays 1205, the form that RemakeDevice and the name helpers
                                    // expect.
                                    DevNum = ((DevNum / 100) * 16) + wrkbit;
                                }
                            }
                            BitNum = -1;
                            endf = true;
                            goto EndFunction;
                    }
                }
                endf = false;

            }
            catch
            {
                // Any parse or substring exception becomes false instead of reaching the caller.
                endf = false;
            }

            EndFunction:
            return endf;
        }

        /// <summary>
        /// Method to determine whether to used as a bit unit.
        /// </summary>
        /// <param name="Device">Device name to read it</param>
        /// <returns>True(use as bit unit), False(not use as bit unit)</returns>
        public override bool IsBitDevice(string Device)
        {
            int p_DevTyp;
            int p_DevNum;
            int p_DevBit;

            // Unparsable names return false.
            if (this.SeparateDevice(Device, out p_DevTyp, out p_DevNum, out p_DevBit))
            {
                // Bit types return true whatever else the name holds; word types return true only
                // with a bit suffix, so DM100.3 is true and DM100 is not.
                switch (p_DevTyp)
                {
                    case DEV_R:
                    case DEV_B:
                    case DEV_MR:
                    case DEV_LR:
                    case DEV_CR:
                    case DEV_T:
                    case DEV_C:
                        return true;
                }

                if (p_DevBit != -1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Method to determine whether to used as a word unit.
        /// </summary>
        /// <param name="Device">Device name to read it</param>
        /// <returns>True(use as word unit), False(not use as word unit)</returns>
        public override bool IsWordDevice(string Device)
        {
            int p_DevTyp;
            int p_DevNum;
            int p_DevBit;

            if (this.SeparateDevice(Device, out p_DevTyp, out p_DevNum, out p_DevBit))
            {
                // True only for word types without a bit suffix; bit types and names such as
                // DM100.3 return false.
                switch (p_DevTyp)
                {
                    case DEV_DM:
                    case DEV_EM:
                    case DEV_FM:
                    case DEV_ZF:
                    case DEV_W:
                    case DEV_TC:
                    case DEV_CC:
                    case DEV_CM:
                        if (p_DevBit == -1)
                        {
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Method to judge whether it is possible to deal in word light.
        /// </summary>
        /// <param name="Device">Device name</param>
        /// <returns>True(Word is possible), False(Word is not possible)</returns>
        public override bool IsWordAvailable(string Device)
        {
            int p_DevTyp;
            int p_DevNum;
            int p_DevBit;

            if (this.SeparateDevice(Device, out p_DevTyp, out p_DevNum, out p_DevBit))
            {
                // Word types without a suffix can always be used as a word, while bit devices
                // qualify only at the start of a 16-point word.
                switch (p_DevTyp)
                {
                    case DEV_DM:
                    case DEV_EM:
                    case DEV_FM:
                    case DEV_ZF:
                    case DEV_W:
                    case DEV_TC:
                    case DEV_CC:
                    case DEV_CM:
                        if (p_DevBit == -1)
                        {
                            return true;
                        }
                        break;
                    default:
                        if (p_DevTyp == DEV_R || p_DevTyp == DEV_MR || p_DevTyp == DEV_LR || p_DevTyp == DEV_CR)
                        {
                            // R-style names must end in 00, so R1200 is true and R1205 false.
                            if ((p_DevNum % 100) == 0)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // Other bit devices must be a multiple of 16: B10 (16) is true and B1A
                            // false, and T0 and T16 are true.
                            if ((p_DevNum & 0x0F) == 0)
                            {
                                return true;
                            }
                        }
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Method to reconstruct the device name considered an offset.
        /// </summary>
        /// <param name="Device">Device name</param>
        /// <param name="Offset">Offset</param>
        /// <returns>Device name after having reconstructed it</returns>
        public override String RemakeDevice(String Device, int Offset = 0)
        {
            int p_DevTyp;
            int p_DevNum;
            int p_DevBit;

            // Parses with fCom false so the number keeps its written form; an unparsable name
            // gives an empty string.
            if (this.SeparateDevice(Device, out p_DevTyp, out p_DevNum, out p_DevBit) == false)
            {
                return "";
            }
            return RemakeDevice(p_DevTyp, p_DevNum, p_DevBit, Offset);
        }
        
        /// <summary>
        /// Method to reconstruct the device name in WORD unit and considered an offset.
        /// </summary>
        /// <param name="Device">Device name</param>
        /// <param name="Offset">Offset in WORD unit</param>
        /// <returns>Device name after having reconstructed it</returns>
        public override string RemakeDeviceWord(string Device, int Offset)
        {
            // For bit devices and register bits a word offset becomes 16 bit addresses. Example:
            // R1000 with offset 1 gives R1100, and DM100.3 gives DM00101.3.
            int p_DevTyp;
            int p_DevNum;
            int p_DevBit;

            if (this.SeparateDevice(Device, out p_DevTyp, out p_DevNum, out p_DevBit) == false)
            {
                return "";
            }
            // Plain word devices keep the offset in words, so DM100 with offset 2 gives DM00102.
            if (JudgeDeviceType(p_DevTyp, p_DevNum, p_DevBit).fBitDev || p_DevBit >= 0)
            {
                Offset = Offset * 16;
            }

            return RemakeDevice(p_DevTyp, p_DevNum, p_DevBit, Offset);
        }

        /// <summary>
        /// Method to reconstruct the device name that it is handled in word light.
        /// </summary>
        /// <param name="Device">Device name</param>
        /// <returns>Device name after having reconstructed it</returns>
        public override string AdjustWordDevice(string Device)
        {
            int p_DevTyp;
            int p_DevNum;
            int p_DevBit;

            if (this.SeparateDevice(Device, out p_DevTyp, out p_DevNum, out p_DevBit) == false)
            {
                return "";
            }
            // Bit devices round down to the start of their 16-point word: R1205 gives R01200 and
            // B1A gives B0010. Word devices lose any bit suffix, so DM100.3 gives DM00100.
            if (JudgeDeviceType(p_DevTyp, p_DevNum, p_DevBit).fBitDev)
            {
                switch (p_DevTyp)
                {
                    case DEV_R:
                    case DEV_MR:
                    case DEV_LR:
                    case DEV_CR:
                        p_DevNum = p_DevNum / 100 * 100;
                        break;
                    default:
                        p_DevNum = p_DevNum & ~0x0F;
                        break;
                }
            }
            else
            {
                p_DevBit = -1;
            }

            return RemakeDevice(p_DevTyp, p_DevNum, p_DevBit, 0);
        }

        /// <summary>
        /// Method to return the device that the system default uses the bit unit.
        /// </summary>
        /// <returns>Device name default used in bit unit</returns>
        public override string GetDefaultBitDevice()
        {
            // Goes through RemakeDevice, so the result is the padded form R00000; the word default
            // below likewise becomes DM00000.
            return (this.RemakeDevice("R000"));
        }

        /// <summary>
        /// Method to return the device that the system default uses the word unit.
        /// </summary>
        /// <returns>Device name default used in word unit</returns>
        public override string GetDefaultWordDevice()
        {
            return (this.RemakeDevice("DM0"));
        }

        /// <summary>
        /// Method to return the mask data necessary when rebuild it by SetLong method that uses the bit unit.
        /// </summary>
        /// <param name="Device">Device name used in bit unit</param>
        /// <returns>Bit mask data</returns>
        public override int GetBitMaskData(string Device)
        {
            DeviceCodeType p_DevPrm;
            int p_DevTyp;
            int p_DevNum;
            int p_DevBit;

            // An unparsable name gives mask 1 rather than an error.
            if (this.SeparateDevice(Device, out p_DevTyp, out p_DevNum, out p_DevBit) == false)
            {
                return 1;
            }

            p_DevPrm = JudgeDeviceType(p_DevTyp, p_DevNum, p_DevBit);

            // A word-bit suffix gives its mask directly, so DM100.3 gives 8.
            if (p_DevBit >= 0)
            {
                return 1 << p_DevBit;
            }
            else if (p_DevPrm.fBitDev)
            {
                int p_DevBit2;
                switch (p_DevTyp)
                {
                    case DEV_R:
                    case DEV_MR:
                    case DEV_LR:
                    case DEV_CR:
                        // For R-style names the bit is the last two digits: R1205 gives 1 << 5 =
                        // 32.
                        p_DevBit2 = 1 << (p_DevNum % 100);
                        break;
                    default:
                        // num minus its 16-aligned base equals num & 15, so B1A gives 1 << 10 =
                        // 1024.
                        p_DevBit2 = 1 << (p_DevNum - (p_DevNum & ~0x0F));
                        break;
                }
                return p_DevBit2;
            }
            else
            {
                // Word devices without a suffix give 1.
                return 1;
            }
        }

        /// <summary>
        /// Method to judge the attribute of the device.
        /// </summary>
        /// <param name="typ">Device type</param>
        /// <param name="num">Device number</param>
        /// <param name="bit">Device bit designation (bit unit:0〜15, word unit:-1)</param>
        /// <returns>Device attribute</returns>
        private static DeviceCodeType JudgeDeviceType(int typ, int num, int bit)
        {
            // The result depends only on typ and on whether bit is -1.
            DeviceCodeType ret = new DeviceCodeType();

            switch (typ)
            {
                case DEV_R:
                case DEV_B:
                case DEV_MR:
                case DEV_LR:
                case DEV_CR:
                case DEV_T:
                case DEV_C:
                    // Bit devices can be addressed point by point and can also be read or written
                    // as whole 16-point words.
                    ret.fBitDev = true;
                    ret.fBitOK = true;
                    ret.fWordOK = true;
                    break;
                default:
                    // Word devices can always be used as words but count as bit-capable only with
                    // a bit suffix; SetBit and ResetBit rely on this to refuse DM100 and accept
                    // DM100.3.
                    ret.fWordDev = true;
                    if (bit != -1)
                    {
                        ret.fBitOK = true;
                    }
                    ret.fWordOK = true;
                    break;
            }
            // These types take hexadecimal numbers in text frames: R goes on the wire as X, and
            // ZF as ZR.
            if (typ == DEV_R || typ == DEV_B || typ == DEV_ZF || typ == DEV_W)
            {
                ret.fHex = true;
            }

            return ret;
        }

        /// <summary>
        /// Method to create the header and command data.
        /// </summary>
        /// <param name="Cmd">Command</param>
        /// <param name="SubCmd">Sub-command</param>
        /// <param name="ReqLen">Request data length</param>
        /// <param name="DataLenIdx">Request data length storage location index (out)</param>
        /// <returns>Header and command length sent</returns>
        private Int32 MakeHeaderAndCommandData(Int16 Cmd, Int16 SubCmd, Int16 ReqLen, out Int32 DataLenIdx)
        {
            int datalen;
            // The whole send buffer is cleared on each call, so the header must be built before
            // any field is appended after it.
            System.Array.Clear(_ComInfo.Bufs, 0, _ComInfo.Bufs.Length);

            if (IsAscii)
            {
                // The ASCII header is 30 upper-case hex characters: subheader 4, network 2, PC 2,
                // I/O 4, station 2, request length 4, CPU check timer 4, command 4 and subcommand
                // 4.
                string sWrkData = "5000" + NetworkNumber.ToString("X2") + PCNumber.ToString("X2") + ReqUnitIONumber.ToString("X4") + ReqUnitStnNumber.ToString("X2") + ReqLen.ToString("X4") + CPUCheckTime.ToString("X4") + Cmd.ToString("X4") + SubCmd.ToString("X4");

                // The request length field starts after 4+2+2+4+2 = 14 characters; callers use
                // this index to overwrite it per chunk.
                DataLenIdx = 14;

                datalen = sWrkData.Length;
                for (int i = 0; i < sWrkData.Length; i++)
                {
                    _ComInfo.Bufs[i] = (Byte)(sWrkData[i]);
                }
            }
            else
            {
                int i = 0;
                // The binary header has two subheader bytes, then network, PC, a 2-byte I/O number
                // and the station, which puts the length field at offset 7; timer, command and
                // subcommand bring the header to 15 bytes.
                _ComInfo.Bufs[0] = 0x50;
                _ComInfo.Bufs[1] = 0x00;
                i += 2;

                // Routing values come from _RoutePrm here rather than from the properties the
                // ASCII branch formats.
                CopyMemory(ref _ComInfo.Bufs, i, _RoutePrm.Network, 1);
                i++;
                CopyMemory(ref _ComInfo.Bufs, i, _RoutePrm.PC, 1);
                i++;
                CopyMemory(ref _ComInfo.Bufs, i, _RoutePrm.RequestIO, 2);
                i += 2;
                CopyMemory(ref _ComInfo.Bufs, i, _RoutePrm.RequestSTN, 1);
                i++;

                DataLenIdx = i;
                CopyMemory(ref _ComInfo.Bufs, i, ReqLen, 2);
                i += 2;
                CopyMemory(ref _ComInfo.Bufs, i, _RoutePrm.CPUCheck, 2);
                i += 2;

                CopyMemory(ref _ComInfo.Bufs, i, Cmd, 2);
                i += 2;
                CopyMemory(ref _ComInfo.Bufs, i, SubCmd, 2);
                i += 2;

                datalen = i;
            }

            return datalen;
        }

        /// <summary>
        /// Method to generate the device name for communication in design time (ASCII data).
        /// </summary>
        /// <param name="idx">Index</param>
        /// <param name="typ">Device type</param>
        /// <param name="num">Device number</param>
        /// <param name="fHex">Whether to use HEX (True, False)</param>
        /// <returns>Index</returns>
        private int SetSendBufForDeviceInfoAsc(int idx, int typ, int num, bool fHex)
        {
            string Device;
            int i;
            // EM shares the D* code with DM and is placed 100000 higher, so EM5 is sent as
            // D*100005.
            if (typ == DEV_EM)
            {
                num += 100000;
            }

            // The number is masked to 24 bits and padded to six characters, in hexadecimal for R,
            // B, ZF and W and in decimal otherwise; R1205, packed to 197 by SeparateDevice, is
            // sent as X*0000C5.
            if (fHex)
            {
                Device = GetDeviceCodeAsc(typ) + (num & 0xFFFFFF).ToString("X6");
            }
            else
            {
                Device = GetDeviceCodeAsc(typ) + (num & 0xFFFFFF).ToString("D6");
            }

            for (i = 0; i < Device.Length; i++)
            {
                _ComInfo.Bufs[idx + i] = (Byte)(Device[i]);
            }

            // Returns the index just past the eight characters written.
            return idx + i;
        }

        /// <summary>
        /// Method to set the data to send in ASCII data.
        /// </summary>
        /// <param name="idx">Index</param>
        /// <param name="data">Data (set the value for byte unit for the following)
        ///  *1 Byte unit number of devices etc data
        /// </param>
        /// <param name="fbyte">Whether to basis of the byte (True, False)</param>
        /// <returns>Index</returns>
        private int SetSendBufForDataInfoAsc(int idx, Int16 data, bool fbyte = false)
        {
            string wrks;
            int i;

            // The word form writes four hex characters; the byte form keeps the last two, which
            // the random commands use for their one-byte counts.
            if (fbyte == false)
            {
                wrks = data.ToString("X4");
            }
            else
            {
                string wrk = data.ToString("X4");
                wrks = wrk.Substring(2, wrk.Length - 2); //１バイト指定の場合は２バイトの指定に演算されるため不要な０は削除する[0x7890]→[0x90]
            }
            for (i = 0; i < wrks.Length; i++)
            {
                _ComInfo.Bufs[idx + i] = (Byte)(wrks[i]);
            }

            return idx + i;
        }

        /// <summary>
        /// Method to generate the device name for communication in design time (BIN data).
        /// </summary>
        /// <param name="idx">Index</param>
        /// <param name="typ">Device type</param>
        /// <param name="num">Device number</param>
        /// <returns>Index</returns>
        private int SetSendBufForDeviceInfoBin(int idx, int typ, int num)
        {
            // EM gets the same 100000 offset as in the ASCII encoder and, in GetDeviceCodeBin, the
            // same code as DM.
            if (typ == DEV_EM)
            {
                num += 100000;
            }
            // The number is written as four bytes, and the fourth is then overwritten by the type
            // code, leaving a 3-byte number whose bits above 24 are dropped.
            CopyMemory(ref _ComInfo.Bufs, idx, num, 4);
            _ComInfo.Bufs[idx + 3] = (Byte)GetDeviceCodeBin(typ);

            return idx + 4;
        }

        /// <summary>
        /// Method to check storage data length of the response header and response data.
        /// </summary>
        /// <param name="RecvLen">The data length that was received</param>
        /// <param name="EndCode">Response code (out)</param>
        /// <param name="ResIdx">Response data storage location index (out)</param>
        /// <param name="ResLen">Response data length (out)</param>
        /// <returns>Processing result (0:Successful, other than 0:Error code)</returns>
        private int CheckHeaderData(int RecvLen, out Int16 EndCode, out Int32 ResIdx, out Int32 ResLen)
        {
            int i = 0;

            EndCode = 0;
            ResIdx = 0;
            ResLen = 0;

            int endi;

            try
            {
                if (IsAscii)
                {
                    // An ASCII reply needs at least 22 characters: subheader 4, routing 10, length
                    // 4 and end code 4.
                    if (RecvLen < 11 * 2)
                    {
                        endi = RET_RECV_LENGTH_ERROR;
                        goto Endsub;
                    }
                    // The first four characters must match the fixed response subheader, otherwise
                    // the reply is rejected as a header error.
                    if (_ComInfo.Bufr[0] != 0x44 || _ComInfo.Bufr[1] != 0x30 || _ComInfo.Bufr[2] != 0x30 || _ComInfo.Bufr[3] != 0x30)
                    {
                        endi = RET_HEADER_INFO_ERROR;
                        goto Endsub;
                    }
                    i += 4;//4バイト分

                    i += 10;//10バイト分
                    
                    // The length field includes the end code, so its 4 characters are subtracted
                    // to leave the data length; a field of 0x0F04 (3844) gives 3840 characters,
                    // enough for 960 words.
                    ResLen = Int32.Parse(((Char)_ComInfo.Bufr[i]).ToString() + ((Char)_ComInfo.Bufr[i + 1]).ToString() + ((Char)_ComInfo.Bufr[i + 2]).ToString() + ((Char)_ComInfo.Bufr[i + 3]).ToString(), System.Globalization.NumberStyles.HexNumber) - 4;
                    i += 4;

                    EndCode = Int16.Parse(((Char)_ComInfo.Bufr[i]).ToString() + ((Char)_ComInfo.Bufr[i + 1]).ToString() + ((Char)_ComInfo.Bufr[i + 2]).ToString() + ((Char)_ComInfo.Bufr[i + 3]).ToString(), System.Globalization.NumberStyles.HexNumber);
                    i += 4;

                    // ResIdx stays 0 when the reply ends at the end code, as write replies do.
                    if (RecvLen > i)
                    {
                        ResIdx = i;
                    }
                }
                else
                {
                    Int16 wrkshort = 0;
                    // A binary reply needs at least 11 bytes: subheader 2, routing 5, length 2 and
                    // end code 2.
                    if (RecvLen < 11)
                    {
                        endi = RET_RECV_LENGTH_ERROR;
                        goto Endsub;
                    }
                    if (_ComInfo.Bufr[i] != 0xD0 || _ComInfo.Bufr[i + 1] != 0x00)
                    {
                        endi = RET_HEADER_INFO_ERROR;
                        goto Endsub;
                    }
                    i += 2;
                    i += 5;
                    // Length and end code are each read as 2-byte values, and the 2-byte end code
                    // is subtracted from the length to leave the data byte count.
                    CopyMemory(ref wrkshort, _ComInfo.Bufr, i);
                    ResLen = wrkshort - 2;
                    i += 2;
                    CopyMemory(ref wrkshort, _ComInfo.Bufr, i);
                    EndCode = wrkshort;
                    i += 2;

                    if (RecvLen > i)
                    {
                        ResIdx = i;
                    }
                }
                endi = RET_OK;

            }
            catch
            {
                // A parse failure, such as non-hex text in the ASCII fields, is reported as a
                // header error.
                endi = RET_HEADER_INFO_ERROR;
            }

    Endsub:
            return endi;

        }

        /// <summary>
        /// Method to write the bit device of other station.
        /// </summary>
        /// <param name="Device">Device to write it</param>
        /// <param name="fset">Bit value to write it</param>
        /// <returns>Processing result (0:Successful, other than 0:Error code)</returns>
        private int WriteBitDevice(string Device, bool fset)
        {
            if (IsOpened() == false)
            {
                return RET_NOT_OPENED;
            }

            int siz;
            int p_DevTyp;
            int p_DevNum;
            int p_DevBit;
            DeviceCodeType p_DevPrm;

            int endi;
            int datalen;
            short endcd;

            System.Diagnostics.Stopwatch Stopwatch;

            int i, j;

            // Parses with fCom true, so R-style bits become packed addresses as in the block
            // methods.
            if (SeparateDevice(Device, out p_DevTyp, out p_DevNum, out p_DevBit, true) == false)
            {
                return RET_INVALID_ARGUMENT;
            }
            p_DevPrm = JudgeDeviceType(p_DevTyp, p_DevNum, p_DevBit);
            // Only R, B, MR, LR and CR can be written here; word devices and the timer and counter
            // contacts T and C are refused.
            if (p_DevPrm.fBitDev == false || p_DevTyp < MIN_DEV || MAX_DEV < p_DevTyp || p_DevTyp == DEV_T || p_DevTyp == DEV_C)
            {
                return RET_DEVICE_CODE_ERROR;
            }

            Stopwatch = System.Diagnostics.Stopwatch.StartNew();

            if (IsAscii)
            {
                // ASCII request length is 25: 12 for timer, command and subcommand, 8 for the
                // device, 4 for the point count and 1 for the value character.
                siz = MakeHeaderAndCommandData(0x1401, 0x0001, 25, out i);
                siz = SetSendBufForDeviceInfoAsc(siz, p_DevTyp, p_DevNum, p_DevPrm.fHex);
                // The point count is 1, so exactly one value character follows.
                siz = SetSendBufForDataInfoAsc(siz, 1);
                if (fset)
                {
                    _ComInfo.Bufs[siz] = 0x31;  // 1のASCIIデータ   
                }
                else
                {
                    _ComInfo.Bufs[siz] = 0x30;  // 0のASCIIデータ   
                }
                siz++;

                endi = SendData(siz);
                if (endi != 0)
                {
                    Stopwatch.Stop();
                    _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                    return endi;
                }
                endi = ReceiveWithTimeoutChecking(out datalen);
                if (endi != 0)
                {
                    Stopwatch.Stop();
                    _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                    return endi;
                }
                endi = CheckHeaderData(datalen, out endcd, out i, out j);
                if (endi != 0)
                {
                    Stopwatch.Stop();
                    _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                    return endi;
                }
                if (endcd != 0)
                {
                    Stopwatch.Stop();
                    _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                    return endcd & 0xFFFF;
                }
            }
            else
            {
                // Binary request length is 13: 6 for timer, command and subcommand, 4 for the
                // device, 2 for the point count and 1 value byte.
                siz = MakeHeaderAndCommandData(0x1401, 0x0001, 13, out j);
                siz = SetSendBufForDeviceInfoBin(siz, p_DevTyp, p_DevNum);
                CopyMemory(ref _ComInfo.Bufs, siz, 1, 2);
                siz += 2;
                if (fset)
                {
                    // The single point sits in the upper four bits of the value byte, so on is
                    // 0x10 and off is 0x00.
                    _ComInfo.Bufs[siz] = 0x10;  // 1のデータ
                }
                else
                {
                    _ComInfo.Bufs[siz] = 0x00;
                }
                siz++;

                endi = SendData(siz);
                if (endi != 0)
                {
                    Stopwatch.Stop();
                    _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                    return endi;
                }
                endi = ReceiveWithTimeoutChecking(out datalen);
                if (endi != 0)
                {
                    Stopwatch.Stop();
                    _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                    return endi;
                }
                endi = CheckHeaderData(datalen, out endcd, out j, out i);
                if (endi != 0)
                {
                    Stopwatch.Stop();
                    _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                    return endi;
                }
                if (endcd != 0)
                {
                    Stopwatch.Stop();
                    _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
                    return endcd & 0xFFFF;
                }
            }

            Stopwatch.Stop();
            _ComInfo.Elapsed = Stopwatch.ElapsedMilliseconds;
            return RET_OK;
        }

        /// <summary>
        /// Method to reconstruct the device name considered an offset.
        /// </summary>
        /// <param name="DevTyp">Device type</param>
        /// <param name="DevNum">Device number</param>
        /// <param name="BitNum">Device bit number</param>
        /// <param name="Offset">Offset</param>
        /// <returns>Device name after having reconstructed it</returns>
        private static String RemakeDevice(int DevTyp, int DevNum, int BitNum, int Offset)
        {
            int nm;
            int wrk;
            int wrkbit;

            // A negative BitNum builds a whole-device or bit-device name; otherwise a word-bit
            // name with a dot is built further down.
            if (BitNum < 0)
            {
                switch (DevTyp)
                {
                    case DEV_R:
                    case DEV_MR:
                    case DEV_LR:
                    case DEV_CR:
                        // R-style numbers split into their hundred and a bit 0 to 15, and the
                        // offset moves the bit with a carry of 16 per hundred: R1214 plus 3 gives
                        // R01301, and R1200 minus 1 gives R01115.
                        wrk = DevNum / 100 * 100;
                        wrkbit = DevNum % 100;

                        // A number whose last two digits exceed 15 yields an empty string.
                        if (wrkbit < 0 || 15 < wrkbit)
                        {
                            return "";
                        }

                        wrkbit += Offset;
                        while (wrkbit > 15)
                        {
                            wrk += 100;
                            wrkbit -= 16;
                        }
                        while (wrkbit < 0)
                        {
                            wrk -= 100;
                            wrkbit += 16;
                        }
                        nm = wrk + wrkbit;
                        break;
                    default:
                        // Other types simply add the offset, so DM100 plus 5 gives DM00105 and B1A
                        // plus 6 gives B0020.
                        nm = DevNum + Offset;
                        break;
                }

                // A result below zero yields an empty string instead of a name.
                if (nm < 0)
                {
                    return ("");
                }

                // Widths are fixed: five decimal digits for R, MR, LR, DM, EM, FM and ZF, four hex
                // digits for B and W, and four decimal digits for CR, T, TC, C, CC and CM.
                switch (DevTyp)
                {
                    case DEV_R:
                        return ("R" + nm.ToString("D5"));
                    case DEV_B:
                        return ("B" + nm.ToString("X4"));
                    case DEV_MR:
                        return ("MR" + nm.ToString("D5"));
                    case DEV_LR:
                        return ("LR" + nm.ToString("D5"));
                    case DEV_CR:
                        return ("CR" + nm.ToString("D4"));
                    case DEV_DM:
                        return ("DM" + nm.ToString("D5"));
                    case DEV_EM:
                        return ("EM" + nm.ToString("D5"));
                    case DEV_FM:
                        return ("FM" + nm.ToString("D5"));
                    case DEV_ZF:
                        return ("ZF" + nm.ToString("D5"));
                    case DEV_W:
                        return ("W" + nm.ToString("X4"));
                    case DEV_T:
                        return ("T" + nm.ToString("D4"));
                    case DEV_TC:
                        return ("TC" + nm.ToString("D4"));
                    case DEV_C:
                        return ("C" + nm.ToString("D4"));
                    case DEV_CC:
                        return ("CC" + nm.ToString("D4"));
                    case DEV_CM:
                        return ("CM" + nm.ToString("D4"));
                    default:
                        break;
                }
                return ("");
            }

            // The offset carries across words in steps of 16. C# division and remainder truncate
            // toward zero, so a negative remainder borrows one word: DM100.3 minus 5 gives -2,
            // which becomes word 99, bit 14.
            wrk = (BitNum + Offset) / 16;
            wrkbit = (BitNum + Offset) % 16;

            if (wrkbit < 0)
            {
                wrk--;
                wrkbit += 16;
            }

            nm = wrk + DevNum;

            if (nm < 0)
            {
                return ("");
            }

            // Only word types can carry a bit; a bit type with BitNum 0 or more yields an empty
            // string.
            switch (DevTyp)
            {
                case DEV_DM:
                    return ("DM" + nm.ToString("D5") + "." + wrkbit.ToString());
                case DEV_EM:
                    return ("EM" + nm.ToString("D5") + "." + wrkbit.ToString());
                case DEV_FM:
                    return ("FM" + nm.ToString("D5") + "." + wrkbit.ToString());
                case DEV_ZF:
                    return ("ZF" + nm.ToString("D5") + "." + wrkbit.ToString());
                case DEV_W:
                    return ("W" + nm.ToString("X4") + "." + wrkbit.ToString());
                case DEV_CM:
                    return ("CM" + nm.ToString("D4") + "." + wrkbit.ToString());
                default:
                    break;
            }

            return ("");

        }

        /// <summary>
        /// Method that return is made string that is necessary in communication it from the device type in message (ASCII data).
        /// </summary>
        /// <param name="DevTyp">Device type</param>
        /// <returns>Communication code</returns>
        private static String GetDeviceCodeAsc(int DevTyp)
        {
            string ret = "";
            // Two-character type codes for ASCII frames; EM shares DM's code, and a type with no
            // case gives an empty string.
            switch (DevTyp)
            {
                case DEV_R:
                    ret = "X*";
                    break;
                case DEV_B:
                    ret = "B*";
                    break;
                case DEV_MR:
                    ret = "M*";
                    break;
                case DEV_LR:
                    ret = "L*";
                    break;
                case DEV_CR:
                    ret = "SM";
                    break;
                case DEV_CM:
                    ret = "SD";
                    break;
                case DEV_DM:
                    ret = "D*";
                    break;
                case DEV_EM:
                    ret = "D*";
                    break;
                case DEV_FM:
                    ret = "R*";
                    break;
                case DEV_ZF:
                    ret = "ZR";
                    break;
                case DEV_W:
                    ret = "W*";
                    break;
                case DEV_T:
                    ret = "TS";
                    break;
                case DEV_TC:
                    ret = "TN";
                    break;
                case DEV_C:
                    ret = "CS";
                    break;
                case DEV_CC:
                    ret = "CN";
                    break;
                default:
                    ret = "";
                    break;
            }

            return ret;
        }
        /// <summary>
        /// Method that return is made string that is necessary in communication it from the device type in message (BIN data).
        /// </summary>
        /// <param name="DevTyp">Device type</param>
        /// <returns>Communication code</returns>
        private static Byte GetDeviceCodeBin(int DevTyp)
        {
            Byte ret;
            // One-byte type codes for binary frames; EM again shares DM's code, and a type with no
            // case gives 0.
            switch (DevTyp)
            {
                case DEV_R:
                    ret = 0x9C;
                    break;
                case DEV_B:
                    ret = 0xA0;
                    break;
                case DEV_MR:
                    ret = 0x90;
                    break;
                case DEV_LR:
                    ret = 0x92;
                    break;
                case DEV_CR:
                    ret = 0x91;
                    break;
                case DEV_CM:
                    ret = 0xA9;
                    break;
                case DEV_DM:
                    ret = 0xA8;
                    break;
                case DEV_EM:
                    ret = 0xA8;
                    break;
                case DEV_FM:
                    ret = 0xAF;
                    break;
                case DEV_ZF:
                    ret = 0xB0;
                    break;
                case DEV_W:
                    ret = 0xB4;
                    break;
                case DEV_T:
                    ret = 0xC1;
                    break;
                case DEV_TC:
                    ret = 0xC2;
                    break;
                case DEV_C:
                    ret = 0xC4;
                    break;
                case DEV_CC:
                    ret = 0xC5;
                    break;
                default:
                    ret = 0x00;
                    break;
            }

            return ret;
        }
        /// <summary>
        /// Device attributes structure.
        /// </summary>
        private struct DeviceCodeType
        {
            /// <summary>
            /// JudgeDeviceType sets exactly one of fBitDev and fWordDev; fBitOK and fWordOK say
            /// which kinds of access a parsed name allows, and fHex selects hexadecimal numbers in
            /// ASCII device fields.
            /// </summary>
            public bool fBitDev;
            public bool fWordDev;
            public bool fBitOK;
            public bool fWordOK;
            public bool fHex;
        }

        /// <summary>
        /// Method to provide whether the communication is possible.
        /// </summary>
        /// <returns>True(Open), False(Not open)</returns>
        public override bool IsOpened()
        {
            // ReadDeviceBlock, WriteDeviceBlock, the random methods and WriteBitDevice check this
            // first and return RET_NOT_OPENED when it is false.
            return base.IsOpened();
        }

        /// <summary>
        /// Method to open communication.
        /// </summary>
        /// <returns>Processing result, 0:Successful, -1:Failed</returns>
        public override int Open()
        {
            // Opening is handled entirely by PLCComm.
            return base.Open();
        }

        /// <summary>
        /// Method to close communication.
        /// </summary>
        /// <returns>Processing result, 0:Successful, -1:Failed</returns>
        public override int Close()
        {
            // Closing is handled entirely by PLCComm.
            return base.Close();
        }

        /// <summary>
        /// Method to compare the magnitude of the device names.
        /// </summary>
        /// <param name="x">Device name</param>
        /// <param name="y">Device name</param>
        /// <returns>-1:x less than y, 0:x equals y, 1:x greater than y</returns>
        public override int Compare(string x, string y)
        {
            // Ordering of device names is passed to PLCComm unchanged.
            return base.Compare(x, y);
        }
    }
}
