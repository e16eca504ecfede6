using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PLCLib
{
    /// <summary>
    /// Base of the protocol clients. It holds the line settings, the socket and the send and
    /// receive buffers, and declares the device calls that each protocol class implements.
    /// </summary>
    public abstract class PLCComm : IComparer<string>
    {
        public enum VenderNames { MITSUBISHI = 0, OMRON = 1, KEYENCE = 2, YOKOGAWA = 3 }

        public enum ProtocolNames { MC3E = 0, FINS = 1, HiLink = 2, PCLink = 3, SLMP = 4 }

        /// <summary>
        /// One family of devices that a client can address, as listed by GetAvailableDeviceInfo.
        /// </summary>
        public class DeviceInformation
        {
            public string Name;
            public string ComName;
            public string Description;
            public bool fHex;
            public bool fBit;
            public bool fWord;
            public bool fWordBit;
            public bool fDWord;
            public bool fTC;
        }

        // Library codes are negative, so they never collide with a controller's end code.
        public const int RET_OK = 0;
        public const int RET_NORMAL = 0;
        public const int RET_NOT_OPENED = -1;
        public const int RET_INVALID_ARGUMENT = -2;
        public const int RET_DEVICE_CODE_ERROR = -3;
        public const int RET_RECV_LENGTH_ERROR = -4;
        public const int RET_HEADER_INFO_ERROR = -5;
        public const int RET_PARAMETER_ERROR = -6;
        public const int RET_FINS_FLAME_ERROR = -7;
        public const int RET_OPEN_ERROR = -8;
        public const int RET_SEND_ERROR = -9;
        public const int RET_RECV_TIMEOUT = -10;

        protected class CommInfo
        {
            /// <summary>
            /// A reply longer than Bufr is cut at its size, and IsReplyComplete then takes the full
            /// buffer as a whole reply.
            /// </summary>
            public byte[] Bufs = new byte[8192];
            public byte[] Bufr = new byte[8192];
            public long Elapsed;
        }

        protected class CommPrm
        {
            public string IPAddress = "192.168.1.1";
            public int Port = 5000;
            public int BindPort = 0;
            public bool fUdp = false;
            public bool fAscii = false;
            public int Timeout = 3000;
        }

        /// <summary>
        /// Route of the 3E frame. The binary frames copy these fields and the ASCII frames format
        /// the properties, which read and write the same fields.
        /// </summary>
        protected class RoutePrm
        {
            public int Network = 0;
            public int PC = 255;
            public int RequestIO = 1023;
            public int RequestSTN = 0;
            public int CPUCheck = 8;
        }

        protected CommInfo _ComInfo = new CommInfo();
        protected CommPrm _ComPrm = new CommPrm();
        protected RoutePrm _RoutePrm = new RoutePrm();
        protected int SA1;

        private bool _IsLogging;
        private string _LogPath = "";
        private int _SizeType;
        private int _DNA;
        private int _DA1;
        private int _DA2;
        private int _CPUNumber = 1;
        private Socket _Sock;
        private EndPoint _Remote;

        public abstract VenderNames VenderName { get; }

        public abstract ProtocolNames ProtocolName { get; }

        public virtual bool IsLogging { get { return _IsLogging; } set { _IsLogging = value; } }

        public virtual string LogPath { get { return _LogPath; } set { _LogPath = value; } }

        public virtual int Timeout { get { return _ComPrm.Timeout; } set { _ComPrm.Timeout = value; } }

        public virtual string IPAddress { get { return _ComPrm.IPAddress; } set { _ComPrm.IPAddress = value; } }

        public virtual int PortNumber { get { return _ComPrm.Port; } set { _ComPrm.Port = value; } }

        public virtual int BindPort { get { return _ComPrm.BindPort; } set { _ComPrm.BindPort = value; } }

        public virtual bool IsUdp { get { return _ComPrm.fUdp; } set { _ComPrm.fUdp = value; } }

        public virtual bool IsAscii { get { return _ComPrm.fAscii; } set { _ComPrm.fAscii = value; } }

        public virtual int NetworkNumber { get { return _RoutePrm.Network; } set { _RoutePrm.Network = value; } }

        public virtual int PCNumber { get { return _RoutePrm.PC; } set { _RoutePrm.PC = value; } }

        public virtual int ReqUnitIONumber { get { return _RoutePrm.RequestIO; } set { _RoutePrm.RequestIO = value; } }

        public virtual int ReqUnitStnNumber { get { return _RoutePrm.RequestSTN; } set { _RoutePrm.RequestSTN = value; } }

        public virtual int CPUCheckTime { get { return _RoutePrm.CPUCheck; } set { _RoutePrm.CPUCheck = value; } }

        public virtual int SizeType { get { return _SizeType; } set { _SizeType = value; } }

        public virtual int DNA { get { return _DNA; } set { _DNA = value; } }

        public virtual int DA1 { get { return _DA1; } set { _DA1 = value; } }

        public virtual int DA2 { get { return _DA2; } set { _DA2 = value; } }

        public virtual int CPUNumber { get { return _CPUNumber; } set { _CPUNumber = value; } }

        public abstract int ReadDeviceBlock(string Device, int size, ref short[] data);
        public abstract int WriteDeviceBlock(string Device, int size, ref short[] data);
        public abstract int SetBit(string Device);
        public abstract int ResetBit(string Device);
        public abstract int InverseBit(string Device);
        public abstract int ReadDeviceRandom(string[] DeviceList, int size, ref short[] data);
        public abstract int WriteDeviceRandom(string[] DeviceList, int size, ref short[] data);
        public abstract DeviceInformation[] GetAvailableDeviceInfo();
        internal abstract bool SeparateDevice(string Device, out int DevTyp, out int DevNum, out int BitNum);
        public abstract bool IsBitDevice(string Device);
        public abstract bool IsWordDevice(string Device);
        public abstract bool IsWordAvailable(string Device);
        public abstract string RemakeDevice(string Device, int Offset = 0);
        public abstract string RemakeDeviceWord(string Device, int Offset);
        public abstract string AdjustWordDevice(string Device);
        public abstract string GetDefaultBitDevice();
        public abstract string GetDefaultWordDevice();
        public abstract int GetBitMaskData(string Device);

        public virtual bool IsOpened()
        {
            // This only tells whether a socket exists, not whether the TCP peer is still
            // connected.
            return _Sock != null;
        }

        /// <summary>
        /// TCP connects to IPAddress:PortNumber within Timeout. UDP binds BindPort (0 for any) and
        /// sends to IPAddress:PortNumber.
        /// </summary>
        public virtual int Open()
        {
            // Any earlier socket is closed first, so a second Open reconnects.
            Close();
            Socket s = null;
            try
            {
                // Parse takes only a numeric address. A host name throws and gives RET_OPEN_ERROR.
                _Remote = new IPEndPoint(System.Net.IPAddress.Parse(IPAddress), PortNumber);
                if (IsUdp)
                {
                    s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    // BindPort 0 lets the system choose the local port.
                    s.Bind(new IPEndPoint(System.Net.IPAddress.Any, BindPort));
                }
                else
                {
                    s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    IAsyncResult ar = s.BeginConnect(_Remote, null, null);
                    // A refused connection also ends the wait, but Connected is false then. The
                    // wait bounds the connect time to Timeout.
                    if (!ar.AsyncWaitHandle.WaitOne(Timeout) || !s.Connected)
                    {
                        s.Close();
                        return RET_OPEN_ERROR;
                    }
                    s.EndConnect(ar);
                    // NoDelay sends each short request frame at once instead of holding it back
                    // for coalescing.
                    s.NoDelay = true;
                }
            }
            catch (Exception)
            {
                if (s != null) s.Close();
                return RET_OPEN_ERROR;
            }
            // _Sock is set only on success, so IsOpened is true only after an Open that returned
            // RET_OK.
            _Sock = s;
            return RET_OK;
        }

        public virtual int Close()
        {
            if (_Sock != null)
            {
                _Sock.Close();
                _Sock = null;
            }
            return RET_OK;
        }

        /// <summary>
        /// Sends Bufs[0..length).
        /// </summary>
        internal virtual int SendData(int length)
        {
            if (_Sock == null) return RET_NOT_OPENED;
            try
            {
                // A reply left over from an earlier, timed-out request is dropped first.
                while (_Sock.Available > 0)
                {
                    // Bufr may be overwritten here, because the reply to this request is received
                    // into it afresh.
                    _Sock.Receive(_ComInfo.Bufr);
                }
                WriteLog("SEND", _ComInfo.Bufs, length);
                // The UDP socket is bound, not connected, so every datagram names _Remote.
                if (IsUdp) _Sock.SendTo(_ComInfo.Bufs, 0, length, SocketFlags.None, _Remote);
                else _Sock.Send(_ComInfo.Bufs, 0, length, SocketFlags.None);
            }
            catch (Exception)
            {
                return RET_SEND_ERROR;
            }
            return RET_OK;
        }

        /// <summary>
        /// Waits up to Timeout for one whole reply and leaves it at Bufr[0..length). Over TCP the
        /// pieces are joined until the frame is complete; over UDP one datagram is one reply.
        /// </summary>
        internal int ReceiveWithTimeoutChecking(out int length)
        {
            length = 0;
            if (_Sock == null) return RET_NOT_OPENED;
            var sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                do
                {
                    // wait is what remains of Timeout for the whole reply, not for each piece.
                    // With Timeout 3000 and 2500 ms gone, Poll waits 500 ms (500000 µs). Timeout
                    // must stay at or below 2147483 ms for the microsecond count to fit in an int.
                    int wait = Timeout - (int)sw.ElapsedMilliseconds;
                    if (wait <= 0 || !_Sock.Poll(wait * 1000, SelectMode.SelectRead))
                    {
                        return RET_RECV_TIMEOUT;
                    }
                    // Each piece is appended after the bytes already held, and the size passed
                    // never reaches past the end of Bufr.
                    int n = _Sock.Receive(_ComInfo.Bufr, length, _ComInfo.Bufr.Length - length, SocketFlags.None);
                    // Over TCP, 0 means the peer closed the connection. It is reported as a
                    // timeout.
                    if (n <= 0) return RET_RECV_TIMEOUT;
                    length += n;
                } while (!IsUdp && !IsReplyComplete(length));
            }
            catch (Exception)
            {
                // Socket errors and a malformed ASCII length are reported as a timeout as well.
                return RET_RECV_TIMEOUT;
            }
            WriteLog("RECV", _ComInfo.Bufr, length);
            return RET_OK;
        }

        /// <summary>
        /// Tells whether Bufr[0..length) holds a whole reply of this client's protocol.
        /// </summary>
        private bool IsReplyComplete(int length)
        {
            byte[] b = _ComInfo.Bufr;
            // A full buffer counts as complete. Otherwise Receive would be asked for zero bytes.
            if (length >= b.Length) return true;
            switch (ProtocolName)
            {
                case ProtocolNames.MC3E:
                case ProtocolNames.SLMP:
                    if (IsAscii)
                    {
                        // Four hex digits at 14..17 give the byte count after the first 18. "000C"
                        // completes the reply at 30 bytes.
                        return length >= 18 && length >= 18 + Convert.ToInt32(Encoding.ASCII.GetString(b, 14, 4), 16);
                    }
                    // A little-endian count at 7..8 gives the bytes after the first 9. With 0x0C,
                    // 0x00 the reply is whole at 21 bytes.
                    return length >= 9 && length >= 9 + (b[7] | (b[8] << 8));
                case ProtocolNames.FINS:
                    // A big-endian count at 4..7 gives the bytes after the 8-byte header. A count
                    // of 16 completes the reply at 24 bytes.
                    return length >= 8 && length >= 8 + ((b[4] << 24) | (b[5] << 16) | (b[6] << 8) | b[7]);
                case ProtocolNames.PCLink:
                    if (!IsAscii)
                    {
                        // A big-endian count at 2..3 gives the bytes after the first 4.
                        return length >= 4 && length >= 4 + ((b[2] << 8) | b[3]);
                    }
                    break;
            }
            // Every other frame, ASCII PC Link included, ends with CR LF.
            return length >= 2 && b[length - 2] == 0x0D && b[length - 1] == 0x0A;
        }

        private void WriteLog(string dir, byte[] buf, int length)
        {
            if (!IsLogging || string.IsNullOrEmpty(LogPath)) return;
            try
            {
                // Bytes are logged as spaced hex, so 1, 2, 255 becomes "01 02 FF".
                System.IO.File.AppendAllText(LogPath, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " " + dir + " " + BitConverter.ToString(buf, 0, length).Replace("-", " ") + Environment.NewLine);
            }
            catch (Exception)
            {
                // A log that cannot be written does not stop the communication.
            }
        }

        /// <summary>
        /// The short is sign-extended, so with count above 2 a negative value fills the upper bytes
        /// with 0xFF.
        /// </summary>
        internal static void CopyMemory(ref byte[] dst, int index, short value, int count)
        {
            CopyMemory(ref dst, index, (int)value, count);
        }

        internal static void CopyMemory(ref byte[] dst, int index, int value, int count)
        {
            for (var i = 0; i < count; i++)
            {
                // The value is written little-endian. With 0x1234 and count 2, dst[index] is 0x34
                // and dst[index+1] is 0x12.
                dst[index + i] = (byte)(value >> (8 * i));
            }
        }

        internal static void CopyMemory(ref short dst, byte[] src, int index)
        {
            // The two bytes at index are read little-endian.
            dst = (short)(src[index] | (src[index + 1] << 8));
        }

        internal static void CopyMemory(ref int dst, byte[] src, int index)
        {
            dst = src[index] | (src[index + 1] << 8) | (src[index + 2] << 16) | (src[index + 3] << 24);
        }

        internal static void CopyMemory(ref short dst, int value)
        {
            // Only the low 16 bits are kept: 0xFFFF gives -1 and 65536 gives 0.
            dst = unchecked((short)value);
        }

        /// <summary>
        /// Orders device names by type, then number, then bit. Names that do not parse go by
        /// ordinal string order.
        /// </summary>
        public virtual int Compare(string x, string y)
        {
            // If either name does not parse, both are compared as plain strings.
            if (!SeparateDevice(x, out int tx, out int nx, out int bx) || !SeparateDevice(y, out int ty, out int ny, out int by))
            {
                return string.CompareOrdinal(x, y);
            }
            if (tx != ty) return tx.CompareTo(ty);
            if (nx != ny) return nx.CompareTo(ny);
            return bx.CompareTo(by);
        }
    }
}
