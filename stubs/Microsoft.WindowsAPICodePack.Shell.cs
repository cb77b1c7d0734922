// Replaces Microsoft.WindowsAPICodePack.Shell (ShellFile, ShellObject and the
// Properties.System.* chains): a small stand-in with only the members SelvaTro uses. The values
// are read from the file by TagLibSharp, in the units Windows gives them; a value the file can't
// give is null.
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject
    {
        public ShellProperties Properties { get; }

        protected ShellObject(ShellProperties properties) => Properties = properties;
    }

    public class ShellFile : ShellObject
    {
        ShellFile(string path) : base(new ShellProperties(path)) { }

        public static ShellFile FromFilePath(string path) => new ShellFile(path);
    }

    public class ShellProperty<T>
    {
        public T Value { get; }

        internal ShellProperty(T value) => Value = value;
    }

    public class ShellProperties
    {
        public SystemProperties System { get; }

        internal ShellProperties(string path) => System = new SystemProperties(path);
    }

    public class SystemProperties
    {
        /// <summary>"Video", "Music", "Picture" or "Document"; null for other files.</summary>
        public ShellProperty<string?> KindText { get; }
        public MediaProperties Media { get; }
        public VideoProperties Video { get; }
        public ImageProperties Image { get; }

        internal SystemProperties(string path)
        {
            TagLib.Properties? tags = null;
            try
            {
                using var file = TagLib.File.Create(path);
                tags = file.Properties;
            }
            // Like the shell, a file TagLib can't read (locked, unknown or damaged) gives null values.
            catch (Exception e) when (e is not FileNotFoundException)
            {
            }

            ulong? duration = tags != null && tags.Duration > TimeSpan.Zero ? (ulong)tags.Duration.Ticks : null;
            var codecs = tags?.Codecs.Where(c => c != null).ToList() ?? new();
            int videoIndex = codecs.FindIndex(c => (c.MediaTypes & TagLib.MediaTypes.Video) != 0);
            var video = videoIndex >= 0 ? codecs[videoIndex] : null;
            // Frames per 1000 seconds; TagLib reads a frame rate only from MPEG video headers.
            uint? frameRate = video is TagLib.Mpeg.VideoHeader mpeg && mpeg.VideoFrameRate > 0 ? (uint)Math.Round(mpeg.VideoFrameRate * 1000) : null;

            KindText = new ShellProperty<string?>(KindOf(path, tags?.MediaTypes ?? TagLib.MediaTypes.None));
            Media = new MediaProperties(duration,
                duration.HasValue && frameRate.HasValue ? (uint)(duration.Value / 10_000_000.0 * frameRate.Value / 1000) : null);
            Video = new VideoProperties(
                Positive(tags?.VideoWidth), Positive(tags?.VideoHeight), frameRate,
                video != null && duration.HasValue ? (uint)(new FileInfo(path).Length * 8 / (duration.Value / 10_000_000.0)) : null,
                video?.Description, videoIndex >= 0 ? (ushort)videoIndex : null);
            Image = new ImageProperties(Positive(tags?.PhotoWidth), Positive(tags?.PhotoHeight));
        }

        static uint? Positive(int? value) => value > 0 ? (uint)value.Value : null;

        // The kind comes from the streams TagLib finds, or else from the file type's perceived
        // type registered in Windows.
        static string? KindOf(string path, TagLib.MediaTypes types)
        {
            if ((types & TagLib.MediaTypes.Video) != 0) return "Video";
            if ((types & TagLib.MediaTypes.Audio) != 0) return "Music";
            if ((types & TagLib.MediaTypes.Photo) != 0) return "Picture";
            using RegistryKey? key = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(path));
            return (key?.GetValue("PerceivedType") as string)?.ToLowerInvariant() switch
            {
                "video" => "Video",
                "audio" => "Music",
                "image" => "Picture",
                "document" or "text" => "Document",
                _ => null,
            };
        }
    }

    public class MediaProperties
    {
        /// <summary>In 100 ns units.</summary>
        public ShellProperty<ulong?> Duration { get; }
        public ShellProperty<uint?> FrameCount { get; }

        internal MediaProperties(ulong? duration, uint? frameCount)
        {
            Duration = new ShellProperty<ulong?>(duration);
            FrameCount = new ShellProperty<uint?>(frameCount);
        }
    }

    public class VideoProperties
    {
        public ShellProperty<uint?> FrameWidth { get; }
        public ShellProperty<uint?> FrameHeight { get; }
        /// <summary>Frames per 1000 seconds.</summary>
        public ShellProperty<uint?> FrameRate { get; }
        /// <summary>Bits per second, for the whole file.</summary>
        public ShellProperty<uint?> TotalBitrate { get; }
        public ShellProperty<string?> StreamName { get; }
        public ShellProperty<ushort?> StreamNumber { get; }

        internal VideoProperties(uint? frameWidth, uint? frameHeight, uint? frameRate, uint? totalBitrate, string? streamName, ushort? streamNumber)
        {
            FrameWidth = new ShellProperty<uint?>(frameWidth);
            FrameHeight = new ShellProperty<uint?>(frameHeight);
            FrameRate = new ShellProperty<uint?>(frameRate);
            TotalBitrate = new ShellProperty<uint?>(totalBitrate);
            StreamName = new ShellProperty<string?>(streamName);
            StreamNumber = new ShellProperty<ushort?>(streamNumber);
        }
    }

    public class ImageProperties
    {
        public ShellProperty<uint?> HorizontalSize { get; }
        public ShellProperty<uint?> VerticalSize { get; }

        internal ImageProperties(uint? horizontalSize, uint? verticalSize)
        {
            HorizontalSize = new ShellProperty<uint?>(horizontalSize);
            VerticalSize = new ShellProperty<uint?>(verticalSize);
        }
    }
}
