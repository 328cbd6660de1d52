using System;
using System.Globalization;

namespace LANNOTRA
{
    /// <summary>
    /// DCON commands of the I-7080 counter/frequency module.
    /// Each call returns 0 on success, 1 when the module does not answer,
    /// 2 when it answers ?AA (it does not take the command or value), 3 when its reply does not read.
    /// </summary>
    public class CFProtocol
    {
        /// <summary>
        /// send lead + AA + body and give the data behind the reply's "!AA" (">" for #AAN)
        /// </summary>
        private static short Command(CIO io, ref CmdDebug debug, char lead, string body, out string data)
        {
            string aa = io.address.ToString("X2");
            string ok = (lead == '#') ? ">" : "!" + aa;
            data = null;
            debug.command = lead + aa + body;
            debug.reply = io.Send(debug.command);
            if (debug.reply == null)
                return 1;
            if (debug.reply == "?" + aa)
                return 2;
            if (!debug.reply.StartsWith(ok, StringComparison.Ordinal))
                return 3;
            data = debug.reply.Substring(ok.Length);
            return 0;
        }

        /// <summary>
        /// send a setting, answered by "!AA" alone
        /// </summary>
        private static short Set(CIO io, ref CmdDebug debug, char lead, string body)
        {
            string data;
            short e = Command(io, ref debug, lead, body, out data);
            if (e == 0 && data.Length > 0)
                return 3;
            return e;
        }

        /// <summary>
        /// send a reading and read its data as a hex or decimal number
        /// </summary>
        private static short Get(CIO io, ref CmdDebug debug, char lead, string body, bool hex, out uint val)
        {
            string data;
            val = 0;
            short e = Command(io, ref debug, lead, body, out data);
            if (e == 0 && !uint.TryParse(data, hex ? NumberStyles.AllowHexSpecifier : NumberStyles.None, CultureInfo.InvariantCulture, out val))
                return 3;
            return e;
        }

        /// <summary>
        /// level 1 is the high level (H), 0 the low level (L)
        /// </summary>
        private static string Level(byte level)
        {
            return (level == 1) ? "H" : "L";
        }

        /// <summary>
        /// read counter or frequency of channel ch (#AAN): format 2 is 8 hex digits, else decimal
        /// </summary>
        public static short GetCounter_Freq_CF(CIO io, ref CmdDebug debug, short ch, short format, ref int cnt)
        {
            uint val;
            short e = Get(io, ref debug, '#', ch.ToString(), format == 2, out val);
            if (e == 0)
                cnt = unchecked((int)val);
            return e;
        }

        /// <summary>
        /// read gate mode ($AAA): 0 low active, 1 high active, 2 none
        /// </summary>
        public static short GetGateMode_CF(CIO io, ref CmdDebug debug, ref short mode)
        {
            uint val;
            short e = Get(io, ref debug, '$', "A", false, out val);
            if (e == 0)
                mode = (short)val;
            return e;
        }

        /// <summary>
        /// set gate mode ($AAAG)
        /// </summary>
        public static short SetGateMode_CF(CIO io, ref CmdDebug debug, short mode)
        {
            return Set(io, ref debug, '$', "A" + mode);
        }

        /// <summary>
        /// read max counter value of channel ch ($AA3N)
        /// </summary>
        public static short GetMaxCounter_CF(CIO io, ref CmdDebug debug, short ch, ref UInt32 max)
        {
            uint val;
            short e = Get(io, ref debug, '$', "3" + ch, true, out val);
            if (e == 0)
                max = val;
            return e;
        }

        /// <summary>
        /// set max counter value of channel ch ($AA3N + 8 hex digits)
        /// </summary>
        public static short SetMaxCounter_CF(CIO io, ref CmdDebug debug, short ch, UInt32 max)
        {
            return Set(io, ref debug, '$', "3" + ch + max.ToString("X8"));
        }

        /// <summary>
        /// read preset value of channel ch (@AAGN)
        /// </summary>
        public static short GetPresetCounterValue_CF(CIO io, ref CmdDebug debug, short ch, ref UInt32 preset)
        {
            uint val;
            short e = Get(io, ref debug, '@', "G" + ch, true, out val);
            if (e == 0)
                preset = val;
            return e;
        }

