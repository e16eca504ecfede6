// A stand-in for a PLC, not a rebuilt one: it listens on 127.0.0.1 (TCP and UDP on one port) and
// answers the request frames of the PLCLib clients from a small device memory.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PlcStandIn
{
    /// <summary>
    /// Device memory: one 16-bit word per (device, number). A bit device holds one point per
    /// number, and a word access of it packs 16 points from the number, bit 0 first.
    /// </summary>
    public class DeviceMemory
    {
        private readonly Dictionary<string, ushort> _Words = new Dictionary<string, ushort>();

        public ushort GetWord(string dev, int num)
        {
            lock (_Words) { return _Words.TryGetValue(dev + ":" + num, out ushort v) ? v : (ushort)0; }
        }

        public void SetWord(string dev, int num, int value)
        {
            lock (_Words) { _Words[dev + ":" + num] = (ushort)value; }
        }

        public ushort GetPoints(string dev, int num)
        {
            int v = 0;
            for (int i = 0; i < 16; i++) v |= (GetWord(dev, num + i) & 1) << i;
            return (ushort)v;
        }

        public void SetPoints(string dev, int num, int value)
        {
            for (int i = 0; i < 16; i++) SetWord(dev, num + i, (value >> i) & 1);
        }
    }

    /// <summary>
    /// Listens on 127.0.0.1:Port for TCP connections and UDP datagrams. Each protocol says how long
    /// a TCP request is and how to answer it.
    /// </summary>
    public abstract class StandIn : IDisposable
    {
        public readonly DeviceMemory Memory = new DeviceMemory();
        public int Port { get; private set; }
        private TcpListener _Tcp;
        private UdpClient _Udp;
        private volatile bool _Stop;

        /// <summary>
        /// Length of the request at the start of buf[0..count), or 0 while it is incomplete.
        /// </summary>
        protected abstract int RequestLength(byte[] buf, int count);

        /// <summary>
        /// The reply to one request, or null for none.
        /// </summary>
        protected abstract byte[] Answer(byte[] req, bool udp);

        /// <summary>
        /// Starts listening on port (0 for a free one) and returns at once.
        /// </summary>
        public StandIn Start(int port)
        {
            _Tcp = new TcpListener(IPAddress.Loopback, port);
            _Tcp.Start();
            Port = ((IPEndPoint)_Tcp.LocalEndpoint).Port;
            _Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port));
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(UdpLoop) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose()
        {
            _Stop = true;
            _Tcp.Stop();
            _Udp.Close();
        }

        private void AcceptLoop()
        {
            while (!_Stop)
            {
                try
                {
                    TcpClient c = _Tcp.AcceptTcpClient();
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
                catch (Exception) { return; }
            }
        }

        private void Serve(TcpClient c)
        {
            using (c)
            {
                var s = c.GetStream();
                var buf = new byte[65536];
                int count = 0;
                try
                {
                    while (!_Stop)
                    {
                        int n = s.Read(buf, count, buf.Length - count);
                        if (n <= 0) return;
                        count += n;
                        int len;
                        while (count > 0 && (len = RequestLength(buf, count)) > 0 && len <= count)
                        {
                            var req = new byte[len];
                            Array.Copy(buf, req, len);
                            Array.Copy(buf, len, buf, 0, count - len);
                            count -= len;
                            byte[] rep = Answer(req, false);
                            if (rep != null) s.Write(rep, 0, rep.Length);
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        private void UdpLoop()
        {
            while (!_Stop)
            {
                try
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] req = _Udp.Receive(ref from);
                    byte[] rep = Answer(req, true);
                    if (rep != null) _Udp.Send(rep, rep.Length, from);
                }
                catch (Exception) { if (_Stop) return; }
            }
        }
    }
}
