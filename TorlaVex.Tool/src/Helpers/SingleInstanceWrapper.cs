using Microsoft.VisualBasic.ApplicationServices;

namespace TorlaVex.Tool.Helpers
{
    public sealed class SingleInstanceWrapper : WindowsFormsApplicationBase
    {
        public SingleInstanceWrapper()
        {
            // A second launch hands off to the already running instance instead of starting.
            this.IsSingleInstance = true;
        }

        protected override bool OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Returning false ends startup after the Startup event, so no main form runs.
            return false;
        }
    }
}
