/*
 * Checks the WaitForExitAsync extension against real sh processes: it starts the process itself,
 * returns the exit code, and calls the given handler with that code only when the code is nonzero.
 */
using System.Diagnostics;
using SelvaTro;
using Xunit;

namespace SelvaTro.Tests;

public class ProcessExtensionsTests
{
    /// <summary>
    /// Runs the script through sh -c, so these tests need a POSIX shell on PATH; stderr is
    /// redirected, and no Start call is made before the wait.
    /// </summary>
    static Process Shell(string script) => new()
    {
        StartInfo = new ProcessStartInfo("sh", new[] { "-c", script })
        {
            UseShellExecute = false,
            RedirectStandardError = true,
            CreateNoWindow = true,
        },
    };

    [Fact]
    public async Task WaitForExitAsync_starts_the_process_and_reports_a_failing_exit_code()
    {
        var failed = new List<int>();
        // The script writes to the redirected stderr before it exits with code 3.
        using var process = Shell("echo x >&2; exit 3");

        int code = await process.WaitForExitAsync(failed.Add);

        Assert.Equal(3, code);
        Assert.Equal(new[] { 3 }, failed);
    }

    [Fact]
    public async Task WaitForExitAsync_calls_no_handler_on_success()
    {
        var failed = new List<int>();
        using var process = Shell("exit 0");

        Assert.Equal(0, await process.WaitForExitAsync(failed.Add));
        Assert.Empty(failed);
    }
}
