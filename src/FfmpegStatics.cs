/*
 * Finds the ffmpeg executable once, when FfmpegStatics is first used, and offers a regex for
 * reading ffmpeg progress lines. The static constructor tries fixed locations in order (a bin
 * folder beside the assembly, the assembly folder, then three folders under C:\FFmpeg) and falls
 * back to scanning PATH directories.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SelvaTro
{
    internal static class FfmpegStatics
    {
        /// <summary>
        /// Group 1 captures the time value, such as 00:00:04.00 from frame= 10 fps= 25 q= 28.0
        /// size= 256kB time=00:00:04.00 , and either size or Lsize is accepted.
        /// </summary>
        public static Regex ProgressRegex = new(@"frame=\s*[^\s]+\s+fps=\s*[^\s]+\s+q=\s*[^\s]+\s+(?:size|Lsize)=\s*[^\s]+\s+time=\s*([^\s]+)\s+",
            RegexOptions.Compiled | RegexOptions.Singleline);
        public static String FfmpegPath;
        static FfmpegStatics()
        {
            String ExecutingAssemblyDirecory = Path.GetDirectoryName(typeof(FfmpegUtil).Assembly.Location);
            String PossibleFfmpegPath = ExecutingAssemblyDirecory + '\\' + @"bin\ffmpeg.exe";

            if (File.Exists(PossibleFfmpegPath))
            {
                // Fixed locations are stored without the .exe extension, but the PATH scan stores
                // the full file name.
                FfmpegPath = ExecutingAssemblyDirecory + '\\' + @"bin\ffmpeg";
            }
            else if (File.Exists(ExecutingAssemblyDirecory + '\\' + @"ffmpeg.exe"))
            {
                FfmpegPath = ExecutingAssemblyDirecory + '\\' + @"ffmpeg";
            }
            else if (File.Exists(@"C:\FFmpeg\bin\ffmpeg.exe"))
            {
                FfmpegPath = @"C:\FFmpeg\bin\ffmpeg";
            }
            else if (File.Exists(@"C:\FFmpeg\bin_old\ffmpeg.exe"))
            {
                FfmpegPath = @"C:\FFmpeg\bin_old\ffmpeg";
            }
            else if (File.Exists(@"C:\FFmpeg\ffmpeg.exe"))
            {
                FfmpegPath = @"C:\FFmpeg\ffmpeg";
            }
            else
            {
                var Paths = Environment.GetEnvironmentVariable("PATH")?.Split(Path.PathSeparator);
                if (Paths != null && string.IsNullOrWhiteSpace(FfmpegPath))
                {
                    foreach (var path in Paths)
                    {
                        if (Directory.Exists(path))
                        {
                            try
                            {
                                var files = new DirectoryInfo(path).GetFiles();
                                // The first file whose name starts with ffmpeg, ignoring case,
                                // wins; a directory without one sets an empty string, so later
                                // directories are still searched.
                                if (string.IsNullOrWhiteSpace(FfmpegPath)) FfmpegPath = files.FirstOrDefault(x => x.Name.StartsWith("ffmpeg", true, CultureInfo.InvariantCulture))?.FullName ?? string.Empty;
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e);
                            }
                        }
                    }
                }
                else
                {
                    // With no PATH variable the constructor returns here and skips the
                    // missing-FFmpeg message.
                    return;
                }
            }
            if (string.IsNullOrWhiteSpace(FfmpegPath))
            {
                MainWindowVM.MessageBoxMaOKOnly("FFmpeg is missing", "Error , " + nameof(FfmpegUtil) + ".cs");
            }
        }
    }
}
