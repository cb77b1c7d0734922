using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using SelvaTro.FFProbe;

namespace SelvaTro
{
    internal sealed class FfprobeUtil
    {
        /// <summary>
        /// Probes the file's format and streams. A file ffprobe can't read gives no streams; null
        /// means ffprobe could not be run or its output not read.
        /// </summary>
        public MediaInfoY? GetInfos(string path)
        {
            try
            {
                using var process = new Process
                {
                    StartInfo = new ProcessStartInfo(ffprobePathClass.ffprobePath, $"-v quiet -print_format json -show_format -show_streams \"{path}\"")
                    {
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardOutput = true,
                    },
                };
                process.Start();
                string json = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                using JsonDocument document = JsonDocument.Parse(json);
                JsonElement root = document.RootElement;
                var info = new MediaInfoY();
                if (root.TryGetProperty("format", out JsonElement format))
                {
                    info.DurDouble = Number(format, "duration") * 1000;
                    info.Duration = TimeSpan.FromMilliseconds(info.DurDouble);
                }
                if (root.TryGetProperty("streams", out JsonElement streams))
                {
                    info.Streams = streams.EnumerateArray().Select(s => new MediaStreamY
                    {
                        CodecName = Text(s, "codec_name"),
                        CodecLongName = Text(s, "codec_long_name"),
                        CodecType = Text(s, "codec_type"),
                        Width = s.TryGetProperty("width", out JsonElement w) ? w.GetInt32() : 0,
                        Height = s.TryGetProperty("height", out JsonElement h) ? h.GetInt32() : 0,
                        // Still images report 0/0 as average rate; their r_frame_rate (25) is used, not a cover's (90000).
                        FrameRate = Rate(Text(s, "avg_frame_rate")) is float avg and > 0 ? avg : AttachedPic(s) ? 0 : Rate(Text(s, "r_frame_rate")),
                        StartTime = TimeSpan.FromSeconds(Number(s, "start_time")),
                        DisplayRatio = Text(s, "display_aspect_ratio"),
                    }).ToArray();
                }
                return info;
            }
            catch
            {
                return null;
            }
        }

        static string Text(JsonElement element, string name) =>
            element.TryGetProperty(name, out JsonElement value) ? value.GetString() ?? "" : "";

        static bool AttachedPic(JsonElement stream) =>
            stream.TryGetProperty("disposition", out JsonElement disposition) && disposition.TryGetProperty("attached_pic", out JsonElement pic) && pic.GetInt32() == 1;

        static double Number(JsonElement element, string name) =>
            double.TryParse(Text(element, name), NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : 0;

        /// <summary>
        /// "30000/1001" gives 29.97; "0/0" or anything unreadable gives 0.
        /// </summary>
        static float Rate(string fraction)
        {
            string[] parts = fraction.Split('/');
            if (parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double num)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double den) && den != 0)
            {
                return (float)(num / den);
            }
            return 0;
        }
    }
}

namespace SelvaTro.FFProbe
{
    public sealed class MediaInfoY
    {
        public MediaStreamY[] Streams { get; set; } = Array.Empty<MediaStreamY>();
        public TimeSpan Duration { get; set; }
        /// <summary>
        /// The duration in milliseconds.
        /// </summary>
        public double DurDouble { get; set; }
    }

    public sealed class MediaStreamY
    {
        public string CodecName { get; set; } = "";
        public string CodecLongName { get; set; } = "";
        public string CodecType { get; set; } = "";
        public int Width { get; set; }
        public int Height { get; set; }
        public float FrameRate { get; set; }
        public TimeSpan StartTime { get; set; }
        /// <summary>
        /// Such as "16:9"; "" when the stream has none.
        /// </summary>
        public string DisplayRatio { get; set; } = "";
    }
}
