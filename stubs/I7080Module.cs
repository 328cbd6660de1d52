// Stand-in for an ICP DAS I-7080 counter/frequency module: no module can be had here.
// It listens on a loopback TCP port, as a module behind a serial device server would be reached,
// and answers the DCON commands of shared/i7080-commands.md from state that it keeps in memory.
// Usage: I7080Module PORT [ADDRESS (hex, 01)] [TYPE (50 counter, 51 frequency)] [INPUT HZ (100)]
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LANNOTRA.Stubs
{
    /// <summary>
    /// one counter channel
    /// </summary>
    public class Channel
    {
        public uint preset = 0;
        public uint max = 0xFFFFFFFF;
        public uint running = 1;//1 counting, 0 stopped
        public uint count = 0;//as of 'last'
        private double pulses = 0;//part of a pulse not yet counted
        private double last = 0;//seconds on the module's clock

        /// <summary>
        /// bring the count up to 'now': it rises at hz from preset to max, then starts again from preset
        /// </summary>
        public void Advance(double now, int hz)
        {
            if (this.running == 1)
                this.pulses += (now - this.last) * hz;
            this.last = now;
            ulong n = this.count + (ulong)this.pulses;
            this.pulses -= Math.Floor(this.pulses);
            if (n > this.max)
                n = (this.max >= this.preset) ? this.preset + (n - this.max - 1) % ((ulong)this.max - this.preset + 1) : this.preset;
            this.count = (uint)n;
        }
    }

    public class I7080Module
    {
        public byte address;
        public byte tt;//0x50 counter, 0x51 frequency
        public int hz;//simulated input frequency
        public uint gateMode = 2;
        public uint inputMode = 0;
        public uint filter = 0;
        public uint[] level = { 8, 24 };//0.1 V, [0] low, [1] high
        public uint[] width = { 10, 10 };//us, [0] low, [1] high
        public Channel[] channels = { new Channel(), new Channel() };
        private Stopwatch clock = Stopwatch.StartNew();
        private TcpListener listener;

        public I7080Module(byte address, byte tt, int hz)
        {
            this.address = address;
            this.tt = tt;
            this.hz = hz;
        }

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            byte address = (args.Length > 1) ? Convert.ToByte(args[1], 16) : (byte)1;
            byte tt = (args.Length > 2) ? Convert.ToByte(args[2], 16) : (byte)0x50;
            int hz = (args.Length > 3) ? int.Parse(args[3]) : 100;
            I7080Module module = new I7080Module(address, tt, hz);
            port = module.Start(port);
            Console.WriteLine("I-7080 stand-in, address {0:X2}, type {1:X2}, {2} Hz, on 127.0.0.1:{3}", address, tt, hz, port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// listen on a loopback port (0: a free one) and give the port
        /// </summary>
        public int Start(int port)
        {
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return ((IPEndPoint)this.listener.LocalEndpoint).Port;
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client = this.listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                StringBuilder cmd = new StringBuilder();
                int b;
                while ((b = stream.ReadByte()) >= 0)
                {
                    if (b != '\r')
                    {
                        cmd.Append((char)b);
                        continue;
                    }
                    string reply;
                    lock (this)
                        reply = Answer(cmd.ToString());
                    cmd.Clear();
                    if (reply != null)
                    {
                        byte[] data = Encoding.ASCII.GetBytes(reply + "\r");
                        stream.Write(data, 0, data.Length);
                    }
                }
            }
        }

        /// <summary>
        /// the reply to one command; null (no reply) for another address
        /// </summary>
        private string Answer(string cmd)
        {
            string aa = this.address.ToString("X2");
            if (cmd.Length < 3 || cmd.Substring(1, 2) != aa)
                return null;
            if (cmd.Length == 3)
                return "?" + aa;
            string ok = "!" + aa;
            string key = (cmd[0] == '#') ? "#" : cmd.Substring(0, 1) + cmd[3];
            string rest = cmd.Substring(key.Length + 2);//channel, level or value
            string reply = null;
            if (key == "$2" && rest == "")
                reply = ok + this.tt.ToString("X2") + "0600";
            else if (key == "$A")
                reply = Setting(ok, rest, ref this.gateMode, "D1", 0, 2);
            else if (key == "$B")
                reply = Setting(ok, rest, ref this.inputMode, "D1", 0, 3);
            else if (key == "$4")
                reply = Setting(ok, rest, ref this.filter, "D1", 0, 1);
            else if ((key == "$0" || key == "$1") && rest.Length > 0 && "LH".IndexOf(rest[0]) >= 0)
            {
                int i = "LH".IndexOf(rest[0]);
                reply = (key == "$0") ? Setting(ok, rest.Substring(1), ref this.width[i], "D5", 2, 65535)
                                      : Setting(ok, rest.Substring(1), ref this.level[i], "D2", 0, 50);
            }
            else if (rest.Length > 0 && (rest[0] == '0' || rest[0] == '1'))
            {
                Channel c = this.channels[rest[0] - '0'];
                string val = rest.Substring(1);
                c.Advance(this.clock.Elapsed.TotalSeconds, this.hz);
                if (key == "#" && val == "")
                    reply = ">" + ((this.tt == 0x51) ? (uint)this.hz : c.count).ToString("X8");
                else if (key == "$3")
                    reply = Setting(ok, val, ref c.max, "X8", 0, uint.MaxValue);
                else if (key == "@G" && val == "")
                    reply = ok + c.preset.ToString("X8");
                else if (key == "@P" && val != "")
                    reply = Setting(ok, val, ref c.preset, "X8", 0, uint.MaxValue);
                else if (key == "$5")
                    reply = Setting(ok, val, ref c.running, "D1", 0, 1);
                else if (key == "$6" && val == "")
                {
                    c.count = c.preset;
                    reply = ok;
                }
            }
            return reply ?? "?" + aa;
        }

        /// <summary>
        /// read a setting (no value), or set it to a value of the format's digits within min..max
        /// </summary>
        private static string Setting(string ok, string val, ref uint field, string format, uint min, uint max)
        {
            if (val == "")
                return ok + field.ToString(format);
            uint v;
            NumberStyles style = (format[0] == 'X') ? NumberStyles.AllowHexSpecifier : NumberStyles.None;
            if (val.Length != int.Parse(format.Substring(1)) || !uint.TryParse(val, style, CultureInfo.InvariantCulture, out v) || v < min || v > max)
                return null;
            field = v;
            return ok;
        }
    }
}
