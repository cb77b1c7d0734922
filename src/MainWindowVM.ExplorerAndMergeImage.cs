/*
 * Gathers window-model actions for opening Explorer, copying text to the clipboard, checking for
 * updates and merging checked images into one MP4 with ffmpeg, plus static extension lists for
 * file dialogs and drag-and-drop. The update command pauses the player, fetches a version string
 * over HTTP, compares it with a built-in one and either opens a download page and closes the app
 * or offers the homepage. The merge reads FileListCheckBoxClass after VoidToMakeCheckBoxClass
 * fills it, writes an ffmpeg concat list to a temp file, runs ffmpeg and lists the result, then
 * clears the checked list and temp file on every exit.
 */
#pragma warning disable CA1416
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace SelvaTro;

internal sealed partial class MainWindowVM
{
    /// <summary>
    /// Starts Explorer with the "/select," switch so the item at ssPath is shown highlighted in its
    /// folder; the path is wrapped in double quotes so spaces survive, and nothing here checks that
    /// it exists.
    /// </summary>
    public static void openExplorerCommandFileSelect(string ssPath) => System.Diagnostics.Process.Start("explorer.exe", "/select, \"" + ssPath + "\"");
    /// <summary>
    /// The "/e," switch opens the folder itself; openExplorerVoidFolder is the variant that checks
    /// the folder exists first.
    /// </summary>
    public static void openExplorerCommandFolder(string ssPath) => System.Diagnostics.Process.Start("explorer.exe", "/e, \"" + ssPath + "\"");
    /// <summary>
    /// A missing folder is reported through MessageVoidNotExistDirectory and the method returns, so
    /// only an existing folder reaches Explorer.
    /// </summary>
    public void openExplorerVoidFolder(string ssPath)
    {
        if (!Directory.Exists(ssPath)) // 폴더가 없으면
        {
            MessageVoidNotExistDirectory(ssPath);
            return;
        }
        MainWindowVM.openExplorerCommandFolder(ssPath);
    }

    // Clipboard
    public System.Windows.IDataObject? ClipboardCopyVoidA(string ss)
    {
        // Wraps the text in a DataObject and places it with copy set to false, so the data is not
        // kept after the application exits; the object is returned on success and any exception
        // gives null instead.
        try
        {
            System.Windows.DataObject _dataObj = new(ss);
            System.Windows.Clipboard.SetDataObject(_dataObj, false);

            return _dataObj;
        }
        catch (Exception e)
        {
            string _ = e.Message;
            return null;
        }
    }

