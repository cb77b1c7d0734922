using MahApps.Metro.Controls;
using System;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        // DayN: days are folded into the hours. "h:mm:ss", e.g. 0:03:25 (the remaining and total time).
        public string TimeSS_DayN_F0(TimeSpan ts) => $"{(int)ts.TotalHours}:{ts:mm\\:ss}";

        public string TimeSS_DayN_F3(TimeSpan ts) => $"{(int)ts.TotalHours}:{ts:mm\\:ss\\.fff}";

        // SRT lines take "hh:mm:ss,fff".
        public string TimeSS_DayN_ForSRT(TimeSpan ts) => $"{(int)ts.TotalHours:00}:{ts:mm\\:ss\\,fff}";

        // The tick labels drop the hour while it is zero, e.g. "5:00" or "1:05:00".
        public string TimeSS_DayN_HourCanOmit_F0(TimeSpan ts) => ts.TotalHours >= 1 ? TimeSS_DayN_F0(ts) : $"{(int)ts.TotalMinutes}:{ts:ss}";

        // Jump button caption in the style of the fixed buttons (5S, 10M): 1M30S, 2.5S, 1H.
        public string TimeSS_DayN_JumpCustom(TimeSpan ts)
        {
            string ss = ((int)ts.TotalHours > 0 ? $"{(int)ts.TotalHours}H" : "") + (ts.Minutes > 0 ? $"{ts.Minutes}M" : "");
            if (ts.Seconds > 0 || ts.Milliseconds > 0 || ss == "") { ss += $"{ts.Seconds + ts.Milliseconds / 1000.0}S"; }
            return ss;
        }

        // DayY: a day part only when there is one; milliseconds only when not zero. TimeSpan.Parse reads it back.
        public string TimeSS_DayY_F0or3(TimeSpan ts) => (ts < TimeSpan.Zero ? "-" : "")
            + ts.Duration().ToString((ts.Days != 0 ? @"d\." : "") + @"hh\:mm\:ss" + (ts.Milliseconds != 0 ? @"\.fff" : ""));

        // ForCut: for file names, so "." instead of ":", e.g. 1.02.03 (h.mm.ss).
        public string TimeSS_ForCut_F0(TimeSpan ts) => $"{(int)ts.TotalHours}.{ts:mm\\.ss}";

        public string TimeSS_ForCut_F1_DurN(TimeSpan ts) => $"{(int)ts.TotalHours}.{ts:mm\\.ss\\.f}";

        // The hour is always there (the file-list import counts the dots), padded to the digits of
        // the source's hours: 0.02.03.4, or 01.02.03.4 for a source of 10 h or more.
        public string TimeSS_ForCut_F1_DurY(TimeSpan ts, TimeSpan maxDuration) => $"{((int)ts.TotalHours).ToString(new string('0', $"{(int)maxDuration.TotalHours}".Length))}.{ts:mm\\.ss\\.f}";

        public string TimeSS_ForCut_HourTwoDigit_F0(TimeSpan ts) => $"{(int)ts.TotalHours:00}.{ts:mm\\.ss}";

        // Size column in KB, rounded up as Explorer does, e.g. "1,234".
        public string FormatByteForDisplay(long bytes) => $"{Math.Ceiling(bytes / 1024d):N0}";

        // Size for file names, without trailing zeros: 700B, 12.5KB, 1.46MB, 2GB.
        public string FormatByteNoZero(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double dd = bytes; int i = 0;
            while (dd >= 1024 && i < units.Length - 1) { dd /= 1024; i++; }
            return $"{dd:0.##}{units[i]}";
        }

        // The shell gives the frame rate per thousand seconds, e.g. "29970" -> 30.
        public int FormatIntDividedThousandForSort(string ss) => double.TryParse(ss, out double dd) ? (int)Math.Round(dd / 1000, MidpointRounding.AwayFromZero) : 0;

        // Width, height and frame rate are blank for audio, when zero (still images have no frame
        // rate), and for the 9999x placeholders of unknown files.
        public string FormatIntToStringForListView(int value, string kind, string column)
        {
            if (value <= 0 || value >= 99990 || kind == "Audio") { return ""; }
            return $"{value}";
        }

        // Only video, audio and gif have a duration; other kinds carry a placeholder that is not shown.
        public string FormatTimeSpanToStringForFileList(TimeSpan ts, string path, string kind)
        {
            if (kind != "Video" && kind != "Audio" && !path.EndsWith(".gif", StringComparison.OrdinalIgnoreCase)) { return ""; }
            return $"{(int)ts.TotalHours:00}:{ts:mm\\:ss}";
        }

        // A missing value (new rows) is checked; only "False" unchecks.
        public bool FormatStringToBoolForCheckBox(string ss) => !string.Equals(ss?.Trim(), "False", StringComparison.OrdinalIgnoreCase);

        // Sort order of the Kind column.
        public int KindStringToInt(string kind) => kind switch { "Video" => 1, "Audio" => 2, "Image" => 3, _ => 4 };

        static long GetFileSize(string path) => MainWindowVM.GetFileSize(path);

        public string DecodeUrlString(string mrl) => Uri.UnescapeDataString(mrl ?? "");

        // The shell duration is in 100-ns units; the probe fields are in milliseconds.
        public void apiDurToTimeSpanVoidA(ulong? duration) => vooo.ffprobeDurationDouble = (duration ?? 0) / 10000d;
    }
}
