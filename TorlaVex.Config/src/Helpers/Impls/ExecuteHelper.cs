using TorlaVex.Config.ConfigRelated;
using System.Diagnostics;
using System.Text;

namespace TorlaVex.Config.Helpers.Impls
{
    public class ExecuteHelper : IExecuteHelper
    {
        /// <summary>
        /// Hides the window and redirects stdout and stderr, which needs UseShellExecute false. With
        /// RunAdmin the program starts through the shell instead, which the runas verb needs, and
        /// its output is not redirected.
        /// </summary>
        public void RunCore(Process process, string fileName, ExecuteOptions options)
        {
            Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));
            options = options ?? new ExecuteOptions();

            process.StartInfo.FileName = fileName;
            if (!string.IsNullOrWhiteSpace(options.WorkingDirectory))
            {
                process.StartInfo.WorkingDirectory = options.WorkingDirectory!;
            }
            if (!string.IsNullOrWhiteSpace(options.Arguments))
            {
                process.StartInfo.Arguments = options.Arguments!;
            }
            if (options.RunAdmin)
            {
                process.StartInfo.Verb = "runas";
            }
            if(options.Encoding != null && !options.RunAdmin)
            {
                process.StartInfo.StandardErrorEncoding = options.Encoding;
                process.StartInfo.StandardOutputEncoding = options.Encoding;
            }
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = options.RunAdmin;
            process.StartInfo.RedirectStandardError = !options.RunAdmin;
            process.StartInfo.RedirectStandardOutput = !options.RunAdmin;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            process.Start();
            if (options.WaitForExit)
            {
                // A process made here is disposed after the wait and its pipes are never read, so
                // they are drained meanwhile; a child that fills one could otherwise never exit.
                if (options.Process == null && !options.RunAdmin)
                {
                    process.StandardOutput.ReadToEndAsync();
                    process.StandardError.ReadToEndAsync();
                }
                // Without waiting, the process may still be running when the caller's using block
                // disposes it.
                process.WaitForExit();
            }
        }
        public void Run(string fileName, ExecuteOptions options)
        {
            Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));
            options = options ?? new ExecuteOptions();

            // A caller-supplied Process is started but not disposed here; its owner keeps control
            // of it.
            if (options.Process != null)
            {
                RunCore(options.Process, fileName, options);
                return;
            }

            using (var process = new Process())
            {
                RunCore(process, fileName, options);
            }
        }
        public void Run(string fileName, string arguments)
        {
            Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));

            var opts = new ExecuteOptions
            {
                Arguments = arguments,
            };
            // A new options object never has a Process, so this branch is never taken.
            if (opts.Process != null)
            {
                RunCore(opts.Process, fileName, opts);
                return;
            }

            using (var process = new Process())
            {
                RunCore(process, fileName, opts);
            }
        }

        public int RunAndGetExitCode(string fileName, ExecuteOptions options)
        {
            Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));
            options = options ?? new ExecuteOptions();
            // The options object passed in is changed: WaitForExit is forced to true so that
            // ExitCode can be read.
            options.WaitForExit = true;

            if (options.Process != null)
            {
                RunCore(options.Process, fileName, options);
                return options.Process.ExitCode;
            }

            using (var process = new Process())
            {
                RunCore(process, fileName, options);
                return process.ExitCode;
            }
        }
        public int RunAndGetExitCode(string fileName, string arguments)
        {
            Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));

            var opts = new ExecuteOptions
            {
                WaitForExit = true,
                Arguments = arguments,
            };
            if (opts.Process != null)
            {
                RunCore(opts.Process, fileName, opts);
                return opts.Process.ExitCode;
            }

            using (var process = new Process())
            {
                RunCore(process, fileName, opts);
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Stderr is read in the background while stdout is read to its end, and the wait for exit
        /// comes after both, so a child that fills either pipe cannot block. Stderr is returned only
        /// when stdout is blank.
        /// </summary>
        private string GetProcessOutput(Process p)
        {
            var error = p.StandardError.ReadToEndAsync();
            var data = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            if (!string.IsNullOrWhiteSpace(data))
            {
                return data;
            }

            return error.Result;
        }
        public string RunAndGetOutput(string fileName, ExecuteOptions options)
        {
            Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));
            options = options ?? new ExecuteOptions();
            // The options object passed in is changed: RunCore must not wait before the pipes are
            // read, so WaitForExit is set to false and GetProcessOutput waits instead.
            options.WaitForExit = false;

            if (options.Process != null)
            {
                RunCore(options.Process, fileName, options);
                return GetProcessOutput(options.Process);
            }

            using (var process = new Process())
            {
                RunCore(process, fileName, options);
                return GetProcessOutput(process);
            }
        }
        public string RunAndGetOutput(string fileName, string arguments)
        {
            return RunAndGetOutput(fileName, new ExecuteOptions { Arguments = arguments, WaitForExit = true });
        }
    }
}
