using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// Example host: opens one I-7080 module and shows its i7080Ctrl, as the DCON host program does.
    /// Usage: Example PORT [ADDRESS], PORT a serial port name (COM3, /dev/ttyUSB0) or host:port, ADDRESS hex (01)
    /// </summary>
    public class ExampleHost
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string port = args[0];
            byte address = (args.Length > 1) ? Convert.ToByte(args[1], 16) : (byte)1;
            CIO io = new CIO(port, address);
            Form form = Open(io);
            if (form == null)
            {
                Console.Error.WriteLine("No module answers at address {0:X2} on {1}", address, port);
                io.Close();
                return 1;
            }
            Application.Run(form);
            io.Close();
            return 0;
        }

        /// <summary>
        /// read the module's configuration ($AA2) and build the form with its control; null when no module answers
        /// </summary>
        public static Form Open(CIO io)
        {
            string reply = io.Send(String.Format("${0:X2}2", io.address));
            if (reply == null || reply.Length != 9 || reply[0] != '!')
                return null;
            io.TT = Convert.ToByte(reply.Substring(3, 2), 16);
            io.FF = Convert.ToByte(reply.Substring(7, 2), 16);

            i7080Ctrl ctrl = new i7080Ctrl(io, false);
            ctrl.FrequencyMode = (io.TT == 0x51);
            Form form = new Form();
            form.Text = String.Format("I-7080 at {0:X2}", io.address);
            form.ClientSize = ctrl.Size;
            form.Controls.Add(ctrl);
            ctrl.LoadCntConfig();
            ctrl.UpdateTT(io.TT);

            Timer timer = new Timer();
            timer.Interval = 1000;
            timer.Tick += delegate { ctrl.ReadCnt(); };
            timer.Start();
            form.FormClosed += delegate
            {
                timer.Stop();
                ctrl.Release();
            };
            return form;
        }
    }
}
