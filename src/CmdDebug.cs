using System;

namespace LANNOTRA
{
    /// <summary>
    /// one command of a CFProtocol call, for the host's command log
    /// </summary>
    public class CmdDebug
    {
        public string description;
        public string command = String.Empty;
        public string reply = null;//null: no reply came

        public CmdDebug(string description)
        {
            this.description = description;
        }
    }
}
