/*
 * Starts a process and returns a task that completes with its exit code once Exited fires; a
 * non-zero code goes to onException first, and a false Start faults the task.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace SelvaTro
{
    public static class ProcessExtensions
    {
        public static Task<int> WaitForExitAsync(
                this Process process,
                Action<int> onException)
        {
            var tcs = new TaskCompletionSource<int>();
            // Must be set before Start, or Exited is not raised.
            process.EnableRaisingEvents = true;
            process.Exited += (sender, e) =>
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    onException?.Invoke(process.ExitCode);
                }
                tcs.TrySetResult(process.ExitCode);
            };
            if (!process.Start())
            {
                tcs.TrySetException(
                    new InvalidOperationException($"Could not start process {process}"));
            }

            // BeginErrorReadLine requires the caller to have set RedirectStandardError.
            process.BeginErrorReadLine();

            return tcs.Task;
        }
    }
}
