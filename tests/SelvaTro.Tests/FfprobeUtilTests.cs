/*
 * Integration tests for FfprobeUtil.GetInfos: each builds a short file from ffmpeg's lavfi test
 * sources, probes it, and checks the parsed duration and stream fields, so both ffmpeg and ffprobe
 * must be on PATH.
 */
using System.Diagnostics;
using SelvaTro.FFProbe;
using Xunit;

namespace SelvaTro.Tests;

public class FfprobeUtilTests
{
    // Makes the file with the ffmpeg on PATH and probes it as the open job does.
    static MediaInfoY Probe(string name, string inputs)
    {
        var folder = Directory.CreateTempSubdirectory();
        string path = Path.Combine(folder.FullName, name);
        Process.Start("ffmpeg", $"-nostdin -v error {inputs} \"{path}\"")!.WaitForExit();
        var info = new FfprobeUtil().GetInfos(path)!;
        // The temporary folder and the clip are deleted only after GetInfos has read everything
        // the assertions need.
        folder.Delete(true);
        return info;
    }

    [Fact]
    public void GetInfos_reads_duration_streams_size_and_rate_of_a_clip()
    {
        var info = Probe("a.mp4", "-f lavfi -i testsrc=size=320x240:rate=25 -f lavfi -i sine -t 2");

        // The -t 2 option cuts the output to two seconds, which GetInfos reports as 2000, so
        // DurDouble is in milliseconds.
        Assert.Equal(2000, info.DurDouble);
        Assert.Equal(new[] { "video", "audio" }, info.Streams.Select(s => s.CodecType));
        Assert.Equal(320, info.Streams[0].Width);
        Assert.Equal(240, info.Streams[0].Height);
        Assert.Equal(25f, info.Streams[0].FrameRate);
    }

    [Fact]
    public void GetInfos_gives_an_mp3_cover_picture_no_frame_rate()
    {
        // The png frame marked attached_pic becomes a cover-art video stream after the audio, and
        // GetInfos must give it a FrameRate of 0 rather than a rate.
        var info = Probe("a.mp3", "-f lavfi -i sine=duration=1 -f lavfi -i color=size=64x64:duration=0.04 -map 0 -map 1 -c:v png -disposition:v attached_pic");

        Assert.Equal(new[] { "audio", "video" }, info.Streams.Select(s => s.CodecType));
        Assert.Equal(0f, info.Streams[1].FrameRate);
    }
}
