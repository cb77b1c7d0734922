/*
 * Finds an ffprobe executable once, the first time ffprobePath is read, by checking candidate
 * folders in a fixed order and keeping the first hit.
 */
using GongSolutions.Wpf.DragDrop;
using Microsoft.Win32;
using System.IO;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;

namespace SelvaTro
{
    internal static class ffprobePathClass
    {
        /// <summary>
        /// Holds the path without the ".exe" extension, and stays null when no candidate exists.
        /// </summary>
        public static string ffprobePath;

        //ff probe もffmpegフォルダにある前提。

        static ffprobePathClass()
        {
            // Candidates beside the assembly that defines FfmpegUtil are tried before the fixed
            // folders on drive C.
            string path = Path.GetDirectoryName(typeof(FfmpegUtil).Assembly.Location);


            if (File.Exists(path + @"\bin\ffprobe.exe"))
            {
                ffprobePath = path + @"\bin\ffprobe";
            }
            else if (File.Exists(path + @"\ffprobe.exe"))
            {
                ffprobePath = path + @"\ffprobe";
            }
            else if (File.Exists(@"C:\FFmpeg\bin\ffprobe.exe"))
            {
                ffprobePath = @"C:\FFmpeg\bin\ffprobe";
            }
            else if (File.Exists(@"C:\FFmpeg\bin_old\ffprobe.exe"))
            {
                ffprobePath = @"C:\FFmpeg\bin_old\ffprobe";
            }
            else if (File.Exists(@"C:\FFmpeg\ffprobe.exe"))
            {
                ffprobePath = @"C:\FFmpeg\ffprobe";
            }

            // When no candidate was found, an error message is shown and the field keeps its null
            // value.
            if (string.IsNullOrWhiteSpace(ffprobePath))
            {
                MainWindowVM.MessageBoxMaOKOnly("ffprobe is missing", "Error , ffprobe.cs");
            }
        }

    }
}
