/*
 * Talks to a PLC over a binary request/response protocol on TCP or UDP. It turns text device
 * addresses into request frames and parses the replies into Int16 arrays. Open first runs a
 * node-address step, an exchange on TCP or a local-adapter lookup on UDP, and stores the result in
 * SA1, which each request built by MakeHeaderAndCommandData carries. Every read or write assembles
 * its frame in the shared send buffer _ComInfo.Bufs, patches the TCP length last, sends it,
 * receives into _ComInfo.Bufr and validates the reply with CheckHeaderData. SeparateDevice and the
 * private RemakeDevice convert between address text and a numeric type, number and bit index, and
 * time spent on the wire is left in _ComInfo.Elapsed.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;

namespace PLCLib
{
    /// <summary>
    /// OMRON PLC
    /// オムロン　FINS
    /// </summary>
    [Microsoft.VisualBasic.ComClass()]
    public class PLC_Fins : PLCComm
    {
        // Device Type
        private const int DEV_BIT_IO = 0;
        /// <summary>
        /// Bit-indexed types run from 0 to 32, and each word type is its bit counterpart plus 100.
        /// A single comparison against DEV_WORD_IO therefore separates the two families. The
        /// numbered E banks are consecutive, so DEV_BIT_E0 + bank and DEV_WORD_E0 + bank give the
        /// type for banks 0 to 0x18.
        /// </summary>
        private const int DEV_BIT_W = 1;
        private const int DEV_BIT_H = 2;
        private const int DEV_BIT_A = 3;
        private const int DEV_BIT_T = 4;
        private const int DEV_BIT_C = 5;
        private const int DEV_BIT_D = 6;
        private const int DEV_BIT_E = 7;
        private const int DEV_BIT_E0 = 8;
        private const int DEV_BIT_E1 = 9;
        private const int DEV_BIT_E2 = 10;
        private const int DEV_BIT_E3 = 11;
        private const int DEV_BIT_E4 = 12;
        private const int DEV_BIT_E5 = 13;
        private const int DEV_BIT_E6 = 14;
        private const int DEV_BIT_E7 = 15;
        private const int DEV_BIT_E8 = 16;
        private const int DEV_BIT_E9 = 17;
        private const int DEV_BIT_EA = 18;
        private const int DEV_BIT_EB = 19;
        private const int DEV_BIT_EC = 20;
        private const int DEV_BIT_ED = 21;
        private const int DEV_BIT_EE = 22;
        private const int DEV_BIT_EF = 23;
        private const int DEV_BIT_E10 = 24;
        private const int DEV_BIT_E11 = 25;
        private const int DEV_BIT_E12 = 26;
        private const int DEV_BIT_E13 = 27;
        private const int DEV_BIT_E14 = 28;
        private const int DEV_BIT_E15 = 29;
        private const int DEV_BIT_E16 = 30;
        private const int DEV_BIT_E17 = 31;
        private const int DEV_BIT_E18 = 32;
        /// <summary>
        /// These bounds drive the range checks in SeparateDevice, InverseBit, WriteBitDevice and
        /// RemakeDevice. A new bit type placed after DEV_BIT_E18 must move MAX_DEV_BIT, or
        /// SeparateDevice rejects it as belonging to neither family.
        /// </summary>
        private const int MIN_DEV_BIT = DEV_BIT_IO;
        private const int MAX_DEV_BIT = DEV_BIT_E18;
        /// <summary>
        /// Each word constant mirrors the bit constant of the same suffix at +100. AdjustWordDevice
        /// converts a bit address to its containing word by relying on exactly this offset.
        /// </summary>
        private const int DEV_WORD_IO = 100;
        private const int DEV_WORD_W = 101;
        private const int DEV_WORD_H = 102;
        private const int DEV_WORD_A = 103;
        private const int DEV_WORD_T = 104;
        private const int DEV_WORD_C = 105;
        private const int DEV_WORD_D = 106;
        private const int DEV_WORD_E = 107;
        private const int DEV_WORD_E0 = 108;
        private const int DEV_WORD_E1 = 109;
        private const int DEV_WORD_E2 = 110;
        private const int DEV_WORD_E3 = 111;
        private const int DEV_WORD_E4 = 112;
        private const int DEV_WORD_E5 = 113;
        private const int DEV_WORD_E6 = 114;
        private const int DEV_WORD_E7 = 115;
        private const int DEV_WORD_E8 = 116;
        private const int DEV_WORD_E9 = 117;
        private const int DEV_WORD_EA = 118;
        private const int DEV_WORD_EB = 119;
        private const int DEV_WORD_EC = 120;
        private const int DEV_WORD_ED = 121;
        private const int DEV_WORD_EE = 122;
        private const int DEV_WORD_EF = 123;
        private const int DEV_WORD_E10 = 124;
        private const int DEV_WORD_E11 = 125;
        private const int DEV_WORD_E12 = 126;
        private const int DEV_WORD_E13 = 127;
        private const int DEV_WORD_E14 = 128;
        private const int DEV_WORD_E15 = 129;
        private const int DEV_WORD_E16 = 130;
        private const int DEV_WORD_E17 = 131;
        private const int DEV_WORD_E18 = 132;
        /// <summary>
        /// The word family spans 100 to 132. Values from 33 to 99 belong to neither range, and
        /// RemakeDevice returns an empty string for them.
        /// </summary>
        private const int MIN_DEV_WORD = DEV_WORD_IO;
        private const int MAX_DEV_WORD = DEV_WORD_E18;

        /// <summary>
        /// Constructor
        /// </summary>
        public PLC_Fins() : base()
        {
            // Sets the default port and binary framing. Open returns a parameter error whenever
            // IsAscii is true, because every frame here is built as raw bytes.
            _ComPrm.Port = 9600;
            _ComPrm.fAscii = false;
        }

        /// <summary>
        /// このPLCライブラリがサポートするメーカー名
        /// </summary>
        public override VenderNames VenderName
        {
            get
            {
                return VenderNames.OMRON;
            }
        }

        /// <summary>
        /// このPLCライブラリがサポートするプロトコル
        /// </summary>
        public override ProtocolNames ProtocolName
        {
            get
            {
                return ProtocolNames.FINS;
            }
        }

        /// <summary>
        /// ログ採取の有無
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

        /// <summary>
        /// ログ採取先パス
        /// </summary>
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

        /// <summary>
        /// Timeout時間
        /// </summary>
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

        /// <summary>
        /// IPアドレス
        /// </summary>
        public override string IPAddress
        {
            // GetFinsNodeAddressUDP passes this value to System.Net.IPAddress.Parse. With UDP it
            // must therefore be a literal address, because a host name makes Parse throw out of
            // Open.
            get
            {
                return base.IPAddress;
            }
            set
            {
                base.IPAddress = value;
            }
        }

        /// <summary>
        /// ポート番号
        /// </summary>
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

        /// <summary>
        /// UDP使用有無
        /// </summary>
        public override bool IsUdp
        {
            // Selects the framing. When false, requests get the 16-byte stream prefix, replies are
            // checked for it, and Open performs the TCP exchange. When true, frames start directly
            // with the 10-byte header and SA1 comes from the local adapters.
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
        /// 宛先ネットワークアドレス
        /// </summary>
        public override int DNA
        {
            // MakeHeaderAndCommandData keeps only the low byte of DNA, DA1 and DA2 when it writes
            // them into the request header. For example, 300 would be sent as 44.
            get
            {
                return base.DNA;
            }
            set
            {
                base.DNA = value;
            }
        }

        /// <summary>
        /// 宛先ノードアドレス
        /// </summary>
        public override int DA1
        {
            get
            {
                return base.DA1;
            }
            set
            {
                base.DA1 = value;
            }
        }

        /// <summary>
        /// 宛先ユニットアドレス
        /// </summary>
        public override int DA2
        {
            get
            {
                return base.DA2;
            }
            set
            {
                base.DA2 = value;
            }
        }

        /// <summary>
        /// PLCとの回線をオープンする
        /// </summary>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        // TCP:
        //    GetFinsNodeAddressTCP() で ノードアドレス取得
        //
        // UDP: 
        //    GetFinsNodeAddressUDP() で ノードアドレス取得
        public override int Open()
        {
            // The base connection must be up before the node-address step can talk to the PLC. SA1
            // must be known before any request is framed, so the address step runs inside Open
            // rather than lazily.
            int retValue;

            // ASCII mode is refused before the connection is touched.
            if (IsAscii)
            {
                return RET_PARAMETER_ERROR;
            }

            retValue = base.Open();
            if (retValue != RET_NORMAL)
            {
                return retValue;
            }

            if (IsUdp == false)
            {
                retValue = GetFinsNodeAddressTCP();
            }
            else
            {
                retValue = GetFinsNodeAddressUDP();
            }

            if (retValue != RET_NORMAL)
            {
                // A failed address step closes the link again, so a failed Open does not leave a
                // connection behind without a node address.
                Close();
                return retValue;
            }

            return RET_NORMAL;
        }

        /// <summary>
        /// <para>デバイスを指定して指定数のWORDデータを読み出す</para>
        /// </summary>
        /// <param name="Device">デバイス名称/ビット桁指定は不可能 
        /// ＊一度に送受信できるデータの数に制限がある(M600(TCP-IP)では1998バイト以下)</param>
        /// <param name="size">必要データ点数</param>
        /// <param name="data">必要データ領域を予約しておくこと</param>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        public override int ReadDeviceBlock(string Device, int size, ref Int16[] data)
        {
            // Reads size consecutive points starting at Device, in requests of at most maxWordSize
            // points, advancing devNum between requests. Word addresses return two big-endian
            // bytes per point. Timer and counter flag addresses (T, TS, C, CS) return one byte per
            // point, each stored as its own Int16. Other bit-indexed addresses such as W10.03 are
            // refused. If a later request fails, the points already copied into data stay there.
            int retValue;
            int sendSize;
            int receSize;
            int index;
            int msgIndex;
            bool fBit;
            int maxWordSize;
            int count;
            Int16 endCode = 0;
            int resIdx;
            int resLen;
            int devTyp;
            int devNum;
            int bitNum;
            int i;

            // Open判定
            if (IsOpened() == false)
            {
                return RET_NOT_OPENED;
            }

            // デバイスチェック
            if (SeparateDevice(Device, out devTyp, out devNum, out bitNum) == false)
            {
                return RET_INVALID_ARGUMENT;
            }

            // 引数チェック
            if ((size < 1) || (data.Length < (size)))
            {
                return RET_INVALID_ARGUMENT;
            }

            // ビットデバイスタイプか?
            if ((devTyp == DEV_BIT_T) || (devTyp == DEV_BIT_C))
            {
                fBit = true;
            }
            else
            {
                fBit = false;
            }

            // WORDデバイス指定かどうか
            if (devTyp < DEV_WORD_IO)
            {
                // Below 100 only the timer and counter flags are allowed, because every other
                // bit-family type carries a bit index that a block read cannot use.
                if (fBit == false)
                {
                    return RET_DEVICE_CODE_ERROR;
                }
            }

            // 最大点数を決定
            maxWordSize = 999;
            // A flag point takes one reply byte instead of two, so twice as many fit in a request:
            // 999 words or 1998 flags.
            if (fBit)
            {
                maxWordSize <<= 1;
            }

            Stopwatch sw = Stopwatch.StartNew();

            // 読み出し処理
            msgIndex = MakeHeaderAndCommandData(0x0101);
            // The header and command are built once. Each pass overwrites the buffer from msgIndex
            // onward and sends only up to the new sendSize.
            index = 0;
            while (size > 0)
            {
                Int16 buf = 0;

                // For example, 2500 words from D0 go out as 999, 999 and 502 points, starting at
                // D0, D999 and D1998.
                if (size < maxWordSize)
                {
                    count = size;
                }
                else
                {
                    count = maxWordSize;
                }
                // sendSize restarts at msgIndex, so only the device and count sections are rebuilt
                // for each pass.
                sendSize = msgIndex;
                if (fBit == false)
                {
                    // receSize is the smallest payload that can hold the requested points. It is
                    // compared with resLen once the header check passes.
                    receSize = count * 2;
                }
                else
                {
                    receSize = count;
                }

                // デバイスとサイズ指定
                sendSize = SetSendBufForDeviceInfo(sendSize, devTyp, devNum, bitNum);
                sendSize = SetSendBufForSizeInfo(sendSize, count);

                // finsヘッダのlength指定
                SetFinsTCPHeaderLength(sendSize);

                // データ送信
                retValue = SendData(sendSize);
                if (retValue != RET_NORMAL)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return retValue;
                }

                // データ受信
                retValue = ReceiveWithTimeoutChecking(out sendSize);
                // The received length comes back through the out argument, and sendSize is reused
                // to hold it for CheckHeaderData.
                if (retValue != RET_NORMAL)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return retValue;
                }

                // ヘッダ部チェック
                retValue = CheckHeaderData(sendSize, out endCode, out resIdx, out resLen);
                if (retValue != RET_NORMAL)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return retValue;
                }
                // The PLC's own end code is returned instead of a RET_ constant. The & 0xFFFF
                // widens it to an unsigned value, so 0x8000 comes back as 32768 rather than
                // -32768.
                if (endCode != 0)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return endCode & 0xFFFF;
                }

                // データ部サイズチェック
                if (receSize > resLen)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return RET_RECV_LENGTH_ERROR;
                }

                // データ部格納
                if (fBit == false)
                {
                    // Each word is loaded from two reply bytes and swapped from network order.
                    // Reply bytes 0x12 0x34 therefore become 0x1234 on a little-endian host.
                    for (i = 0; i < count; i++)
                    {
                        CopyMemory(ref buf, _ComInfo.Bufr, resIdx);
                        data[index] = System.Net.IPAddress.NetworkToHostOrder(buf);
                        index++;
                        resIdx += 2;
                    }
                }
                else
                {
                    // A flag point is a single reply byte stored as one Int16 element, so resIdx
                    // advances by one.
                    for (i = 0; i < count; i++)
                    {
                        data[index] = _ComInfo.Bufr[resIdx];
                        index++;
                        resIdx++;
                    }
                }
                // The next request starts directly after the last point read, and the remaining
                // count shrinks by the same amount.
                devNum += count;
                size -= count;
            }

            // The stopwatch started before the loop, so Elapsed covers every request of the block,
            // not just the last.
            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;

            return RET_NORMAL;
        }

        /// <summary>
        /// デバイスを指定して指定数のWORDデータを書く込む
        /// </summary>
        /// <param name="Device">デバイス名称/ビット桁指定は不可能 
        /// ＊一度に送受信できるデータの数に制限がある(M600(TCP-IP)では1998バイト以下)</param>
        /// <param name="size">必要データ点数</param>
        /// <param name="data">書込みデータ領域</param>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        public override int WriteDeviceBlock(string Device, int size, ref Int16[] data)
        {
            // Writes size consecutive words from data starting at Device, in requests of at most
            // 996 words; 2000 words go out as 996, 996 and 8. Only word-type addresses are
            // accepted, and every bit-family type, including timer and counter flags, gets
            // RET_DEVICE_CODE_ERROR. The reply is checked only for its header and end code. If a
            // later request fails, the earlier ones have already been applied on the PLC.
            int retValue;
            int sendSize;
            int index;
            int msgIndex;
            int maxWordSize;
            int count;
            Int16 endCode = 0;
            int resIdx;
            int resLen;
            int devTyp;
            int devNum;
            int bitNum;
            int i;

            // Open判定
            if (IsOpened() == false)
            {
                return RET_NOT_OPENED;
            }

            // デバイスチェック
            if (SeparateDevice(Device, out devTyp, out devNum, out bitNum) == false)
            {
                return RET_INVALID_ARGUMENT;
            }
            if ((size < 1) || (data.Length < (size)))
            {
                return RET_INVALID_ARGUMENT;
            }
            if (devTyp < DEV_WORD_IO)
            {
                return RET_DEVICE_CODE_ERROR;
            }

            maxWordSize = 996;

            Stopwatch sw = Stopwatch.StartNew();

            // 書込み処理
            msgIndex = MakeHeaderAndCommandData(0x0102);
            index = 0;
            while (size > 0)
            {
                if (size < maxWordSize)
                {
                    count = size;
                }
                else
                {
                    count = maxWordSize;
                }
                // The device, count and data sections are rebuilt from msgIndex on each pass. The
                // header and command written by MakeHeaderAndCommandData stay in place.
                sendSize = msgIndex;

                // デバイスとサイズ情報の格納
                sendSize = SetSendBufForDeviceInfo(sendSize, devTyp, devNum, bitNum);
                sendSize = SetSendBufForSizeInfo(sendSize, count);

                // 書込みデータ格納
                Int16 setData;
                for (i = 0; i < count; i++)
                {
                    // The value is put in big-endian order before it is copied in. For 16-bit
                    // values NetworkToHostOrder and HostToNetworkOrder perform the same byte swap.
                    setData = System.Net.IPAddress.NetworkToHostOrder(data[index]);
                    CopyMemory(ref _ComInfo.Bufs, sendSize, setData, 2);
                    index++;
                    sendSize += 2;
                }

                // finsヘッダのlength指定
                SetFinsTCPHeaderLength(sendSize);

                // 送信
                retValue = SendData(sendSize);
                if (retValue != RET_NORMAL)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return retValue;
                }

                // 受信
                retValue = ReceiveWithTimeoutChecking(out sendSize);
                if (retValue != RET_NORMAL)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return retValue;
                }

                // ヘッダ部チェック
                retValue = CheckHeaderData(sendSize, out endCode, out resIdx, out resLen);
                if (retValue != RET_NORMAL)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return retValue;
                }
                if (endCode != 0)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return endCode & 0xFFFF;
                }

                devNum += count;
                size -= count;
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;

            return RET_NORMAL;
        }

        /// <summary>
        /// デバイスを指定してビットをONする。W0900.00 のような
        /// ワードデバイスに対してビット指定しなければならない、
        /// いわゆるビットデバイス指定方式
        /// </summary>
        /// <param name="Device">ビットアクセス可能なデバイス</param>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        public override int SetBit(string Device)
        {
            // The address must name a bit inside a word, such as W0900.00. Plain word addresses
            // and timer or counter flags get RET_DEVICE_CODE_ERROR from WriteBitDevice.
            return WriteBitDevice(Device, true);
        }

        /// <summary>
        /// デバイスを指定してビットをOFFする。W0900.00 のような
        /// ワードデバイスに対してビット指定しなければならない、
        /// いわゆるビットデバイス指定方式
        /// </summary>
        /// <param name="Device">ビットアクセス可能なデバイス</param>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        public override int ResetBit(string Device)
        {
            // Takes the same single-bit write path as SetBit with a data byte of 0.
            return WriteBitDevice(Device, false);
        }

        /// <summary>
        /// デバイスを指定してビットを反転させる。
        /// </summary>
        /// <param name="Device">ビットアクセス可能なデバイス</param>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        public override int InverseBit(string Device)
        {
            // Reads the containing word, tests the requested bit, and then writes the opposite
            // value with a single-bit write, so it takes two round trips. The open check happens
            // inside ReadDeviceBlock. Parsing failures and flag or word addresses are rejected
            // before anything is sent.
            int devTyp;
            int devNum;
            int bitNum;
            string wDevice;
            Int16[] data;
            Int16 mask;
            long elapsed;
            int retValue;

            if (SeparateDevice(Device, out devTyp, out devNum, out bitNum) == false)
            {
                return RET_INVALID_ARGUMENT;
            }
            if ((devTyp < MIN_DEV_BIT) || (devTyp > MAX_DEV_BIT)
                || ((devTyp == DEV_BIT_T) || (devTyp == DEV_BIT_C)))
            {
                return RET_DEVICE_CODE_ERROR;
            }

            data = new Int16[1];
            // The word address is the text before the dot, so E1_00010.03 reads E1_00010 and
            // D100.15 reads D100. Any type that gets this far came from SeparateDevice's two-part
            // branch, so the dot is present.
            wDevice = Device.Substring(0, Device.IndexOf("."));
            retValue = ReadDeviceBlock(wDevice, 1, ref data);
            if (retValue != RET_NORMAL)
            {
                return retValue;
            }
            // The read's time is saved here because WriteBitDevice overwrites _ComInfo.Elapsed. It
            // is added back after the write.
            elapsed = _ComInfo.Elapsed;

            // For bit 15 the cast gives -32768, which still isolates only that bit in the & test
            // below.
            mask = (Int16)(1 << bitNum);
            if ((data[0] & mask) == 0)
            {
                retValue = WriteBitDevice(Device, true);
            }
            else
            {
                retValue = WriteBitDevice(Device, false);
            }
            _ComInfo.Elapsed += elapsed;
            return retValue;
        }

        /// <summary>
        /// 無関係なデバイスから指定した数のWORDデータを読み出す
        /// </summary>
        /// <param name="DeviceList">デバイス名配列 ビット桁指定は オフセットビット方式</param>
        /// <param name="size">必要デバイス数</param>
        /// <param name="data">デバイスから取得したデータ</param>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        public override int ReadDeviceRandom(string[] DeviceList, int size, ref Int16[] data)
        {
            // Reads one word from each address in DeviceList, packing up to 167 addresses into a
            // request; 400 addresses take 167, 167 and 66. Every address must be word-typed, and
            // bit-indexed names are refused before anything is sent. data[j] follows DeviceList
            // order across all requests.
            int retValue;
            int sendSize;
            int receSize;
            Int16 endCode = 0;
            int resIdx;
            int resLen;
            int sendIndex;
            int maxMultiDevice;
            int count;
            int[] devTyp;
            int[] devNum;
            int[] bitNum;
            int msgIndex;
            int i;
            int j;

            // Open判定
            if (IsOpened() == false)
            {
                return RET_NOT_OPENED;
            }

            // 引数チェック
            if ((DeviceList.Length != (size)) || (size < 1) || (data.Length < (size)))
            {
                return RET_INVALID_ARGUMENT;
            }

            // All addresses are parsed up front, so one bad name fails the whole call before any
            // request goes out.
            devTyp = new int[size];
            devNum = new int[size];
            bitNum = new int[size];

            // デバイスチェック
            for (i = 0; i < size; i++)
            {
                if (SeparateDevice(DeviceList[i], out devTyp[i], out devNum[i], out bitNum[i]) == false)
                {
                    return RET_INVALID_ARGUMENT;
                }

                // WORDデバイス指定のみ
                if (devTyp[i] < DEV_WORD_IO)
                {
                    return RET_DEVICE_CODE_ERROR;
                }
            }

            // 最大点数を決定
            maxMultiDevice = 167;

            Stopwatch sw = Stopwatch.StartNew();

            // データ読み出し
            msgIndex = MakeHeaderAndCommandData(0x0104);
            j = 0;
            sendIndex = 0;
            while (size > 0)
            {
                Int16 buf = 0;

                // 格納デバイス点数決定
                if (size < maxMultiDevice)
                {
                    count = size;
                }
                else
                {
                    count = maxMultiDevice;
                }
                // This command has no count field; the list of device entries alone makes up the
                // request body.
                sendSize = msgIndex;

                // デバイスと格納位置情報の付加
                receSize = 0;
                // Each word address adds four request bytes (code, number, bit byte) and three
                // expected reply bytes.
                for (i = 0; i < count; i++)
                {
                    if ((devTyp[sendIndex] == DEV_BIT_T) || (devTyp[sendIndex] == DEV_BIT_C))
                    {
                        receSize += 2;
                    }
                    else
                    {
                        receSize += 3;
                    }
                    sendSize = SetSendBufForDeviceInfo(sendSize, devTyp[sendIndex], devNum[sendIndex], bitNum[sendIndex]);
                    sendIndex++;
                }

                // Length値の設定
                SetFinsTCPHeaderLength(sendSize);

                // 送信
                retValue = SendData(sendSize);
                if (retValue != RET_NORMAL)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return retValue;
                }

                // 受信
                retValue = ReceiveWithTimeoutChecking(out sendSize);
                if (retValue != RET_NORMAL)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return retValue;
                }

                // ヘッダ部のチェック
                retValue = CheckHeaderData(sendSize, out endCode, out resIdx, out resLen);
                if (retValue != RET_NORMAL)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return retValue;
                }
                if (endCode != 0)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return endCode & 0xFFFF;
                }

                // データ部サイズチェック
                if (receSize > resLen)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return RET_RECV_LENGTH_ERROR;
                }

                // データ格納
                for (i = 0; i < count; i++)
                {
                    if ((devTyp[j] != DEV_BIT_T) && (devTyp[j] != DEV_BIT_C))
                    {
                        // Each reply entry is three bytes with the word in the last two, hence the
                        // read at resIdx + 1 and the step of 3.
                        CopyMemory(ref buf, _ComInfo.Bufr, resIdx + 1);
                        data[j] = System.Net.IPAddress.NetworkToHostOrder(buf);
                        resIdx += 3;
                    }
                    else
                    {
                        data[j] = _ComInfo.Bufr[resIdx + 1];
                        resIdx += 2;
                    }
                    j++;
                }

                // j and sendIndex continue across passes, so each pass picks up exactly where the
                // previous one stopped in both DeviceList and data.
                size -= count;
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;

            return RET_NORMAL;
        }

        /// <summary>
        /// 無関係なデバイスに指定した数のWORDデータを書き込む
        /// </summary>
        /// <param name="DeviceList">デバイス名配列 ビット桁指定は オフセットビット方式</param>
        /// <param name="size">必要デバイス数</param>
        /// <param name="data">書き込みデータ</param>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        public override int WriteDeviceRandom(string[] DeviceList, int size, ref Int16[] data)
        {
            // Writes each address separately through WriteDeviceBlock with a one-element buffer,
            // so n addresses cost n round trips. It stops at the first failure, with the earlier
            // writes already applied. The open check and the refusal of bit-indexed names both
            // happen inside WriteDeviceBlock. Elapsed is summed across the calls made.
            Int16[] setData = new Int16[1];
            int retValue;
            int i;
            long elapsed = 0;

            // 引数チェック
            if ((DeviceList.Length != (size)) || (size < 1) || (data.Length < (size)))
            {
                return RET_INVALID_ARGUMENT;
            }

            for (i = 0; i < size; i++)
            {
                setData[0] = data[i];
                retValue = WriteDeviceBlock(DeviceList[i], 1, ref setData);
                elapsed += _ComInfo.Elapsed;
                if (retValue != RET_NORMAL)
                {
                    _ComInfo.Elapsed = elapsed;
                    return retValue;
                }
            }
            _ComInfo.Elapsed = elapsed;
            return RET_NORMAL;
        }

        /// <summary>
        /// PLCで使用可能なデバイスの一覧を取得する
        /// </summary>
        /// <returns>デバイス情報の配列</returns>
        public override DeviceInformation[] GetAvailableDeviceInfo()
        {
            // Lists the address families that SeparateDevice accepts: ten fixed entries followed
            // by one per E bank, 35 in all. ComName is the prefix expected in address text. For
            // CIO it is empty, because an address with no letter prefix parses as CIO.
            List<PLCComm.DeviceInformation> devList = new List<PLCComm.DeviceInformation>();
            PLCComm.DeviceInformation devInfo;

            devInfo = new PLCComm.DeviceInformation
            {
                Name = "CIO",
                ComName = "",
                Description = "入出力リレー",
                fHex = false,
                fBit = false,
                fWord = false,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            devList.Add(devInfo);
            devInfo = new PLCComm.DeviceInformation
            {
                Name = "W",
                ComName = "W",
                Description = "内部リレー",
                fHex = false,
                fBit = false,
                fWord = false,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            devList.Add(devInfo);
            devInfo = new PLCComm.DeviceInformation
            {
                Name = "H",
                ComName = "H",
                Description = "保持リレー",
                fHex = false,
                fBit = false,
                fWord = false,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            devList.Add(devInfo);
            devInfo = new PLCComm.DeviceInformation
            {
                Name = "A",
                ComName = "A",
                Description = "特殊リレー",
                fHex = false,
                fBit = false,
                fWord = false,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            devList.Add(devInfo);
            devInfo = new PLCComm.DeviceInformation
            {
                Name = "T",
                ComName = "T",
                Description = "タイマ アップフラグ",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = true
            };
            devList.Add(devInfo);
            devInfo = new PLCComm.DeviceInformation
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
            devList.Add(devInfo);
            devInfo = new PLCComm.DeviceInformation
            {
                Name = "C",
                ComName = "C",
                Description = "カウンタ アップフラグ",
                fHex = false,
                fBit = true,
                fWord = false,
                fWordBit = false,
                fDWord = false,
                fTC = true
            };
            devList.Add(devInfo);
            devInfo = new PLCComm.DeviceInformation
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
            devList.Add(devInfo);
            devInfo = new PLCComm.DeviceInformation
            {
                Name = "D",
                ComName = "D",
                Description = "データメモリ",
                fHex = false,
                fBit = false,
                fWord = true,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            devList.Add(devInfo);
            devInfo = new PLCComm.DeviceInformation
            {
                Name = "E",
                ComName = "E",
                Description = "拡張データメモリ(カレント)",
                fHex = false,
                fBit = false,
                fWord = true,
                fWordBit = true,
                fDWord = false,
                fTC = false
            };
            devList.Add(devInfo);
            // The loop runs from 0 to 0x18, so 25 banks are listed, named E0 to E18 in
            // hexadecimal to match the "_" form SeparateDevice accepts.
            for (int i = 0; i <= 0x18; i++)
            {
                string devName = "E" + i.ToString("X");
                devInfo = new PLCComm.DeviceInformation
                {
                    Name = devName,
                    ComName = devName + "_",
                    Description = "拡張データメモリ(" + devName + "バンク)",
                    fHex = false,
                    fBit = false,
                    fWord = true,
                    fWordBit = true,
                    fDWord = false,
                    fTC = false
                };
                devList.Add(devInfo);
            }

            return devList.ToArray();
        }

        /// <summary>
        /// デバイス名の正規性をチェックし、デバイスタイプとデバイス番号に分解する
        /// </summary>
        /// <param name="Device">デバイス名</param>
        /// <param name="DevTyp">OUT:デバイスタイプ</param>
        /// <param name="DevNum">OUT:デバイス番号</param>
        /// <param name="BitNum">OUT:ビット桁(WORD指定の場合は -1)</param>
        /// <returns>true:正常 false:異常</returns>
        // Omronの場合 [Wxxxx.bb]
        // W,H,Aは   W123.03 -> Type:1, Num:123, Bit:3
        // Tは   T0123 -> Type:4, Num:123, Bit:-1
        // Cは   C0123 -> Type:5, Num:123, Bit:-1
        // Dはビット指定あり D12345.03 -> Type:6, Num:12345, Bit:3
        // Dはワード指定 D12345 -> Type:106, Num:12345, Bit:-1
        // Eは    E12345 -> Type:107, Num:12345, Bit:-1 : カレントバンクの12345地点
        // E1_12345は E1_12345.03 -> Type:9, Num:12345, Bit:3 : Eバンクの1
        // ワード型のみのサポートとなるデバイス(DやEなど)はビット指定あり/なし両方とれるようにしてある。
        // （ビット桁指定不可能なPLC筐体もあるので注意）
        internal override bool SeparateDevice(string Device, out int DevTyp, out int DevNum, out int BitNum)
        {
            // Parses address text into a type code, number and bit index. One dot-separated part
            // gives a word type with BitNum -1, two parts give a bit type, and anything else
            // fails. The first letter picks the family and lower case is accepted. Any exception,
            // including those from null or empty input, is caught and reported as false. Numbers
            // are decimal except the E bank index, which is hex.
            DevTyp = 0;
            DevNum = 0;
            BitNum = 0;
            bool ret;
            int sIdx;
            string[] work;
            bool fBit;

            try
            {
                // 分離処理
                work = Device.Split(".".ToCharArray());
                // D100 splits into one part and D100.03 into two; D1.2.3 gives three parts and
                // fails.
                sIdx = work.Length;
                switch (sIdx)
                {
                    case 1: // ビット指定なし
                        fBit = false;
                        break;
                    case 2: // ビット指定あり
                        fBit = true;
                        break;
                    default:
                        return false;
                }
                work[0] = work[0].ToUpper();
                switch (work[0].Substring(0, 1))
                {
                    case "W":
                        if (fBit)
                        {
                            DevTyp = DEV_BIT_W;
                            // Everything after the letter must parse as a decimal number, so W
                            // alone or W1A throws and the method returns false.
                            DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                            BitNum = int.Parse(work[1]);
                        }
                        else
                        {
                            DevTyp = DEV_WORD_W;
                            DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                            BitNum = -1;
                        }
                        break;
                    case "H":
                        if (fBit)
                        {
                            DevTyp = DEV_BIT_H;
                            DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                            BitNum = int.Parse(work[1]);
                        }
                        else
                        {
                            DevTyp = DEV_WORD_H;
                            DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                            BitNum = -1;
                        }
                        break;
                    case "A":
                        if (fBit)
                        {
                            DevTyp = DEV_BIT_A;
                            DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                            BitNum = int.Parse(work[1]);
                        }
                        else
                        {
                            DevTyp = DEV_WORD_A;
                            DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                            BitNum = -1;
                        }
                        break;
                    case "T":
                        if (fBit == false)
                        {
                            // A bare T throws here because Substring(1, 1) runs past the end, and
                            // the catch turns that into false.
                            switch (work[0].Substring(1, 1))
                            {
                                // TN0005 gives DEV_WORD_T with number 5. TS0005 and T0005 both
                                // give DEV_BIT_T with number 5.
                                case "N":
                                    DevTyp = DEV_WORD_T;
                                    DevNum = int.Parse(work[0].Substring(2, work[0].Length - 2));
                                    BitNum = -1;
                                    break;
                                case "S": //omron仕様に沿ったアクセス方法
                                    DevTyp = DEV_BIT_T;
                                    DevNum = int.Parse(work[0].Substring(2, work[0].Length - 2));
                                    BitNum = -1;
                                    break;
                                default: // (PLC仕様に沿っていない)T0123仕様
                                    DevTyp = DEV_BIT_T;
                                    DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                                    BitNum = -1;
                                    break;
                            }
                        }
                        else
                        {
                            // Timer and counter addresses never take a bit index, so T0005.01
                            // fails.
                            return false;
                        }
                        break;
                    case "C":
                        if (fBit == false)
                        {
                            switch (work[0].Substring(1, 1))
                            {
                                case "N":
                                    DevTyp = DEV_WORD_C;
                                    DevNum = int.Parse(work[0].Substring(2, work[0].Length - 2));
                                    BitNum = -1;
                                    break;
                                case "S": //omron仕様に沿ったアクセス方法
                                    DevTyp = DEV_BIT_C;
                                    DevNum = int.Parse(work[0].Substring(2, work[0].Length - 2));
                                    BitNum = -1;
                                    break;
                                default: // (PLC仕様に沿っていない)C012345仕様
                                    DevTyp = DEV_BIT_C;
                                    DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                                    BitNum = -1;
                                    break;
                            }
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "D":
                        if (fBit)
                        {
                            DevTyp = DEV_BIT_D;
                            DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                            BitNum = int.Parse(work[1]);
                        }
                        else
                        {
                            DevTyp = DEV_WORD_D;
                            DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                            BitNum = -1;
                        }
                        break;
                    case "E":
                        // An underscore separates bank and number, as in E3_00123 for bank 3.
                        // Without an underscore the address refers to the current bank.
                        string[] w = work[0].Split("_".ToCharArray());
                        sIdx = w.Length;
                        switch (sIdx)
                        {
                            case 1: // E12345または E12345.bb
                                if (fBit)
                                {
                                    DevTyp = DEV_BIT_E;
                                    DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                                    BitNum = int.Parse(work[1]);
                                }
                                else
                                {
                                    DevTyp = DEV_WORD_E;
                                    DevNum = int.Parse(work[0].Substring(1, work[0].Length - 1));
                                    BitNum = -1;
                                }
                                break;
                            case 2: // E1_12345はOmronの仕様 E1-12345 と扱う
                                // The bank is parsed as hex, so E10_5 is bank 16, while E1A_5
                                // (bank 26) fails the 0x18 limit. DevTyp is then DEV_BIT_E0 or
                                // DEV_WORD_E0 plus the bank, so E10_5.02 yields type 24.
                                int bank = int.Parse(w[0].Substring(1, w[0].Length - 1), System.Globalization.NumberStyles.HexNumber);
                                if ((bank < 0) || (bank > 0x18))
                                {
                                    return false;
                                }
                                if (fBit)
                                {
                                    DevTyp = DEV_BIT_E0 + bank;
                                    DevNum = int.Parse(w[1]);
                                    BitNum = int.Parse(work[1]);
                                }
                                else
                                {
                                    DevTyp = DEV_WORD_E0 + bank;
                                    DevNum = int.Parse(w[1]);
                                    BitNum = -1;
                                }
                                break;
                            default:
                                return false;
                        }
                        break;
                    default: // それ以外はCIO(入出力リレー)
                        if (fBit)
                        {
                            DevTyp = DEV_BIT_IO;
                            // With no known letter the whole part is parsed as a CIO number.
                            // 0100.03 is CIO word 100 bit 3, while a stray letter such as X5 fails
                            // to parse.
                            DevNum = int.Parse(work[0]);
                            BitNum = int.Parse(work[1]);
                        }
                        else
                        {
                            DevTyp = DEV_WORD_IO;
                            DevNum = int.Parse(work[0]);
                            BitNum = -1;
                        }
                        break;
                }

                // デバイス番号チェック
                if (DevNum < 0)
                {
                    return false;
                }
                else if ((DevTyp == DEV_BIT_T) || (DevTyp == DEV_BIT_C))
                {
                    // Every path that sets a flag type also sets BitNum to -1, so a flag address
                    // succeeds here whenever its number is non-negative.
                    if (BitNum != -1)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if ((MIN_DEV_BIT <= DevTyp) && (DevTyp <= MAX_DEV_BIT))
                {
                    // ビットデバイス
                    // ビット桁を範囲チェック
                    if ((BitNum < 0) || (BitNum > 15))
                    {
                        // Bit types take indexes 0 to 15 only, so W10.16 fails here.
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if ((MIN_DEV_WORD <= DevTyp) && (DevTyp <= MAX_DEV_WORD))
                {
                    // ワードデバイス
                    if (BitNum != -1)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                ret = false;
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 指定したデバイスがビットデバイスであるかどうかを返す
        /// </summary>
        /// <param name="Device">判定するデバイス</param>
        /// <returns>true:ビットデバイス false:ビットデバイスではない</returns>
        /// <remarks> Omronビット指定は[hhhh.bb]方式なので
        /// ビットデバイスタイプ以外も、ビットデバイスと見なされる
        /// </remarks>
        public override bool IsBitDevice(string Device)
        {
            // True only when the address parses and carries a bit index. Timer and counter flag
            // addresses such as T0005 have BitNum -1, so this method reports them as not bit
            // devices and IsWordDevice reports them as word devices.
            int bitNum;
            int devTyp;
            int devNum;

            if (SeparateDevice(Device, out devTyp, out devNum, out bitNum))
            {
                if (bitNum == -1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 指定したデバイスがワードデバイスであるかどうかを返す
        /// </summary>
        /// <param name="Device">判定するデバイス</param>
        /// <returns>true:ワードデバイス false:ワードデバイスではない</returns>
        public override bool IsWordDevice(string Device)
        {
            // True for any address that parses without a bit index, which includes the timer and
            // counter flags as well as TN, CN, D, E and the other word forms.
            int bitNum;
            int devTyp;
            int devNum;

            if (SeparateDevice(Device, out devTyp, out devNum, out bitNum))
            {
                if (bitNum == -1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 指定したデバイスがSeparateDevice()で判定可能かどうかを返す
        /// </summary>
        /// <param name="Device">判定するデバイス</param>
        /// <returns>true:ワードデバイスで利用可能 false:ワードデバイスで利用不可能</returns>
        /// <remarks>Omronビットデバイスは[プレフィックス+デバイス番号+ビット桁]というアクセスルールなので、
        /// ビット桁で指定するのはNG 
        /// </remarks>
        public override bool IsWordAvailable(string Device)
        {
            // Null and empty text are turned away here before reaching SeparateDevice.
            if ((Device == null) || (Device == ""))
            {
                return false;
            }

            return IsWordDevice(Device);
        }

        /// <summary>
        /// デバイスの正当性をチェックするとともに、
        /// オフセットを加えたデバイスに再構築する
        /// </summary>
        /// <param name="Device">加工対象のデバイス</param>
        /// <param name="Offset">オフセット</param>
        /// <returns>加工後のデバイス 不当なデバイスの場合は""を返却</returns>
        public override string RemakeDevice(string Device, int Offset = 0)
        {
            // Normalises the text through a parse and a rebuild: w10.3 becomes W010.03 and d7
            // becomes D00007. The offset counts bits for bit-indexed addresses and words for all
            // others.
            int devTyp;
            int devNum;
            int bitNum;

            // DevTyp, DevNumチェック
            if (SeparateDevice(Device, out devTyp, out devNum, out bitNum) == false)
            {
                return "";
            }
            return RemakeDevice(devTyp, devNum, bitNum, Offset);
        }

        /// <summary>
        /// ビットデバイス表記を、ワードデバイス表記にして返す
        /// </summary>
        /// <param name="Device">デバイス名 ビットデバイス指定された場合はビット桁 0 を返す</param>
        /// <param name="Offset">ワードオフセット値</param>
        /// <returns>加工後のデバイス 不当なデバイスの場合は""を返却</returns>
        public override string RemakeDeviceWord(string Device, int Offset)
        {
            // Word-typed addresses pass Offset through unchanged, so D100 with offset 3 gives
            // D00103.
            int devTyp;
            int devNum;
            int bitNum;

            // DevTyp, DevNumチェック
            if (SeparateDevice(Device, out devTyp, out devNum, out bitNum) == false)
            {
                return "";
            }
            // ビットデバイス指定の場合はワード型に変更
            // 0-15 -> 0.00-0.15
            // 16-31 -> 1.00-1.15
            if (devTyp < DEV_WORD_IO)
            {
                // A word is 16 bits, so a word offset of 2 becomes 32 bits and W10.03 turns into
                // W012.03.
                Offset *= 16;
            }
            return RemakeDevice(devTyp, devNum, bitNum, Offset);
        }

        /// <summary>
        /// ワードデバイスに対してビット指定している表現を
        /// ワードデバイスのみの表現に変更する
        /// </summary>
        /// <remarks>Omron専用</remarks>
        /// <param name="Device">変更対象デバイス</param>
        /// <returns>変更後デバイス</returns>
        public override string AdjustWordDevice(string Device)
        {
            // Drops the bit index and returns the word that holds the bit: W10.03 becomes W010 and
            // D100.15 becomes D00100. Addresses that are already word-typed are just normalised.
            int devTyp;
            int devNum;
            int bitNum;
            int work;

            // DevTyp, DevNumチェック
            if (SeparateDevice(Device, out devTyp, out devNum, out bitNum) == false)
            {
                return "";
            }
            // A bit address gives the word that holds it: each bit type has its word type
            // 100 above it (DEV_WORD_x = DEV_BIT_x + 100).
            if (devTyp < DEV_WORD_IO)
            {
                devTyp += DEV_WORD_IO;
            }
            work = -1;
            return RemakeDevice(devTyp, devNum, work, 0);
        }

        /// <summary>
        /// オフセット指定なしで、リードしたデバイスを初期化するのに適した、
        /// ビットデバイスを返却する。(例:W0.00)
        /// </summary>
        /// <returns>ビットデバイス 対応していない場合は""</returns>
        public override string GetDefaultBitDevice()
        {
            // After normalisation this returns W000.00.
            return RemakeDevice("W0.00", 0);
        }

        /// <summary>
        /// オフセット指定なしで、リードしたデバイスを初期化するのに適した、
        /// ワードデバイスを返却する。
        /// </summary>
        /// <returns>ワードデバイス 対応していない場合は""</returns>
        public override string GetDefaultWordDevice()
        {
            // After normalisation this returns D00000.
            return RemakeDevice("D0", 0);
        }

        /// <summary>
        /// デバイス精査し、ワードデバイスで格納している場合の
        /// ビットデバイス指定しているビット桁のオンオフを判定する
        /// ためのマスクデータを取得する
        /// </summary>
        /// <param name="Device">ビットデバイス指定しているデバイス</param>
        /// <returns>該当ビットだけをOnにしたマスクデータ</returns>
        /// <remarks>ビット桁指定がない場合はb0のみON</remarks>
        public override int GetBitMaskData(string Device)
        {
            // D100.05 gives 32. A word address, or text that fails to parse, gives 1, the same
            // value as bit 0.
            int devTyp;
            int devNum;
            int bitNum;

            if (!SeparateDevice(Device, out devTyp, out devNum, out bitNum))
            {
                return 1;
            }
            if (bitNum >= 0)
            {
                return (1 << bitNum);
            }
            return 1;
        }

        /// <summary>
        /// FinsTCP用のヘッダを作成し、バッファに格納する
        /// </summary>
        /// <param name="cmd">0:ノードアドレス要求 1:クライアント->サーバ 2:サーバ->クライアント
        /// 3:フレームエラー 0x20:Fins通信用コマンド（その他面倒なので、詳細略）</param>
        /// <returns>次に使用できるバッファID</returns>
        private int MakeFinsTCPHeader(int cmd)
        {
            // Writes the 16-byte stream prefix at the start of Bufs. It holds four fixed marker
            // bytes, a length slot left for SetFinsTCPHeaderLength, the 32-bit command in
            // big-endian order, and a zero error field. It returns 16, the offset where the next
            // part begins. Callers clear Bufs first, so the skipped length slot holds zero until
            // it is patched.
            int bufIdx;
            int work;

            bufIdx = 0;
            _ComInfo.Bufs[bufIdx] = 0x46;
            _ComInfo.Bufs[bufIdx + 1] = 0x49;
            _ComInfo.Bufs[bufIdx + 2] = 0x4E;
            _ComInfo.Bufs[bufIdx + 3] = 0x53;
            bufIdx += 4;
            // The length slot is skipped because its value depends on the finished frame.
            bufIdx += 4;
            work = System.Net.IPAddress.HostToNetworkOrder(cmd);
            CopyMemory(ref _ComInfo.Bufs, bufIdx, work, 4);
            bufIdx += 4;
            work = 0;
            CopyMemory(ref _ComInfo.Bufs, bufIdx, work, 4);
            bufIdx += 4;

            return bufIdx;
        }

        /// <summary>
        /// UDPの場合は何もしない
        /// TCPの場合はFinsヘッダのLength値を設定する
        /// </summary>
        /// <param name="length">送信ﾃﾞｰﾀ長</param>
        private void SetFinsTCPHeaderLength(int length)
        {
            // Must run after the frame is complete and before SendData, because the value depends
            // on the final size. With UDP there is no prefix, so nothing is written.
            int work;

            if (IsUdp)
            {
                return;
            }
            // The field counts the bytes after itself, that is, the total minus the four marker
            // bytes and the four length bytes. A one-block TCP read is 28 + 4 + 2 = 34 bytes, so
            // 26 is stored.
            work = System.Net.IPAddress.HostToNetworkOrder(length - 8);
            CopyMemory(ref _ComInfo.Bufs, 4, work, 4);
        }

        /// <summary>
        /// ヘッダと、指定したコマンドを格納する
        /// </summary>
        /// <param name="cmd">0101:メモリ読出し 0102:メモリ書込み 0104:複数デバイスランダム読出し</param>
        /// <returns>次に使用できるバッファID</returns>
        private int MakeHeaderAndCommandData(Int16 cmd)
        {
            // Clears the whole send buffer and, for TCP, writes the 16-byte prefix with command 2.
            // It then appends a 10-byte header carrying the low bytes of DNA, DA1, DA2 and SA1,
            // followed by the 2-byte command code in big-endian order. It returns 28 for TCP and
            // 12 for UDP, the offset where device data goes. SA1 is read here, so Open's address
            // step must already have run.
            int idx;
            byte[] buf = new byte[10];

            idx = 0;

            // ヘッダ部分の書込み
            Array.Clear(_ComInfo.Bufs, 0, _ComInfo.Bufs.Length);
            if (IsUdp == false)
            {
                idx = MakeFinsTCPHeader(2);
            }

            // ヘッダ部分
            buf[0] = 0x80;
            buf[1] = 0;
            buf[2] = 2;
            buf[3] = (byte)(DNA & 0xff);
            buf[4] = (byte)(DA1 & 0xff);
            buf[5] = (byte)(DA2 & 0xff);
            buf[6] = 0;
            buf[7] = (byte)(SA1 & 0xff);
            buf[8] = 0;
            buf[9] = 0;
            Array.Copy(buf, 0, _ComInfo.Bufs, idx, buf.Length);
            idx += buf.Length;

            // コマンド内容
            Int16 work = System.Net.IPAddress.HostToNetworkOrder(cmd);
            CopyMemory(ref _ComInfo.Bufs, idx, work, 2);
            idx += 2;

            return idx;
        }

        /// <summary>
        /// 送信バッファに対してデバイスコード、デバイス番号、ビット桁情報を追加する
        /// </summary>
        /// <param name="idx">バッファ格納先</param>
        /// <param name="typ">デバイスタイプ</param>
        /// <param name="num">デバイス番号</param>
        /// <param name="bit">ビット桁</param>
        /// <returns>次に使用できるバッファID</returns>
        private int SetSendBufForDeviceInfo(int idx, int typ, int num, int bit)
        {
            // Appends four bytes: the code from GetDeviceCode, the 16-bit number in big-endian
            // order, and a bit byte. For C0012 the OR below turns the number into 0x800C, sent as
            // 0x80 0x0C. That is the only byte that differs between the requests for T0012 and
            // C0012.
            Int16 work = 0;

            // デバイスコードの格納
            _ComInfo.Bufs[idx] = GetDeviceCode(typ);
            idx++;

            // デバイス番号
            if ((typ == DEV_BIT_C) || (typ == DEV_WORD_C))
            {
                // カウンタは 8000h を加算
                num |= 0x8000;
            }
            CopyMemory(ref work, num);
            work = System.Net.IPAddress.HostToNetworkOrder(work);
            CopyMemory(ref _ComInfo.Bufs, idx, work, 2);
            idx += 2;

            // ビット桁
            if ((typ < DEV_WORD_IO) && (typ != DEV_BIT_T) && (typ != DEV_BIT_C))
            {
                // Masking with 0x0F keeps the bit index within 0 to 15 before it goes into the
                // single bit byte.
                _ComInfo.Bufs[idx] = (byte)(bit & 0x0F);
            }
            else
            {
                // Word types and the timer and counter flags send a zero bit byte.
                _ComInfo.Bufs[idx] = 0;
            }
            idx++;

            return idx;
        }

        /// <summary>
        /// 送信バッファにデータサイズを追加する
        /// </summary>
        /// <param name="idx">格納先バッファ</param>
        /// <param name="size">データサイズ</param>
        /// <returns>次に使用できるバッファID</returns>
        private int SetSendBufForSizeInfo(int idx, int size)
        {
            // Appends the point count as two big-endian bytes, so 999 becomes 0x03 0xE7. The
            // callers' per-request caps keep the count well within 16 bits.
            Int16 work = 0;
            // データサイズ
            CopyMemory(ref work, size);
            work = System.Net.IPAddress.HostToNetworkOrder(work);
            CopyMemory(ref _ComInfo.Bufs, idx, work, 2);
            idx += 2;

            return idx;
        }

        /// <summary>
        /// FinsレスポンスのFins部とヘッダを判定し
        /// レスポンスコード取得と、レスポンスデータ存在判定をする
        /// </summary>
        /// <param name="RecvLen">Finsレスポンス長</param>
        /// <param name="EndCode">OUT:レスポンスコード</param>
        /// <param name="ResIdx">OUT:レスポンスデータインデックス</param>
        /// <param name="ResLen">OUT:レスポンスデータ長</param>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        private int CheckHeaderData(int RecvLen, out Int16 EndCode, out int ResIdx, out int ResLen)
        {
            // Validates the reply in _ComInfo.Bufr and locates its payload. For TCP it checks the
            // marker bytes, checks that the length field plus 8 equals RecvLen, checks the command
            // field, and skips the 16-byte prefix. For both transports it then skips the 10-byte
            // header and the 2-byte command echo and reads the 2-byte end code. The end code sits
            // at offset 28 with data from 30 for TCP, and at 12 with data from 14 for UDP.
            int work = 0;
            int idx = 0;

            EndCode = 0;
            ResIdx = 0;
            ResLen = 0;

            // TCPの場合はまずFINSヘッダ部分のチェック
            if (IsUdp == false)
            {
                if ((_ComInfo.Bufr[0] != 0x46) | (_ComInfo.Bufr[1] != 0x49) | (_ComInfo.Bufr[2] != 0x4E) | (_ComInfo.Bufr[3] != 0x53))
                {
                    return RET_HEADER_INFO_ERROR;
                }
                idx = 4;
                CopyMemory(ref work, _ComInfo.Bufr, idx);
                work = System.Net.IPAddress.NetworkToHostOrder(work);
                // レスポンスデータ長チェック
                if (RecvLen != (work + 8))
                {
                    return RET_HEADER_INFO_ERROR;
                }

                idx += 4;
                CopyMemory(ref work, _ComInfo.Bufr, idx);
                work = System.Net.IPAddress.NetworkToHostOrder(work);
                // Command 3 closes the connection here before the error is returned, rather than
                // leaving that to the caller.
                if (work == 3)
                {
                    Close();
                    return RET_FINS_FLAME_ERROR;
                }
                // Moves past the command field. The error field after it is stepped over without
                // being read.
                idx += 4;

                // エラーコード格納位置
                idx += 4;

                // サイズチェック
                if (RecvLen < 30)
                {
                    // Fewer than 30 bytes (16 + 10 + 2 + 2) cannot contain the end code.
                    return RET_RECV_LENGTH_ERROR;
                }
            }
            else
            {
                // UDPの場合はヘッダ部分のことは考えず
                // サイズチェック
                if (RecvLen < 14)
                {
                    // Without the prefix, 14 bytes (10 + 2 + 2) is the smallest reply that reaches
                    // the end code.
                    return RET_RECV_LENGTH_ERROR;
                }
            }

            // Finsヘッダとコマンド部分
            idx += 10;
            idx += 2;

            // レスポンスコード格納位置
            CopyMemory(ref EndCode, _ComInfo.Bufr, idx);
            EndCode = System.Net.IPAddress.NetworkToHostOrder(EndCode);
            // The mask clears bits 6 and 7 of the low byte. A code of 0x0040 therefore counts as
            // success, and 0x1140 is reported as 0x1100.
            EndCode = (Int16)(EndCode & 0xff3f);
            idx += 2;

            // レスポンスデータ格納位置
            if ((idx < RecvLen))
            {
                // For a full TCP reply to a 999-word read, RecvLen is 30 + 1998 = 2028, which
                // gives ResIdx 30 and ResLen 1998. Write replies end at the end code, so both stay
                // 0.
                ResIdx = idx;
                ResLen = RecvLen - idx;
            }

            return RET_NORMAL;
        }

        /// <summary>
        /// FINS/TCPで、ノードアドレスを取得しておく
        /// </summary>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        private int GetFinsNodeAddressTCP()
        {
            // Performs the opening exchange on a TCP link. It sends a 20-byte request (the prefix
            // with command 0 plus a four-byte zero) and expects exactly 24 bytes back, with
            // command 1 and a zero error field. The four bytes at reply offset 16 become SA1 and
            // must lie between 1 and 254; the last four bytes are not read. A non-zero error field
            // is returned to Open as the result.
            int retValue;
            int devSA = 0;
            int recvLen;
            int work;
            int idx;

            Stopwatch sw = Stopwatch.StartNew();

            // ヘッダを初期化
            Array.Clear(_ComInfo.Bufs, 0, _ComInfo.Bufs.Length);

            // ヘッダ部分の書込み
            idx = MakeFinsTCPHeader(0);
            work = 0;
            CopyMemory(ref _ComInfo.Bufs, idx, work, 4);
            idx += 4;
            // idx is 20 at this point, so the length field receives 12.
            SetFinsTCPHeaderLength(idx);

            // 送信
            retValue = SendData(idx);
            if (retValue != RET_NORMAL)
            {
                sw.Stop();
                _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                return retValue;
            }

            // 受信
            retValue = ReceiveWithTimeoutChecking(out recvLen);
            if (retValue == RET_NORMAL)
            {
                idx = 0;
                // ヘッダ部
                if (recvLen != 24)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return RET_RECV_LENGTH_ERROR;
                }
                idx = 0;
                if ((_ComInfo.Bufr[0] != 0x46) | (_ComInfo.Bufr[1] != 0x49) | (_ComInfo.Bufr[2] != 0x4E) | (_ComInfo.Bufr[3] != 0x53))
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return RET_HEADER_INFO_ERROR;
                }
                idx += 4;
                idx += 4;

                // FINS/TCPのコマンドを判定
                CopyMemory(ref retValue, _ComInfo.Bufr, idx);
                // retValue is reused to hold first the command field and then the error field.
                retValue = System.Net.IPAddress.NetworkToHostOrder(retValue);
                if (retValue != 1)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return RET_HEADER_INFO_ERROR;
                }

                // エラーコードをチェック
                idx += 4;
                CopyMemory(ref retValue, _ComInfo.Bufr, idx);
                retValue = System.Net.IPAddress.NetworkToHostOrder(retValue);
                if (retValue != 0)
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return retValue;
                }
                idx += 4;

                // ノードアドレス
                CopyMemory(ref devSA, _ComInfo.Bufr, idx);
                devSA = System.Net.IPAddress.NetworkToHostOrder(devSA);
                if (((devSA < 1) | (devSA > 254)))
                {
                    sw.Stop();
                    _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                    return RET_HEADER_INFO_ERROR;
                }
                // From here on, MakeHeaderAndCommandData writes this value into each request
                // header.
                SA1 = devSA;
            }
            else
            {
                sw.Stop();
                _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                return retValue;
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;

            return RET_NORMAL;
        }

        /// <summary>
        /// FINS/UDPで、自ノードのアドレスを決定しておく
        /// </summary>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        private int GetFinsNodeAddressUDP()
        {
            // ネットワーク設定の取得
            NetworkInterface[] niList;
            // Picks SA1 from the local IPv4 address that shares a subnet with IPAddress, or keeps
            // 254 when no active adapter matches. Down, loopback and tunnel adapters are skipped.
            // Both return paths give RET_NORMAL, so this step fails Open only through an exception
            // such as one from IPAddress.Parse.
            IPInterfaceProperties ip;
            niList = NetworkInterface.GetAllNetworkInterfaces();

            int selfIP = 0;
            int mask = 0;
            int targetIP = 0;
            int retValue;
            byte[] byteArray;

            // ノードアドレスが、自ノードの254にする
            SA1 = 254;

            // 相手と同じネットワークにあるアダプタのアドレス下位バイトを
            // 自ノードアドレスとする
            byteArray = System.Net.IPAddress.Parse(IPAddress).GetAddressBytes();
            // The target address, each local address and each mask are all loaded into ints the
            // same way, so the masked comparison does not depend on host byte order.
            CopyMemory(ref targetIP, byteArray, 0);
            // The first matching address ends the search; later adapters are not examined.
            foreach (NetworkInterface adrs in niList)
            {
                if (adrs.OperationalStatus != OperationalStatus.Up)
                {
                    // 無効なインターネットアダプタは見ない
                    continue;
                }
                if (adrs.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    // ループバックアダプタは見ない
                    continue;
                }
                if (adrs.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                {
                    // トンネルアダプタは見ない
                    continue;
                }
                ip = adrs.GetIPProperties();
                if (ip == null)
                {
                    continue;
                }

                foreach (UnicastIPAddressInformation w in ip.UnicastAddresses)
                {
                    // Only IPv4 unicast addresses are compared; IPv6 entries are skipped.
                    if (w.Address.AddressFamily != AddressFamily.InterNetwork)
                    {
                        continue;
                    }
                    byteArray = w.IPv4Mask.GetAddressBytes();
                    CopyMemory(ref mask, byteArray, 0);
                    byteArray = w.Address.GetAddressBytes();
                    CopyMemory(ref selfIP, byteArray, 0);
                    if ((selfIP & mask) != (targetIP & mask))
                    {
                        continue;
                    }
                    SA1 = byteArray[3];
                    retValue = RET_NORMAL;
                    return retValue;
                }
            }
            return RET_NORMAL;
        }

        /// <summary>
        /// 指定したデバイスをONもしくはOFFにする
        /// </summary>
        /// <param name="Device">デバイス番号</param>
        /// <param name="fset">true:ONにする false:OFFにする</param>
        /// <returns>0:正常 それ以外:PLC_IF_ERROR参照</returns>
        private int WriteBitDevice(string Device, bool fset)
        {
            // Sets or clears one bit with the 0x0102 command, sending the bit type's code, a count
            // of 1 and one data byte of 1 or 0. Only bit-indexed addresses pass; word addresses
            // and timer or counter flags get RET_DEVICE_CODE_ERROR. Over TCP the frame is 28 + 4 +
            // 2 + 1 = 35 bytes, with 27 in the length field.
            if (IsOpened() == false)
            {
                return RET_NOT_OPENED;
            }

            int retValue;
            int sendSize;
            int msgIndex;
            int devTyp;
            int devNum;
            int bitNum;

            if (SeparateDevice(Device, out devTyp, out devNum, out bitNum) == false)
            {
                return RET_INVALID_ARGUMENT;
            }
            if ((devTyp < MIN_DEV_BIT) || (devTyp > MAX_DEV_BIT) || (devTyp == DEV_BIT_T) || (devTyp == DEV_BIT_C))
            {
                return RET_DEVICE_CODE_ERROR;
            }

            Stopwatch sw = Stopwatch.StartNew();

            msgIndex = MakeHeaderAndCommandData(0x0102);
            sendSize = msgIndex;

            // デバイスとサイズ情報の格納
            sendSize = SetSendBufForDeviceInfo(sendSize, devTyp, devNum, bitNum);
            sendSize = SetSendBufForSizeInfo(sendSize, 1);

            // 書込みデータ格納
            if (fset)
            {
                // Data for a bit write is a single byte per point, not a word.
                _ComInfo.Bufs[sendSize] = 1;
            }
            else
            {
                _ComInfo.Bufs[sendSize] = 0;
            }
            sendSize++;

            // finsヘッダのlength指定
            SetFinsTCPHeaderLength(sendSize);

            // 送信
            retValue = SendData(sendSize);
            if (retValue != RET_NORMAL)
            {
                sw.Stop();
                _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                return retValue;
            }

            // 受信
            retValue = ReceiveWithTimeoutChecking(out sendSize);
            if (retValue != RET_NORMAL)
            {
                sw.Stop();
                _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                return retValue;
            }

            // ヘッダ部チェック
            Int16 endCode;
            int resIdx;
            int resLen;
            retValue = CheckHeaderData(sendSize, out endCode, out resIdx, out resLen);
            if (retValue != RET_NORMAL)
            {
                sw.Stop();
                _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                return retValue;
            }
            if (endCode != 0)
            {
                sw.Stop();
                _ComInfo.Elapsed = sw.ElapsedMilliseconds;
                return endCode & 0xFFFF;
            }

            sw.Stop();
            _ComInfo.Elapsed = sw.ElapsedMilliseconds;

            return RET_NORMAL;
        }

        /// <summary>
        /// デバイスレイアウトからデバイス文字列を再生成する
        /// No1:OMRON専用 [Eバンク表現例:E3_00123] W1000.02
        /// </summary>
        /// <param name="DevTyp">デバイスタイプ</param>
        /// <param name="DevNum">デバイス番号</param>
        /// <param name="BitNum">ビット桁</param>
        /// <param name="Offset">デバイス番号シフト数</param>
        /// <returns>デバイス文字列 不当なデバイスタイプの場合は ""</returns>
        private static string RemakeDevice(int DevTyp, int DevNum, int BitNum, int Offset)
        {
            // Builds address text from a type, number and bit index and applies Offset. It returns
            // an empty string when the result would be negative or the type is unknown. Zero
            // padding differs by family: four digits for CIO, A, T and C, three for W and H, and
            // five for D and E. Numbers that need more digits are printed in full.
            int work;

            // T,Cデバイスとその他に分岐
            if (((DevTyp == DEV_BIT_T) | (DevTyp == DEV_BIT_C) | (DevTyp == DEV_WORD_T) | (DevTyp == DEV_WORD_C)))
            {
                // Timer and counter offsets count whole addresses, and BitNum plays no part.
                work = DevNum + Offset;
                if ((work < 0))
                {
                    return "";
                }
                else if (DevTyp == DEV_BIT_T)
                {
                    return "T" + work.ToString("D4");
                }
                else if (DevTyp == DEV_BIT_C)
                {
                    return "C" + work.ToString("D4");
                }
                else if (DevTyp == DEV_WORD_T)
                {
                    return "TN" + work.ToString("D4");
                }
                else
                {
                    return "CN" + work.ToString("D4");
                }
            }
            else
            {
                if (MIN_DEV_BIT <= DevTyp && DevTyp <= MAX_DEV_BIT)
                {
                    // A word is 16 bits: W10.14 with offset 5 gives 19, which is one word and bit 3,
                    // so W011.03.
                    work = (BitNum + Offset) / 16;
                    int bit = (BitNum + Offset) % 16;
                    // C# division truncates toward zero, so a negative total must borrow a word.
                    // W10.02 with offset -5 gives -3, which becomes word 10 - 1 = 9, bit 13, or
                    // W009.13.
                    if (bit < 0)
                    {
                        work--;
                        bit += 16;
                    }
                    work += DevNum;
                    if ((work < 0))
                    {
                        return "";
                    }
                    switch (DevTyp)
                    {
                        case DEV_BIT_IO:
                            return work.ToString("D4") + "." + bit.ToString("D2");
                        case DEV_BIT_W:
                            return "W" + work.ToString("D3") + "." + bit.ToString("D2");
                        case DEV_BIT_H:
                            return "H" + work.ToString("D3") + "." + bit.ToString("D2");
                        case DEV_BIT_A:
                            return "A" + work.ToString("D4") + "." + bit.ToString("D2");
                        case DEV_BIT_D:
                            return "D" + work.ToString("D5") + "." + bit.ToString("D2");
                        case DEV_BIT_E:
                            return "E" + work.ToString("D5") + "." + bit.ToString("D2");
                        case DEV_BIT_E0:
                        case DEV_BIT_E1:
                        case DEV_BIT_E2:
                        case DEV_BIT_E3:
                        case DEV_BIT_E4:
                        case DEV_BIT_E5:
                        case DEV_BIT_E6:
                        case DEV_BIT_E7:
                        case DEV_BIT_E8:
                        case DEV_BIT_E9:
                        case DEV_BIT_EA:
                        case DEV_BIT_EB:
                        case DEV_BIT_EC:
                        case DEV_BIT_ED:
                        case DEV_BIT_EE:
                        case DEV_BIT_EF:
                        case DEV_BIT_E10:
                        case DEV_BIT_E11:
                        case DEV_BIT_E12:
                        case DEV_BIT_E13:
                        case DEV_BIT_E14:
                        case DEV_BIT_E15:
                        case DEV_BIT_E16:
                        case DEV_BIT_E17:
                        case DEV_BIT_E18:
                            // The bank index is printed in hex without padding, matching the hex
                            // parse in SeparateDevice. Type DEV_BIT_E0 + 16 with number 5 and bit
                            // 2 gives E10_00005.02.
                            return "E" + (DevTyp - DEV_BIT_E0).ToString("X") + "_" + work.ToString("D5")
                                + "." + bit.ToString("D2");
                    }
                }
                else
                {
                    work = DevNum + Offset;
                    if ((work < 0))
                    {
                        return "";
                    }
                    switch (DevTyp)
                    {
                        case DEV_WORD_IO:
                            return work.ToString("D4");
                        case DEV_WORD_W:
                            return "W" + work.ToString("D3");
                        case DEV_WORD_H:
                            return "H" + work.ToString("D3");
                        case DEV_WORD_A:
                            return "A" + work.ToString("D4");
                        case DEV_WORD_D:
                            return "D" + work.ToString("D5");
                        case DEV_WORD_E:
                            return "E" + work.ToString("D5");
                        case DEV_WORD_E0:
                        case DEV_WORD_E1:
                        case DEV_WORD_E2:
                        case DEV_WORD_E3:
                        case DEV_WORD_E4:
                        case DEV_WORD_E5:
                        case DEV_WORD_E6:
                        case DEV_WORD_E7:
                        case DEV_WORD_E8:
                        case DEV_WORD_E9:
                        case DEV_WORD_EA:
                        case DEV_WORD_EB:
                        case DEV_WORD_EC:
                        case DEV_WORD_ED:
                        case DEV_WORD_EE:
                        case DEV_WORD_EF:
                        case DEV_WORD_E10:
                        case DEV_WORD_E11:
                        case DEV_WORD_E12:
                        case DEV_WORD_E13:
                        case DEV_WORD_E14:
                        case DEV_WORD_E15:
                        case DEV_WORD_E16:
                        case DEV_WORD_E17:
                        case DEV_WORD_E18:
                            return "E" + (DevTyp - DEV_WORD_E0).ToString("X") + "_" + work.ToString("D5");
                    }
                }
            }
            // Reached for any type value that neither switch lists, such as 33 to 99.
            return "";
        }

        /// <summary>
        /// デバイスタイプに対応したデバイスコードを取得
        /// </summary>
        /// <param name="DevTyp">デバイスタイプ</param>
        /// <returns>デバイスコード</returns>
        private static byte GetDeviceCode(int DevTyp)
        {
            // Maps a type to the one-byte code that starts each device entry. Bit-indexed and word
            // types have separate tables, and any type not listed yields 0. Timer and counter
            // share one code in each table, so only the number built in SetSendBufForDeviceInfo
            // tells them apart.
            byte code;

            if (DevTyp < DEV_WORD_IO)
            {
                switch (DevTyp)
                {
                    case DEV_BIT_IO:
                        code = 0x30;
                        break;
                    case DEV_BIT_W:
                        code = 0x31;
                        break;
                    case DEV_BIT_H:
                        code = 0x32;
                        break;
                    case DEV_BIT_A:
                        code = 0x33;
                        break;
                    case DEV_BIT_T:
                        code = 0x09;
                        break;
                    case DEV_BIT_C:
                        code = 0x09;
                        break;
                    case DEV_BIT_D:
                        code = 0x2;
                        break;
                    case DEV_BIT_E:
                        code = 0xA;
                        break;
                    case DEV_BIT_E0:
                        code = 0x20;
                        break;
                    case DEV_BIT_E1:
                        code = 0x21;
                        break;
                    case DEV_BIT_E2:
                        code = 0x22;
                        break;
                    case DEV_BIT_E3:
                        code = 0x23;
                        break;
                    case DEV_BIT_E4:
                        code = 0x24;
                        break;
                    case DEV_BIT_E5:
                        code = 0x25;
                        break;
                    case DEV_BIT_E6:
                        code = 0x26;
                        break;
                    case DEV_BIT_E7:
                        code = 0x27;
                        break;
                    case DEV_BIT_E8:
                        code = 0x28;
                        break;
                    case DEV_BIT_E9:
                        code = 0x29;
                        break;
                    case DEV_BIT_EA:
                        code = 0x2A;
                        break;
                    case DEV_BIT_EB:
                        code = 0x2B;
                        break;
                    case DEV_BIT_EC:
                        code = 0x2C;
                        break;
                    case DEV_BIT_ED:
                        code = 0x2D;
                        break;
                    case DEV_BIT_EE:
                        code = 0x2E;
                        break;
                    case DEV_BIT_EF:
                        code = 0x2F;
                        break;
                    case DEV_BIT_E10:
                        code = 0xE0;
                        break;
                    case DEV_BIT_E11:
                        code = 0xE1;
                        break;
                    case DEV_BIT_E12:
                        code = 0xE2;
                        break;
                    case DEV_BIT_E13:
                        code = 0xE3;
                        break;
                    case DEV_BIT_E14:
                        code = 0xE4;
                        break;
                    case DEV_BIT_E15:
                        code = 0xE5;
                        break;
                    case DEV_BIT_E16:
                        code = 0xE6;
                        break;
                    case DEV_BIT_E17:
                        code = 0xE7;
                        break;
                    case DEV_BIT_E18:
                        code = 0xE8;
                        break;
                    default:
                        code = 0x00;
                        break;
                }
            }
            else
            {
                switch (DevTyp)
                {
                    case DEV_WORD_IO:
                        code = 0xB0;
                        break;
                    case DEV_WORD_W:
                        code = 0xB1;
                        break;
                    case DEV_WORD_H:
                        code = 0xB2;
                        break;
                    case DEV_WORD_A:
                        code = 0xB3;
                        break;
                    case DEV_WORD_T:
                        code = 0x89;
                        break;
                    case DEV_WORD_C:
                        code = 0x89;
                        break;
                    case DEV_WORD_D:
                        code = 0x82;
                        break;
                    case DEV_WORD_E:
                        code = 0x98;
                        break;
                    case DEV_WORD_E0:
                        code = 0xA0;
                        break;
                    case DEV_WORD_E1:
                        code = 0xA1;
                        break;
                    case DEV_WORD_E2:
                        code = 0xA2;
                        break;
                    case DEV_WORD_E3:
                        code = 0xA3;
                        break;
                    case DEV_WORD_E4:
                        code = 0xA4;
                        break;
                    case DEV_WORD_E5:
                        code = 0xA5;
                        break;
                    case DEV_WORD_E6:
                        code = 0xA6;
                        break;
                    case DEV_WORD_E7:
                        code = 0xA7;
                        break;
                    case DEV_WORD_E8:
                        code = 0xA8;
                        break;
                    case DEV_WORD_E9:
                        code = 0xA9;
                        break;
                    case DEV_WORD_EA:
                        code = 0xAA;
                        break;
                    case DEV_WORD_EB:
                        code = 0xAB;
                        break;
                    case DEV_WORD_EC:
                        code = 0xAC;
                        break;
                    case DEV_WORD_ED:
                        code = 0xAD;
                        break;
                    case DEV_WORD_EE:
                        code = 0xAE;
                        break;
                    case DEV_WORD_EF:
                        code = 0xAF;
                        break;
                    case DEV_WORD_E10:
                        code = 0x60;
                        break;
                    case DEV_WORD_E11:
                        code = 0x61;
                        break;
                    case DEV_WORD_E12:
                        code = 0x62;
                        break;
                    case DEV_WORD_E13:
                        code = 0x63;
                        break;
                    case DEV_WORD_E14:
                        code = 0x64;
                        break;
                    case DEV_WORD_E15:
                        code = 0x65;
                        break;
                    case DEV_WORD_E16:
                        code = 0x66;
                        break;
                    case DEV_WORD_E17:
                        code = 0x67;
                        break;
                    case DEV_WORD_E18:
                        code = 0x68;
                        break;
                    default:
                        code = 0x00;
                        break;
                }
            }
            return code;
        }

        /// <summary>
        /// アップキャスト
        /// </summary>
        /// <returns></returns>
        public override bool IsOpened()
        {
            return base.IsOpened();
        }

        /// <summary>
        /// アップキャスト
        /// </summary>
        /// <returns></returns>
        public override int Close()
        {
            // Also called from Open after a failed address step and from CheckHeaderData when the
            // reply's command field is 3.
            return base.Close();
        }

        /// <summary>
        /// アップキャスト
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public override int Compare(string x, string y)
        {
            return base.Compare(x, y);
        }
    }
}
