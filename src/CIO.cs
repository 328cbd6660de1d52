using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;

namespace LANNOTRA
{
    /// <summary>
    /// what the host knows of a module
    /// </summary>
    public class ModuleInfo
    {
        public short cfCh = 2;//counter channels
        public bool autoConfig = false;
        public short moduleType = -1;//-1: type unknown to the host
    }

    /// <summary>
    /// connection to one DCON module, on a serial port (COM3, /dev/ttyUSB0)
    /// or at the host:port of a serial device server
    /// </summary>
    public class CIO
    {
        private const int ReadTimeout = 300;//ms
        public ModuleInfo module = new ModuleInfo();
        public bool isOffline = false;
        public byte TT = 0;//type code: 0x50 counter, 0x51 frequency
        public byte FF = 0;//data format
        public byte address;
        private SerialPort port;
        private TcpClient client;

        public CIO(string portName, byte address)
        {
            this.address = address;
            int colon = portName.LastIndexOf(':');
            if (colon > 0)
            {
                this.client = new TcpClient(portName.Substring(0, colon), int.Parse(portName.Substring(colon + 1)));
            }
            else
            {
                this.port = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One);
                this.port.ReadTimeout = ReadTimeout;
                this.port.Open();
            }
        }

        /// <summary>
        /// send one command and read its reply up to the carriage return; null when none comes
        /// </summary>
        public string Send(string cmd)
        {
            byte[] data = Encoding.ASCII.GetBytes(cmd + "\r");
            if (this.port != null)
                this.port.Write(data, 0, data.Length);
            else
                this.client.GetStream().Write(data, 0, data.Length);
            StringBuilder reply = new StringBuilder();
            int b;
            while ((b = ReadByte()) != '\r')
            {
                if (b < 0)
                    return null;
                reply.Append((char)b);
            }
            return reply.ToString();
        }

        /// <summary>
        /// next byte of the reply, -1 on time-out
        /// </summary>
        private int ReadByte()
        {
            if (this.port != null)
            {
                try { return this.port.ReadByte(); }
                catch (TimeoutException) { return -1; }
            }
            if (!this.client.Client.Poll(ReadTimeout * 1000, SelectMode.SelectRead))
                return -1;
            return this.client.GetStream().ReadByte();
        }

        public void Close()
        {
            if (this.port != null)
                this.port.Close();
            if (this.client != null)
                this.client.Close();
        }
    }
}