        /// <summary>
        /// set preset value of channel ch (@AAPN + 8 hex digits)
        /// </summary>
        public static short SetPresetCounterValue_CF(CIO io, ref CmdDebug debug, short ch, UInt32 preset)
        {
            return Set(io, ref debug, '@', "P" + ch + preset.ToString("X8"));
        }

        /// <summary>
        /// read whether channel ch counts ($AA5N): 1 counting, 0 stopped
        /// </summary>
        public static short GetCounterStatus_CF(CIO io, ref CmdDebug debug, short ch, ref short status)
        {
            uint val;
            short e = Get(io, ref debug, '$', "5" + ch, false, out val);
            if (e == 0)
                status = (short)val;
            return e;
        }

        /// <summary>
        /// start (1) or stop (0) channel ch ($AA5NS)
        /// </summary>
        public static short SetCounterStatus_CF(CIO io, ref CmdDebug debug, short ch, short status)
        {
            return Set(io, ref debug, '$', "5" + ch + status);
        }

        /// <summary>
        /// clear channel ch back to its preset value ($AA6N)
        /// </summary>
        public static short ClearCounter_CF(CIO io, ref CmdDebug debug, short ch)
        {
            return Set(io, ref debug, '$', "6" + ch);
        }

        /// <summary>
        /// read digital filter on (1) or off (0) ($AA4)
        /// </summary>
        public static short GetFilterStatus_CF(CIO io, ref CmdDebug debug, ref short filter)
        {
            uint val;
            short e = Get(io, ref debug, '$', "4", false, out val);
            if (e == 0)
                filter = (short)val;
            return e;
        }

        /// <summary>
        /// switch digital filter on (1) or off (0) ($AA4S)
        /// </summary>
        public static short SetFilterStatus_CF(CIO io, ref CmdDebug debug, short filter)
        {
            return Set(io, ref debug, '$', "4" + filter);
        }

        /// <summary>
        /// read minimum signal width in us of the high (1) or low (0) level ($AA0H / $AA0L)
        /// </summary>
        public static short GetMinSignalWidth_CF(CIO io, ref CmdDebug debug, byte level, ref uint width)
        {
            uint val;
            short e = Get(io, ref debug, '$', "0" + Level(level), false, out val);
            if (e == 0)
                width = val;
            return e;
        }

        /// <summary>
        /// set minimum signal width in us of the high (1) or low (0) level ($AA0H / $AA0L + 5 digits)
        /// </summary>
        public static short SetMinSignalWidth_CF(CIO io, ref CmdDebug debug, byte level, uint width)
        {
            return Set(io, ref debug, '$', "0" + Level(level) + width.ToString("D5"));
        }

        /// <summary>
        /// read trigger level in volts, high (1) or low (0) ($AA1H / $AA1L, in 0.1 V)
        /// </summary>
        public static short GetTriggerLevelVolt_CF(CIO io, ref CmdDebug debug, byte level, ref float volt)
        {
            uint val;
            short e = Get(io, ref debug, '$', "1" + Level(level), false, out val);
            if (e == 0)
                volt = val / 10f;
            return e;
        }

        /// <summary>
        /// set trigger level in volts, high (1) or low (0) ($AA1H / $AA1L + 2 digits of 0.1 V)
        /// </summary>
        public static short SetTriggerLevelVolt_CF(CIO io, ref CmdDebug debug, byte level, float volt)
        {
            return Set(io, ref debug, '$', "1" + Level(level) + ((int)Math.Round(volt * 10)).ToString("D2"));
        }

        /// <summary>
        /// read input signal mode ($AAB): 0 TTL/TTL, 1 photo/photo, 2 TTL/photo, 3 photo/TTL (channel 0/1)
        /// </summary>
        public static short GetInputSignalMode_CF(CIO io, ref CmdDebug debug, short ch, ref short mode)
        {
            uint val;
            short e = Get(io, ref debug, '$', "B", false, out val);
            if (e == 0)
                mode = (short)val;
            return e;
        }

        /// <summary>
        /// set input signal mode of both channels ($AABS)
        /// </summary>
        public static short SetInputSignalMode_CF(CIO io, ref CmdDebug debug, short ch, short mode)
        {
            return Set(io, ref debug, '$', "B" + mode);
        }
    }
}
