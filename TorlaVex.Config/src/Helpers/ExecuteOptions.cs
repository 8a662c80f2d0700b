/*
 * Groups settings for running a process: arguments, working directory, wait and elevation flags,
 * an Encoding, and a Process slot. By default it waits for exit and does not run elevated.
 */
using System.Diagnostics;
using System.Text;

namespace TorlaVex.Config.Helpers
{
    public class ExecuteOptions
    {
        public string Arguments { get; set; } = null;
        public string WorkingDirectory { get; set; } = null;
        public bool WaitForExit { get; set; } = true;
        public bool RunAdmin { get; set; } = false;
        public Encoding Encoding { get; set; }
        public Process Process { get; set; } = null;
    }
}
