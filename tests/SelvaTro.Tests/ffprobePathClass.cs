namespace SelvaTro;

// Test-side: src's ffprobePathClass reports a miss through MainWindowVM (WPF); this names the ffprobe on PATH.
static class ffprobePathClass
{
    public static string ffprobePath = "ffprobe";
}