    /// <summary>
    /// Each read of this property builds a new command. Pausing and the HTTP request run first; the
    /// VLC view is hidden only after the request succeeded, and the finally below shows it again on
    /// every path of the second try, including its early returns.
    /// </summary>
    public GalaSoft.MvvmLight.Command.RelayCommand CheckForUpdate
    {
        get
        {
            return new GalaSoft.MvvmLight.Command.RelayCommand(async () =>
            {
                // Stays empty when the request throws, which the catch checks before showing the
                // offline message with the current version.
                string new_ver = "";
                // The fetched text must equal this literal character for character to count as
                // current; any difference, even trailing whitespace, takes the new-version branch.
                var versionCurrent = "v39.5   2025-10-10";
                System.Net.Http.HttpClient client = new();

                try
                {
                    // Playback is paused before the request, so it is already paused on every
                    // later path, including the offline failure.
                    if (host.mmkk.IsPlaying == true)
                    {
                        host.mmkk.SetPause(true);
                    }

                    new_ver = await client.GetStringAsync("https://updates.example/version");
                }
                catch
                {
                    if (new_ver == "")
                    {
                        MessageBoxMaOKAndClip("Unable to check for update , failed to connect to the internet .\n\nBrideRix Video Cutter   " + versionCurrent + "\n\nHomepage   :  https://homepage.example \nBack-up site :  https://backup.example ", "Catch 2, Check For Update , Get Version");
                    }

                    return;
                }

                try
                {
                    VlcVisibleNo();

                    if (versionCurrent != new_ver) // If , New version available
                    {
                        // A Negative answer returns without opening anything; the affirmative
                        // answer falls through to the download step.
                        if (await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(host, "\nNew Update Available", $"Current version  ::  {versionCurrent}\nNew version       ::  {new_ver}\n\nDo you want to download a new version ?\n\nTo write me a comment , visit \nHomepage   :  https://homepage.example \nBack-up site :  https://backup.example ", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative, dialogSettingForYesNo) == MahApps.Metro.Controls.Dialogs.MessageDialogResult.Negative)
                        {
                            return;
                        }

                        // GetDirectoryName can return null, which the ! suppresses; the folder of
                        // the assembly holding FfmpegUtil is the base for the libvlc checks.
                        string localAssemblyPath = System.IO.Path.GetDirectoryName(typeof(FfmpegUtil).Assembly.Location)!;

                        string libvlc_64 = localAssemblyPath + "\\libvlc\\win-x64";
                        string libvlc_32 = localAssemblyPath + "\\libvlc\\win-x86";

                        // The x64 libvlc folder picks the 64-bit download and the x86 folder the
                        // 32-bit one; with neither present the 64-bit download is the fallback.
                        if (Directory.Exists(libvlc_64))
                        {
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { UseShellExecute = true, FileName = "https://downloads.example/win-x64" });
                        }
                        else if (Directory.Exists(libvlc_32))
                        {
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { UseShellExecute = true, FileName = "https://downloads.example/win-x86" });
                        }
                        else
                        {
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { UseShellExecute = true, FileName = "https://downloads.example/win-x64" });
                        }

                        // The application closes right after the browser is launched.
                        host.ApplicationCloseVoid();

                        return;
                    }

                    // Reached only when the versions match; a Negative answer returns, otherwise
                    // the homepage opens in the default browser through the shell.
                    if (await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(host, "", "You are using the latest version .\n\nBrideRix Video Cutter   " + versionCurrent + " \n\nHomepage   :  https://homepage.example \nBack-up site :  https://backup.example \n\nDo you want to visit the homepage to write me a comment ? ", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative, dialogSettingForYesNo) == MahApps.Metro.Controls.Dialogs.MessageDialogResult.Negative)
                    {
                        return;
                    }

                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://homepage.example") { UseShellExecute = true });

                    return;
                }
                catch (Exception eee)
                {
                    // Failures from the dialogs or from launching the browser are reported with
                    // the current version and the full exception text.
                    host.CatchVoidEx("\n\n" + "BrideRix Video Cutter   " + versionCurrent + "\n\nHomepage   :  https://homepage.example \nBack-up site :  https://backup.example \n\n\n" + eee.ToString(), "Catch 1, Check For Update , Main");
                    return;
                }
                finally
                {
                    // Runs after every return inside the second try, so the VLC view reappears
                    // whichever dialog answer was given.
                    VlcVisibleYes();
                }
            }, false);
        }
    }

    public static double JumpButtonCustomToDouble1 = 0d;
    public static double JumpButtonCustomToDouble2 = 0d;

    private static string NamingEmptyS = "";

    public static readonly string SsFailedToProcessStatic = "Failed to process . Something is wrong .";

    /// <summary>
    /// Filters use the description|patterns form of WPF file dialogs; the array below lists the
    /// same extensions with a leading dot, the form Path.GetExtension returns.
    /// </summary>
    public static readonly string ListDefinedTextFileForDialog = "text files|*.txt;*.csv;*.srt;*.text;*.tsv";
    public static string[] ListDefinedTextFileForList { get; set; } = [".txt", ".csv", ".srt", ".text", ".tsv"];

    /// <summary>
    /// Each Dialog filter in these pairs has a Drag array with the same extensions; the arrays are
    /// settable static properties, so a replacement is seen by every instance.
    /// </summary>
    public static readonly string ListExt_Segment_Dialog = "text files|*.txt;*.ass;*.csv;*.html;*.smi;*.srt;*.ssa;*.text;*.tsv;*.vtt;*.xlsx";
    public static string[] ListExt_Segment_Drag { get; set; } = [".txt", ".ass", ".csv", ".html", ".smi", ".srt", ".ssa", ".text", ".tsv", ".vtt", ".xlsx"];

    public static readonly string ListExt_Bookmark_Dialog = "text files|*.txt;*.ass;*.csv;*.smi;*.srt;*.ssa;*.text;*.tsv;*.vtt;*.xlsx";
    public static string[] ListExt_Bookmark_Drag { get; set; } = [".txt", ".ass", ".csv", ".smi", ".srt", ".ssa", ".text", ".tsv", ".vtt", ".xlsx"];

    public static readonly string ListExt_FileList_Dialog = "_|*.csv;*.html;*.srt;*.text;*.txt;*.tsv;*.xlsx";
    public static string[] ListExt_FileList_Drag { get; set; } = [".csv", ".html", ".srt", ".text", ".txt", ".tsv", ".xlsx"];

    public static string[] ListDefinedForExtensionImageList { get; set; } = [".bmp", ".cur", ".dng", ".gif", ".jpeg", ".jpg", ".ico", ".png", ".psd", ".svg", ".tiff", ".webp"];

    public static string[] ListDefinedForExtensionAudioList { get; set; } = [".m3u", ".m4a", ".mka", ".mp3", ".ogg", ".wav", ".wma"];

    /// <summary>
    /// The video filter and the array below list the same fifteen extensions.
    /// </summary>
    public static readonly string FileDialogFilterVideo = "Video files|*.asf;*.avi;*.flv;*.m2ts;*.m4v;*.mkv;*.mov;*.mp4;*.mp4v;*.mpeg;*.mpg;*.swf;*.vob;*.webm;*.wmv";
    public static string[] ListDefinedForExtensionVideoList { get; set; } = [".asf", ".avi", ".flv", ".m2ts", ".m4v", ".mkv", ".mov", ".mp4", ".mp4v", ".mpeg", ".mpg", ".swf", ".vob", ".webm", ".wmv"];

    public static string[] ListDefinedExtensionMediaNoUsedA { get; set; } = [".7z", ".accdb", ".ahk", ".apk", ".bak", ".bat", ".class", ".cmd", ".com", ".css", ".csv", ".dll", ".doc", ".docx ", ".epub", ".exe", ".html", ".ini", ".jar", ".json", ".lnk", ".log", ".mhtml", ".msi", ".part", ".pdf", ".pps ", ".ppt", ".pptx", ".rar", ".reg", ".rtf", ".scr", ".smi", ".sqlite", ".srt", ".tar", ".temp", ".text", ".tmp", ".tsv", ".txt", ".url", ".xls", ".xlsm", ".xlsx", ".xml", ".xhtml", ".zip"];

    public static string[] ListDefinedExtensionMediaYesUsedA { get; set; } = [".mp4", ".m4v", ".mkv", ".mov", ".avi", ".webm", ".wmv", ".mp3", ".ogg", ".wav", ".bmp", ".gif", ".jpeg", ".jpg", ".png", ".3gp", ".asf", ".avchd", ".flv", ".hevc", ".m2t", ".m2ts", ".mp4v", ".mpeg", ".mpg", ".mpv", ".mts", ".ogv", ".rmvb", ".swf", ".vob", ".wtv", ".xesc", ".xvid", ".aac", ".m3u", ".m4a", ".midi", ".mka", ".mpa", ".oga", ".ra", ".ram", ".rm", ".wma", ".dng", ".psd", ".svg", ".tiff", ".webp"];

    /// <summary>
    /// Every entry of ListDefinedExtensionMediaYesUsedA also appears in this list.
    /// </summary>
    public static string[] ListDefinedExtensionMediaYesAll { get; set; } = [".mp4", ".m4v", ".mkv", ".mov", ".avi", ".webm", ".wmv", ".mp3", ".ogg", ".wav", ".bmp", ".gif", ".jpeg", ".jpg", ".png", ".3g2", ".3gp", ".3gp2", ".3gpp", ".amv", ".asf", ".asx", ".avchd", ".bik", ".bin", ".cue", ".dat", ".div", ".divx", ".drc", ".dv", ".f4v", ".flv", ".gifv", ".gvi", ".gxf", ".hevc", ".iso", ".m1v", ".m2t", ".m2ts", ".m2v", ".m4p", ".mgp", ".mj2", ".mjpeg", ".mjpg", ".mod", ".mp1", ".mp2", ".mp2v", ".mp4v", ".mpe", ".mpeg", ".mpeg1", ".mpeg2", ".mpeg4", ".mpg", ".mpg4", ".mpv", ".mpv2", ".mpv4", ".mts", ".mxf", ".mxg", ".nsv", ".nuv", ".ogm", ".ogv", ".ogx", ".ps", ".qt", ".rec", ".rm", ".rmi", ".rmvb", ".roq", ".rpl", ".svi", ".swf", ".thp", ".tod", ".tp", ".ts", ".tts", ".txd", ".viv", ".vob", ".vro", ".wm", ".wmd", ".wpl", ".wtv", ".wvx", ".xesc", ".xvid", ".yuv", ".8svx", ".aa", ".aac", ".aax", ".ac3", ".act", ".adt", ".adts", ".aif", ".aifc", ".aiff", ".alac", ".amr", ".ape", ".au", ".awb", ".cda", ".dss", ".dvf", ".flac", ".gsm", ".iklax", ".it", ".ivs", ".m3u", ".m4a", ".m4b", ".mid", ".midi", ".mka", ".mks", ".mmf", ".mogg", ".mpa", ".mpc", ".msv", ".nmf", ".oga", ".opus", ".pls", ".ra", ".ram", ".raw", ".rf64", ".rma", ".s3m", ".sln", ".spx", ".tta", ".voc", ".vox", ".wma", ".wv", ".xm", ".cur", ".dng", ".ico", ".psd", ".svg", ".tiff", ".webp"];

    /// <summary>
    /// Being async void, it cannot be awaited and its exceptions would not reach a caller, so the
    /// whole body sits in try/catch; the finally clears FileListCheckBoxClass and removes the temp
    /// list on every exit, including the early returns.
    /// </summary>
    public async void MergeImageVoid()
    {
        string tempFilePath = "";

        try
        {
            if (host.listViewFile.Items.Count == 0)
            {
                MessageBoxMaOKOnly("Unable to process because there is no file in the file list . \nDrag all files or folders you want onto the 'Cut' button , and try again .", "");
                return;
            }

            // Fills FileListCheckBoxClass and CheckBoxClassFileInvalid for the image-merge case;
            // the checks below read both after the short delay.
            await VoidToMakeCheckBoxClass("ImageMerge");

            await Task.Delay(100);

            // A "Cancel" status ends quietly with no message.
            if (CheckBoxClassFileInvalid == "Cancel")
            {
                return;
            }

            // At least two checked files are needed; the message appears only when the status
            // string is empty, so any other status suppresses it.
            if (FileListCheckBoxClass.Count <= 1)
            {
                if (CheckBoxClassFileInvalid == "")
                {
                    MessageBoxMaOKOnly("All files are out of condition for proceeding .", "");
                }

                return;
            }

            // Extensions are compared as exact strings, so a.jpg and b.png give 2 distinct values
            // and stop here, and so do .JPG and .jpg.
            if (FileListCheckBoxClass.Select(i => i.ListViewClassFileExt).Distinct().Count() >= 2) // len() >= 2)
            {
                MessageBoxMaOKOnly("All images should be in the same format (e.g., .jpg, .png) .", "");
                return;
            }

            // Value is nullable; a null passes because a lifted comparison with null is false, and
            // the duration line below then uses 1.
            if (host.MergeImageWinInputBox.Value <= 0)
            {
                MessageBoxMaOKOnly("The value in the input box is not valid .", "");
                return;
            }

            string Merge_Image_Audio = "";

            // An audio item in the first row of the whole file list, not only of the checked
            // files, becomes the soundtrack.
            if ((host.listViewFile.Items[0] as ListViewClass)!.ListViewClassKindString == "Audio")
            {
                Merge_Image_Audio = (host.listViewFile.Items[0] as ListViewClass)!.ListViewClassFilePath;
            }

            string GG = MainWindowVM.NamingEmptyS; // Count of main video files 

            int file_num = FileListCheckBoxClass.Count;

            string CF, CT, CN; // Count of file , Count time

            CF = CT = CN = NamingEmptyS;
            // The reference item is the second row when the first row is audio, otherwise the
            // first row; its width and height fill FW and FH, and its path fixes the output folder
            // and base name.
            var _Ch = host.listViewFile.Items[1] as ListViewClass; // Video Audio

            if (Merge_Image_Audio == "")
            {
                _Ch = host.listViewFile.Items[0] as ListViewClass; // Video
            }

            // These naming tokens are class members rather than locals, so each is set here before
            // the template below reads it.
            DU = SC = NamingEmptyS; // Duration, Size to cut
            FW = _Ch!.ListViewClassVideoWidthInt;
            FH = _Ch.ListViewClassVideoHeightInt;
            FR = MainWindowVM.NamingEmptyS; // Frame rate
            TB = 0; // Total bitrate
            FS = MainWindowVM.NamingEmptyS; // Total size
            CDT = CD = MD = MDT = MainWindowVM.NamingEmptyS; // Created date time, create date, modified dates, modified date time
            TD = $"{DateTime.Now:yyyy-MM-dd}"; // Today date yyyy-MM-dd
            // tt gives the culture's AM/PM designator and hh the 12-hour hour, so in an English
            // culture 14:05:09 ends in __PM-02-05-09.
            TDT = $"{DateTime.Now:yyyy-MM-dd__tt-hh-mm-ss}"; // Today date time yyyy-MM-dd__tt-hh-mm-ss

            // Five checked images give __Concat_5_images_.mp4.
            string Out1 = $"__Concat_{file_num}_images" + "_.mp4";

            // Replacement runs in sequence over the whole string, so CDT, MDT and TDT are replaced
            // before CD, MD and TD; in the other order TDT would become today's date followed by a
            // stray T.
            if (!string.IsNullOrWhiteSpace(FileNameForCut00S) && host.ToggleFileNaming.IsOn)
            {
                Out1 = FileNameForCut00S.Replace("NN", $"{GG}").Replace("TN", $"{file_num}").Replace("CF", $"{CF}").Replace("CT", $"{CT}").Replace("DU", $"{DU}").Replace("SC", $"{SC}").Replace("CN", $"{CN}").Replace("FW", $"{FW}").Replace("FH", $"{FH}").Replace("FR", $"{FR}").Replace("TB", $"{TB}").Replace("FS", $"{FS}").Replace("CDT", $"{CDT}").Replace("CD", $"{CD}").Replace("MDT", $"{MDT}").Replace("MD", $"{MD}").Replace("TDT", $"{TDT}").Replace("TD", $"{TD}") + "_.mp4";
            }

            // ChangeExtension adds a dot before a suffix that lacks one, so dir\a.jpg becomes
            // dir\a.__Concat_5_images_.mp4.
            string saveFilePath = Path.ChangeExtension(_Ch.ListViewClassFilePath, Out1);

            saveFilePath = RenameForSaveFolder(saveFilePath);
            saveFilePath = IfFileExistAutoRename(saveFilePath, 1);

            // sbaa is a class member, cleared so text from an earlier use does not enter the list.
            sbaa.Clear();
            List<string> SbaaList = FileListCheckBoxClass.Select(i => i.ListViewClassFilePath).ToList();

            for (int i = 0; i < SbaaList.Count; i++)
            {
                // Each image gets a file line and a duration line in concat-demuxer syntax; a
                // single quote in a path is closed, escaped and reopened, so it's becomes
                // 'it'\''s'.
                sbaa.AppendLine($"file '{SbaaList[i].Replace("'", "'\\''")}'");
                // A null input box value falls back to one second per image.
                sbaa.AppendLine($"duration {host.MergeImageWinInputBox.Value ?? 1m}");
            }

            // 경로는 절대 경로를 사용하는 것이 좋습니다 . 
            // https://ffmpeg.org/ffmpeg-formats.html

            // 원본 파일을 건드리지 않으면서 임시 파일 생성 .

            tempFilePath = Path.GetTempFileName();

            // GetTempFileName already created the empty file and its path is stored before
            // writing, so the finally can remove it even when writing fails; WriteAllText writes
            // UTF-8 without a byte order mark.
            File.WriteAllText(tempFilePath, sbaa.ToString());

            using (var process = new System.Diagnostics.Process())
            {
                process.StartInfo.FileName = FfmpegStatics.FfmpegPath;

                if (Merge_Image_Audio == "")
                {
                    // -safe 0 lets the concat demuxer accept the absolute paths written above; the
                    // images are encoded with libx264 at 30 frames per second.
                    process.StartInfo.Arguments = $" -f concat -safe 0 -i \"{tempFilePath}\" -c:v libx264 -r 30 \"{saveFilePath}\"";
                }
                else
                {
                    // -stream_loop -1 repeats the audio input without end and -shortest stops at
                    // the end of the image track, so four images of 2 s with a 3 s clip give an 8
                    // s video with the clip looped.
                    process.StartInfo.Arguments = $" -f concat -safe 0 -i \"{tempFilePath}\" -stream_loop -1 -i \"{Merge_Image_Audio}\" -shortest -c:v libx264 -r 30 \"{saveFilePath}\"";
                }

                process.Start();
                // The UI thread stays free while ffmpeg runs, and a non-zero exit code stops the
                // result from being listed.
                await process.WaitForExitAsync();

                // A non-zero exit shows only the generic failure text and leaves the result lists
                // as they were.
                if (process.ExitCode != 0)
                {
                    MessageBoxMaOKOnly(SsFailedToProcessStatic, "");
                    return;
                }

                // Reset All
                CutResultListForPlayOO.Clear();
                // Both result lists are emptied so the result list starts over with the merged
                // file.
                CutResultFileListOO.Clear();

                await host.CutResultFileListAddVoid(saveFilePath, "", "yy");
                host.CutResultColumnIndexHeaderVoid();

                // The system Hand sound signals completion.
                System.Media.SystemSounds.Hand.Play();
            }
        }
        catch (Exception eee)
        {
            // Any failure in validation, file writing or the ffmpeg launch is reported here rather
            // than escaping the async void method.
            host.CatchVoidEx("\n\n" + eee.ToString(), "Catch, Merge Image Void");
        }
        finally
        {
            // Clearing here keeps the checked files of one run out of the next, whether the run
            // succeeded, failed or returned early.
            FileListCheckBoxClass.Clear();

            // 임시 파일 삭제
            if (File.Exists(tempFilePath))
            {
                // A failed delete is ignored so cleanup does not replace the outcome already
                // reported; the Exists guard skips the case where no temp file was made.
                try { File.Delete(tempFilePath); }
                catch { }
            }
        }
    }

}
#pragma warning restore CA1416
