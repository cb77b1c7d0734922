/*
 * Probes media files for duration, frame size and frame rate, builds and renumbers the project's
 * segment list, and writes segment and bookmark lists to .srt text files. New segments take their
 * properties from the current source fields (SourceFile, SourceDuration, SourceVideoWidth and the
 * rest) and join ProjectSegmentList with 1-based left and right indices, which the numbering
 * methods later rewrite. CutInfoSaveVoid_DurationList fills MergeSegListDur with a separator
 * duration at index 0 and one duration per file after it. Both save methods walk that list
 * alongside MergeSegListComm, whose index 0 matches the separator slot, to place subtitle entries
 * and bookmarks at running offsets. The duration list must therefore be filled before either save
 * runs. Several flags are strings, and "yy" switches a behaviour on.
 */
using BespokeFusion;
using GalaSoft.MvvmLight;
using SelvaTro.FFProbe;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Timer = System.Timers.Timer;


namespace SelvaTro
{
    internal sealed partial class MainWindowVM : ViewModelBase
    {
		/// <summary>
		/// Fills ffprobeDurationDouble and the width, height and frame rate fields for one path. It
		/// tries Windows shell properties first and runs ffprobe only when they don't give enough.
		/// A repeat call with the previous call's path returns at once and leaves the fields
		/// untouched, unless IfFromForLoop is "yy". Any exception is swallowed.
		/// </summary>
		public void FFprobeGetInfoTemporarily(string ssPath, string IfFromForLoop)
		{
			if (ProbeTemporarilySsPathPrevious == ssPath
				&& IfFromForLoop != "yy")
				return;

			// The path is stored before the existence check, so a second call with the same
			// missing path also returns early.
			ProbeTemporarilySsPathPrevious = ssPath;

			// All four results are zeroed before any probing, so an early return or a swallowed
			// exception leaves zeros rather than the previous file's values.
			ffprobeDurationDouble = 0;
			ffprobeVideoWidthInt = 0;
			ffprobeVideoHeightInt = 0;
			ffprobeFrameRateInt = 0;
			try
			{
				if (string.IsNullOrWhiteSpace(ssPath)
					|| !File.Exists(ssPath))
					return;

				double ffprobeDur = 0;

				// Video branch: this needs a shell duration above 10000 and a non-zero frame
				// width. The shell duration is in 100-nanosecond units.
				if (ShellFile.FromFilePath(ssPath).Properties.System.Media.Duration.Value is ulong uu
					&& uu > 10000
					&& ShellFile.FromFilePath(ssPath).Properties.System.Video.FrameWidth.Value is uint uu2
					&& uu2 > 0)
				{
					// Integer division by 10000 turns 100-ns units into whole milliseconds and
					// truncates: 1,234,567,890 and 1,234,567,899 both give 123456.
					ffprobeDur = (long)(uu / 10000);
					ffprobeVideoWidthInt = (int)uu2;
					ffprobeVideoHeightInt = (int)ShellFile.FromFilePath(ssPath).Properties.System.Video.FrameHeight.Value;
					// Frame rate is not read from shell properties; GetFrameRateOnly supplies it
					// for the path.
					ffprobeFrameRateInt = GetFrameRateOnly(ssPath);
				}
				else if (ShellFile.FromFilePath(ssPath).Properties.System.Media.Duration.Value is ulong uuu
					&& uuu > 10000
					&& (ssPath.Contains("_Audio_only") || ListDefinedForExtensionAudioList.Any(c => ssPath.EndsWith(c, StringComparison.OrdinalIgnoreCase))))
				{
					// Audio branch: reached when there is no frame width but the path contains
					// "_Audio_only" or ends with an extension in ListDefinedForExtensionAudioList
					// (case-insensitive). Only the duration is set, and width, height and frame
					// rate stay 0.
					ffprobeDur = (long)(uuu / 10000);
				}
				else
				{
					// Fallback: ffprobe's parsed result is kept in SourceInfo. A file with no
					// streams returns with every field still 0.
					SourceInfo = ffprobe.GetInfos(ssPath);
					if (SourceInfo.Streams.Length == 0) return;

					ffprobeDur = SourceInfo.DurDouble;

					// The video stream may be first or second. Stream 0 is used when it has a
					// width; otherwise stream 1 is used if it exists and has one. With neither,
					// the size stays 0 and the frame rate rounds from 0.
					int ffprobeWidth = SourceInfo.Streams[0].Width;
					float ffprobeFrameRate = 0;
					if (ffprobeWidth > 0)
					{
						ffprobeVideoWidthInt = ffprobeWidth;
						ffprobeVideoHeightInt = SourceInfo.Streams[0].Height;
						ffprobeFrameRate = SourceInfo.Streams[0].FrameRate;
					}
					else if (ffprobeWidth <= 0
						&& SourceInfo.Streams.Length >= 2
						&& SourceInfo.Streams[1].Width > 0)
					{
						ffprobeVideoWidthInt = SourceInfo.Streams[1].Width;
						ffprobeVideoHeightInt = SourceInfo.Streams[1].Height;
						ffprobeFrameRate = SourceInfo.Streams[1].FrameRate;
					}
					// Rounding is away from zero, so 29.97 gives 30 and 24.5 gives 25 where
					// default rounding would give 24.
					ffprobeFrameRateInt = (int)Math.Round(ffprobeFrameRate, MidpointRounding.AwayFromZero);
				}
				// The duration is published only here, after a branch succeeds; any earlier exit
				// leaves the 0 set above.
				ffprobeDurationDouble = ffprobeDur;
			}
			catch { }
		}
		/// <summary>
		/// Clears the current source's width, height and frame rate together. It runs when there is
		/// no opened file or when the reported width is zero.
		/// </summary>
		private void SourceWidthAreZeroVoid()
		{
			SourceVideoWidth = 0;
			SourceVideoHeight = 0;
			SourceFrameRate = 0;
		}
		public void GetFrameWidthAndRateOfCurrentVideoVoid()
		{
			// With no opened file there is nothing to measure, so all three values are cleared.
			if (string.IsNullOrWhiteSpace(host.pathOfOpenedFile))
			{
				SourceWidthAreZeroVoid();
				return;
			}
			
			uint ssTempWidth = 0, ssTempHeight = 0;
			// The call fills the two refs. Only width and height come from it; SourceFrameRate is
			// left unchanged unless the width turns out to be zero.
			host.mmkk.Size(0, ref ssTempWidth, ref ssTempHeight);
			SourceVideoWidth = (int)ssTempWidth;
			SourceVideoHeight = (int)ssTempHeight;
			
			// A width of 0 also zeroes height and frame rate, so the three values stay consistent.
			if (SourceVideoWidth <= 0)
				SourceWidthAreZeroVoid();
		}
		/// <summary>
		/// Makes sure a segment is selected for the opened file. If none is selected, it reselects
		/// the last segment when that segment belongs to the opened file, or adds a new one
		/// otherwise. IfToCheck is passed on unchanged to AddNewSegAfterOpeningFile.
		/// </summary>
		public void SelectedSegmentIfNullMakeNewSeg(string IfToCheck)
		{
            try
            {
                // Sources of 100 ms or less, and images, get no automatic segment.
                if (SourceDuration <= TimeSpan.FromMilliseconds(100))
					return;
				if (KindCurrentVideo == "Image")
					return;
				
				if (SelectedSegment == null)
				{
					int count = ProjectSegmentList.Count;
                    // The || short-circuits, so with an empty list ProjectSegmentList[-1] is never
                    // evaluated.
                    if (count <= 0 || (count > 0
                        && host.pathOfOpenedFile != ProjectSegmentList[count - 1].SourceFile))
                    {
                        // Both cut points are passed as -11 s, the same value SetCutFromCutToVoid
                        // passes for an end it is not setting.
                        AddNewSegAfterOpeningFile(host.pathOfOpenedFile,
                            TimeSpan.FromSeconds(-11), TimeSpan.FromSeconds(-11), "", IfToCheck);
                    }
                    else
                    {
                        // The flag is set before the assignment, so it is already "yy" when
                        // SelectedSegment changes to the existing last segment.
                        SelectedSegReturnImmediately = "yy";
                        SelectedSegment = ProjectSegmentList[count - 1];
                    }
					// Runs whenever nothing was selected, whether a segment was added or
					// reselected.
					host.TotalTimeTextVoid(SourceDuration);
				}
            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Selected Segment If NullMake New Seg");
            }
		}
		/// <summary>
		/// Writes the player's current time into the cut-from or cut-to point, chosen by
		/// CutFromOrCutTo being "CutFrom" or "CutTo". With no selection it follows the same
		/// add-or-reselect rule as SelectedSegmentIfNullMakeNewSeg; with a selection it edits that
		/// segment directly. Any other string changes no time but can still add or reselect a
		/// segment.
		/// </summary>
		public void SetCutFromCutToVoid(string CutFromOrCutTo)
		{
			host.MmkkTimeMaxVoid();
			// host.mmkk.Time is read after MmkkTimeMaxVoid runs and is treated as milliseconds, so
			// 83500 becomes 1 min 23.5 s.
			TimeSpan tsMmkkTime = TimeSpan.FromMilliseconds(host.mmkk.Time);
			
			if (SelectedSegment == null)
			{
				// New segment: only the named end gets the current time, and the other end gets
				// -11 s.
				if (ProjectSegmentList.Count <= 0 || (ProjectSegmentList.Count > 0
					&& host.pathOfOpenedFile != ProjectSegmentList[ProjectSegmentList.Count - 1].SourceFile))
				{
					if (CutFromOrCutTo == "CutFrom")
						AddNewSegAfterOpeningFile(host.pathOfOpenedFile, tsMmkkTime, TimeSpan.FromSeconds(-11), "", "");
					else if (CutFromOrCutTo == "CutTo")
						AddNewSegAfterOpeningFile(host.pathOfOpenedFile, TimeSpan.FromSeconds(-11), tsMmkkTime, "", "");
					else
						AddNewSegAfterOpeningFile(host.pathOfOpenedFile, TimeSpan.FromSeconds(-11), TimeSpan.FromSeconds(-11), "", "");
				}
				else
				{
					// The last segment belongs to the opened file, so it is edited and then
					// reselected, with the flag set first as in SelectedSegmentIfNullMakeNewSeg.
					if (CutFromOrCutTo == "CutFrom")
						ProjectSegmentList[ProjectSegmentList.Count - 1].CutFrom = tsMmkkTime;
					else if (CutFromOrCutTo == "CutTo")
						ProjectSegmentList[ProjectSegmentList.Count - 1].CutTo = tsMmkkTime;
					
					SelectedSegReturnImmediately = "yy";
					SelectedSegment = ProjectSegmentList[ProjectSegmentList.Count - 1];
				}
			}
			else
			{
				if (CutFromOrCutTo == "CutFrom")
					SelectedSegment.CutFrom = tsMmkkTime;
				else if (CutFromOrCutTo == "CutTo")
					SelectedSegment.CutTo = tsMmkkTime;
			}
			// Runs on every path, after the cut points have changed.
			host.SegmentPlayLoopResetVoid();
		}
        /// <summary>
        /// Returns true only if some segment's SourceFile differs from the first segment's. An
        /// empty or single-segment list gives false, and the loop stops at the first difference.
        /// </summary>
        public bool IfSegmentSourceDiverse()
        {
            bool ssIfSegmentSourceDiverse = false;
            if (ProjectSegmentList.Count <= 0)
                return ssIfSegmentSourceDiverse;

            string ssSourceFileFirst = ProjectSegmentList[0].SourceFile;
            for (int i = 1; i < ProjectSegmentList.Count; i++)
            {
                if (ssSourceFileFirst != ProjectSegmentList[i].SourceFile)
                {
                    ssIfSegmentSourceDiverse = true;
                    break;
                }
            }
            return ssIfSegmentSourceDiverse;
        }
		/// <summary>
		/// When segments come from more than one file, or the opened file differs from the first
		/// segment's file, it shows the source-file column and the sort-by-source control and sets
		/// CheckIfSegmentFilesDiverse to "yy". Otherwise it hides both and clears the flag. An
		/// empty list changes nothing.
		/// </summary>
		public void voidSetIfSegmentDiverse()
		{
			if (ProjectSegmentList.Count <= 0)
				return;

            if (IfSegmentSourceDiverse() == true
                || host.pathOfOpenedFile != ProjectSegmentList[0].SourceFile)
            {
                CheckIfSegmentFilesDiverse = "yy";

                host.SegmentListSortBySource.Visibility = Visibility.Visible;
                // Every segment gets the same visibility, so the column is either all shown or all
                // hidden.
                for (int i = 0; i < ProjectSegmentList.Count; i++)
                {
					ProjectSegmentList[i].VisibilityTextBlockSegmentSource = Visibility.Visible;
				}
            }
			else if (host.pathOfOpenedFile == ProjectSegmentList[0].SourceFile)
			{
				CheckIfSegmentFilesDiverse = "";

				host.SegmentListSortBySource.Visibility = Visibility.Collapsed;
				for (int i = 0; i < ProjectSegmentList.Count; i++)
				{
					ProjectSegmentList[i].VisibilityTextBlockSegmentSource = Visibility.Collapsed;
				}
			}
		}
		/// <summary>
		/// Rewrites ListViewClassIndex as 1-based positions, so three files get 1, 2 and 3 in list
		/// order.
		/// </summary>
		public void FileListNumberingVoid()
		{
			if (FileListOfClass.Count <= 0)
				return;

            for (int i = 0; i < FileListOfClass.Count; i++)
            {
				FileListOfClass[i].ListViewClassIndex = i + 1;
            }
        }
		/// <summary>
		/// Rewrites SegmentIndexLeft as each segment's 1-based position in ProjectSegmentList, then
		/// calls SegmentPrevNextButtonTextReset once the renumbering is done.
		/// </summary>
		public void SegmentNumberingLeftVoid()
		{
			if (ProjectSegmentList.Count <= 0)
				return;

			for (int i = 0; i < ProjectSegmentList.Count; i++)
			{
				ProjectSegmentList[i].SegmentIndexLeft = i + 1;
			}
			host.SegmentPrevNextButtonTextReset();
		}
		/// <summary>
		/// Closes the gap in SegmentIndexRight after a removal. Every right index above the removed
		/// number drops by one and lower ones stay, so 1, 2, 4, 5 after removing 3 becomes 1, 2, 3,
		/// 4. Unlike SegmentNumberingLeftVoid, this keeps the existing order of right numbers
		/// instead of renumbering by position.
		/// </summary>
		public void SegmentNumberingAfterOneSegRemovedVoid(int NumberingOfRemovedSeg)
		{
            if (ProjectSegmentList.Count <= 0)
                return;

            int iiTempNumbering;
			for (int iCount = 0; iCount < ProjectSegmentList.Count; iCount++)
			{
				iiTempNumbering = ProjectSegmentList[iCount].SegmentIndexRight;
				if (iiTempNumbering > NumberingOfRemovedSeg)
				{
					ProjectSegmentList[iCount].SegmentIndexRight = iiTempNumbering - 1;
				}
			}
		}
		/// <summary>
		/// Appends a segment for the current source, using its stored path, duration, kind, codec,
		/// start time, frame size and rate together with the given cut points, check state and
		/// comment. On an exception it reports through host.CatchVoidEx and adds no segment.
		/// </summary>
		public void SegmentAddVoid(TimeSpan aa, TimeSpan bb, string ssComment, bool bbSegCheck)
		{
			try
			{
                Visibility ssVisibilityPath = Visibility.Collapsed;
				// The source column is shown for the new segment when the flag marks files as
				// mixed and at least two segments already exist, or when the current source
				// differs from the first segment's. With an empty list it stays collapsed.
				if (ProjectSegmentList.Count > 0)
				{
					if ((CheckIfSegmentFilesDiverse == "yy"
                        && ProjectSegmentList.Count >= 2)
						|| SourceFile != ProjectSegmentList[0].SourceFile)
						ssVisibilityPath = Visibility.Visible;
                }

				// Comment button colour: one ARGB value when a comment is given, another when it
				// is empty.
				string MyColor = "#FF00A2E8";
                if (string.IsNullOrEmpty(ssComment))
                    MyColor = "#FF4DBC1A";

                // SegIndexIncV++ gives this segment the current counter value and then advances
                // it, so each added segment gets a distinct value. Left and right indices are both
                // Count + 1, the position the segment takes once appended (4 when three segments
                // exist). The timestamp joins the short date and the time of day with a double
                // underscore.
                ProjectSettings TempClassSegment = new ProjectSettings(host)
                {
                    SegTimeCreated = $"{System.DateTime.Now.ToShortDateString()}__{System.DateTime.Now.TimeOfDay}",
                    SegIndexIncP = SegIndexIncV++,
                    SourceFile = SourceFile,
                    MaxDuration = SourceDuration,
                    SourceFileKind = KindCurrentVideo,
                    SegmentCodecSh = SourceCodecShort,
                    SourceStartTimeP = SourceStartTimeV,

                    SegmentFrameWidth = SourceVideoWidth,
                    SegmentFrameHeight = SourceVideoHeight,
                    SegmentFrameRate = SourceFrameRate,
                    CutFrom = aa,
                    CutTo = bb,
                    SegmentCheckBoxBool = bbSegCheck,
                    SegmentCommentString = ssComment,
                    SegmentCommentButtonBackgroundBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(MyColor),
                    SegmentIndexLeft = ProjectSegmentList.Count + 1,
                    SegmentIndexRight = ProjectSegmentList.Count + 1,
                    VisibilityTextBlockSegmentSource = ssVisibilityPath,
                };
                ProjectSegmentList.Add(TempClassSegment);
            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Segment Add Void");
            }
        }
        /// <summary>
        /// Adds a segment from saved values. With an empty stringsource it uses the current
        /// source's properties, as SegmentAddVoid does; otherwise it uses the path, duration, kind,
        /// codec, start time and frame values passed in. Either way, the cut points are clamped to
        /// the chosen duration before the segment is added.
        /// </summary>
        public void SegmentAddVoidVar3(TimeSpan aa, TimeSpan bb, bool BoolSegmentCheckBox, string ssComment,
			string timeCreated,
			TimeSpan ttTempDur, string ssKind, string ssCodec, TimeSpan ttStartTimeV,
			int iiTempWidth, int iiTempHeight, int iiTempFrameRate, string stringsource)
		{
			try
			{
				Visibility ssVisibilityPath = Visibility.Collapsed;
				// Unlike SegmentAddVoid, only the diverse flag and the count decide the source
				// column here; the new path is not compared with the first segment's.
				if (CheckIfSegmentFilesDiverse == "yy" && ProjectSegmentList.Count >= 2)
					ssVisibilityPath = Visibility.Visible;

				string MyColor = "#FF00A2E8";
				// An empty comment is stored as the "   Comment   " placeholder. The save methods
				// turn that placeholder back into an empty or numbered comment.
				if (string.IsNullOrEmpty(ssComment))
				{
					ssComment = "   Comment   ";
					MyColor = "#FF4DBC1A";
				}
				// Check box background: one ARGB value when unchecked, another when checked.
				string GreenColor = "#FFFFFFFF";
				if (BoolSegmentCheckBox)
					GreenColor = "#FFFFDE58";

				if (string.IsNullOrWhiteSpace(stringsource))
				{
					// A cut-from at or past the end moves to one second before it, and a cut-to
					// past the end moves to the end. With a 60 s source, 75 s and 80 s become 59 s
					// and 60 s; a cut-to exactly at the end stays as it is.
					if (aa >= SourceDuration)
						aa = SourceDuration - TimeSpan.FromSeconds(1);
					if (bb > SourceDuration)
						bb = SourceDuration;

					ProjectSettings TempClassSegment = new ProjectSettings(host)
					{
						SegTimeCreated = timeCreated,
						SegIndexIncP = SegIndexIncV++,
						SourceFile = SourceFile,
						MaxDuration = SourceDuration,
						SourceFileKind = KindCurrentVideo,
						SegmentCodecSh = SourceCodecShort,
						SourceStartTimeP = SourceStartTimeV,

						SegmentFrameWidth = SourceVideoWidth,
						SegmentFrameHeight = SourceVideoHeight,
						SegmentFrameRate = SourceFrameRate,
						CutFrom = aa,
						CutTo = bb,
						SegmentCheckBoxBool = BoolSegmentCheckBox,
						SegmentCheckBoxBackgroundBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(GreenColor),
						SegmentCommentString = ssComment,
						SegmentCommentButtonBackgroundBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(MyColor),
						VisibilityTextBlockSegmentSource = ssVisibilityPath,

						SegmentIndexLeft = ProjectSegmentList.Count + 1,
						SegmentIndexRight = ProjectSegmentList.Count + 1
					};
					ProjectSegmentList.Add(TempClassSegment);
				}
				else
				{
					// The same clamping, here against the passed-in duration ttTempDur instead of
					// SourceDuration.
					if (aa >= ttTempDur)
						aa = ttTempDur - TimeSpan.FromSeconds(1);
					if (bb > ttTempDur)
						bb = ttTempDur;
					ProjectSettings TempClassSegment = new ProjectSettings(host)
					{
						SegTimeCreated = timeCreated,
						SegIndexIncP = SegIndexIncV++,
						SourceFile = stringsource,
						MaxDuration = ttTempDur,
						SourceFileKind = ssKind,
						SegmentCodecSh = ssCodec,
						SourceStartTimeP = ttStartTimeV,

						SegmentFrameWidth = iiTempWidth,
						SegmentFrameHeight = iiTempHeight,
						SegmentFrameRate = iiTempFrameRate,
						CutFrom = aa,
						CutTo = bb,
						SegmentCheckBoxBool = BoolSegmentCheckBox,
						SegmentCheckBoxBackgroundBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(GreenColor),
						SegmentCommentString = ssComment,
						SegmentCommentButtonBackgroundBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(MyColor),
						VisibilityTextBlockSegmentSource = ssVisibilityPath,

						SegmentIndexLeft = ProjectSegmentList.Count + 1,
						SegmentIndexRight = ProjectSegmentList.Count + 1
					};
					ProjectSegmentList.Add(TempClassSegment);
				}
			}
			catch (Exception ex)
			{
				host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Segment Add Void 3");
			}
		}
        /// <summary>
        /// Fills MergeSegListDur for the save methods. Index 0 holds the separator's duration (or
        /// zero), and each following entry holds one file's duration. All work runs synchronously,
        /// and a completed task is returned.
        /// </summary>
        private Task CutInfoSaveVoid_DurationList(List<string> fileList, string ssIfSeparator, TimeSpan IfRepeatOneFile)
        {
            MergeSegListDur.Clear();
            // The separator is measured only when the flag is "yy" and its first file exists.
            // Otherwise slot 0 holds zero, so file durations still start at index 1.
            if (ssIfSeparator == "yy"
                && SeparatorSegmentListZ.Count >= 1 && File.Exists(SeparatorSegmentListZ[0]))
            {
                // ffprobe prints the container duration in seconds as a bare number. It is parsed
                // with the invariant culture so a "." decimal point works under any locale;
                // "12.480000" becomes 12.48 s.
                using (Process proc = NewProcess(ffprobePathClass.ffprobePath,
                    "-v error -select_streams v:0 -show_entries format=duration " +
                    "-of default=noprint_wrappers=1:nokey=1 \"" + SeparatorSegmentListZ[0] + "\""))
                {
                    proc.Start();
					try
					{
                        // Standard output is read to the end before WaitForExit, so the child
                        // cannot block on a full output pipe while this code waits on it.
                        // Unparsable output, such as empty or error text, records zero instead of
                        // throwing.
                        MergeSegListDur.Add(TimeSpan.FromSeconds(System.Convert.ToDouble(proc.StandardOutput.ReadToEnd(), System.Globalization.CultureInfo.InvariantCulture)));
                    }
					catch { MergeSegListDur.Add(TimeSpan.Zero); }
                    proc.WaitForExit();
                }
            }
            else MergeSegListDur.Add(TimeSpan.Zero);//List Item-0

            // A zero IfRepeatOneFile means each file is measured. Any other value is used as every
            // entry's duration, and ffprobe does not run.
            if (IfRepeatOneFile == TimeSpan.Zero)
            {
                for (int i = 0; i < fileList.Count; i++)
                {
                    // Files equal to the separator's path are skipped, so the separator appears
                    // only in slot 0.
                    if (SeparatorSegmentListZ.Count < 1 || fileList[i] != SeparatorSegmentListZ[0])
                    {
                        using (Process proc = NewProcess(ffprobePathClass.ffprobePath,
                            "-v error -select_streams v:0 -show_entries format=duration " +
                            "-of default=noprint_wrappers=1:nokey=1 \"" + fileList[i] + "\""))
                        {
                            proc.Start();
                            try
                            {
                                MergeSegListDur.Add(TimeSpan.FromSeconds(System.Convert.ToDouble(proc.StandardOutput.ReadToEnd(), System.Globalization.CultureInfo.InvariantCulture)));
                            }
                            catch { MergeSegListDur.Add(TimeSpan.Zero); }
                            proc.WaitForExit();
                        }
                    }
                }
            }
            else
            {
                int count = fileList.Count;
                if (IfCutIsSeparatorSegment == "yy"
                    && SeparatorSegmentListZ.Count >= 1)
                {
                    // With the cut-is-separator flag on, only (n + 1) / 2 entries are added, using
                    // integer division: 5 files give 3 and 4 give 2.
                    count = (fileList.Count + 1) / 2;
                }

                for (int i = 0; i < count; i++)
                {
                    MergeSegListDur.Add(IfRepeatOneFile);
                }
            }
            return Task.CompletedTask;
        }
	    
	    /// <summary>
	    /// Writes the segment list to a text file, optionally preceded by an .srt block of merge
	    /// subtitles and followed by a bookmark list. The segments written, and their order, come
	    /// either from ProjectSegmentList directly or from the indices in LLMergeIndexComm.
	    /// Exceptions are reported through host.CatchVoidEx.
	    /// </summary>
	    public void VoidSaveSegmentListForCut(string sourceFilePath, string PathCombine, string FromWhereIfQuickUse, string forMergeByCommIfSegDiverse = "")
        {
            try
            {
				// Except for quick use ("yy"), the path goes through IfFileExistAutoRename before
				// writing.
				if (FromWhereIfQuickUse != "yy")
					PathCombine = IfFileExistAutoRename(PathCombine, 1);

			string c = "  ";
            string ssComment = "";
            bool IfSegmentSourceDiverse = this.IfSegmentSourceDiverse();

            int iiCountProjectSegmentList = 0;
            // Segment count: the whole list when LLMergeIndexComm has at most one entry or no
            // merge flag is given. It is LLMergeIndexComm's count when that list has two or more
            // entries and the flag is "nn" or "yy". Any other non-empty flag with two or more
            // indices leaves 0.
            if (LLMergeIndexComm.Count <= 1 || forMergeByCommIfSegDiverse == "")
                iiCountProjectSegmentList = ProjectSegmentList.Count;
            else if (LLMergeIndexComm.Count >= 2)
            {
                if (forMergeByCommIfSegDiverse == "nn"
                    || forMergeByCommIfSegDiverse == "yy")
                    iiCountProjectSegmentList = LLMergeIndexComm.Count;
            }

            using (StreamWriter outputFile = new StreamWriter(PathCombine, false, Encoding.Default, 16384))
            {
                // The .srt block is written only for merges with the info toggle on. Entry 0, at
                // zero time, carries the segment count and the bookmark count; the latter is
                // MergeSegListDur.Count - 1 because slot 0 is the separator.
                if (FromWhereIfQuickUse == "FromMerge"
					&& host.MergeInfoSaveSegmentToggleButton.IsOn)
                {
                    outputFile.WriteLine("0");
                    outputFile.WriteLine($"0:00:00,000 --> 0:00:00,000");
                    outputFile.WriteLine(
                        $"{c}Segment_List_Start()__{iiCountProjectSegmentList}s" +
                        $"{string.Empty.PadLeft(7)}Bookmark_List_Start()__{MergeSegListDur.Count - 1}b");
                    outputFile.WriteLine();

                    Int64 ssNext = 0;
                    string aaMergeSegmentStartStay = "";
                    string bbMergeSegmentEndStay = "";
                    // These prefix and window strings wrap each comment. When the prefix is
                    // non-empty, a closing </font> is also appended.
                    string ssSRTSubCurrentStartStay = SRTSettingStringCombineA();
                    string ssSRTWindowStart = SRTSettingStringCombineBA();
                    string ssSRTWindowEnd = SRTSettingStringCombineBB();

                    // Running offset: each entry after the first adds one separator plus the
                    // previous file. With a 2 s separator and durations [2, 10, 20, 30], entries
                    // start at 0, 12 s and 34 s; the last file's duration is never added because
                    // nothing follows it.
                    for (int ii = 0; ii < MergeSegListDur.Count - 1; ii++)
                    {
                        if (ii > 0)
                            ssNext = ssNext + MergeSegListDur[0].Ticks + MergeSegListDur[ii].Ticks;

                        // MergeSegListComm is indexed one ahead, like MergeSegListDur, so it must
                        // have at least as many entries as the duration list; a shorter list
                        // throws into the catch. The placeholder becomes "Segment n".
                        ssComment = MergeSegListComm[ii + 1];

                        if (ssComment == "   Comment   ")
                            ssComment = "Segment " + (ii + 1);

                        // Each entry stays on screen, from its start, for the number of seconds
                        // SrtStayTimeAutoSetVoid returns for this comment.
                        double SrtStayTimeAutoSet = host.SrtStayTimeAutoSetVoid(SRTSubCurrentValueStayTime, ssComment);

                        aaMergeSegmentStartStay = host.TimeSS_DayN_ForSRT(TimeSpan.FromTicks(ssNext));
                        bbMergeSegmentEndStay = host.TimeSS_DayN_ForSRT(TimeSpan.FromTicks(ssNext)
                            + TimeSpan.FromSeconds(SrtStayTimeAutoSet));

                        // The first entry starts at 0:00:00,001, one millisecond after entry 0,
                        // and ends at the stay time.
                        if (ii == 0)
                        {
                            outputFile.WriteLine("1");
                            outputFile.WriteLine("0:00:00,001" + " --> " +
                                host.TimeSS_DayN_ForSRT(TimeSpan.FromSeconds(SrtStayTimeAutoSet)));
                        }
                        else
                        {
                            outputFile.WriteLine((ii + 1));
                            outputFile.WriteLine(aaMergeSegmentStartStay + " --> " + bbMergeSegmentEndStay);
                        }

                        if (string.IsNullOrWhiteSpace(ssSRTSubCurrentStartStay))
                            outputFile.WriteLine(ssSRTWindowStart + ssComment + ssSRTWindowEnd);
                        else
                            outputFile.WriteLine(ssSRTSubCurrentStartStay + ssSRTWindowStart + ssComment + ssSRTWindowEnd + "</font>");

                        outputFile.WriteLine();
                    }
                    // A closing entry 99999 sits at a far-off time. It is followed by blank lines
                    // and the marker that starts the plain segment list.
                    outputFile.WriteLine("99999");
                    outputFile.WriteLine($"99999:00:00,000 --> 99999:00:00,001");
                    outputFile.WriteLine();
                    outputFile.WriteLine();
                    outputFile.WriteLine();
                    outputFile.WriteLine();
                    outputFile.WriteLine();
                    outputFile.WriteLine(c + "Segment_List_Start");
                }

                //---Write この下からSegment List
                int lengthSpacingSourceFilePath;
                // The File name header gets 47 spaces of padding when sources are mixed and 7
                // otherwise, matching the extra source columns that mixed rows carry.
                if (IfSegmentSourceDiverse)
                    lengthSpacingSourceFilePath = 47;
                else
                    lengthSpacingSourceFilePath = 7;

                outputFile.WriteLine(c + "#" + "\t" + $"Cut from{string.Empty.PadLeft(7)}" + "\t" +
                    $"Cut to{string.Empty.PadLeft(7)}" + "\t" + $"Duration-Seg{string.Empty.PadLeft(7)}" + "\t" +
                    $"Check" + "\t" + $"Comment{string.Empty.PadLeft(5)}" + "\t" + $"Time created" + "\t\t" +
                    $"File name{string.Empty.PadLeft(lengthSpacingSourceFilePath)}" + "\t\t" +
                    $"Duration-Source" + "\t" + $"Kind" + "\t" + $"Codec" + "\t" +
                    $"Width" + "\t" +
                    $"Height" + "\t" + $"Frame rate" + "\t\t" +
                    $"File path" + "\t\t" +
                    $"Start time"
                );
                outputFile.WriteLine();

                // The same count rule as above, recomputed for the loop. The second test is a
                // separate if, but it changes the count only for "nn" or "yy", so both results
                // agree.
                int iiCountProjectSegmentList2 = 0;
                if (LLMergeIndexComm.Count <= 1 || forMergeByCommIfSegDiverse == "")
                    iiCountProjectSegmentList2 = ProjectSegmentList.Count;
                if (LLMergeIndexComm.Count >= 2)
                {
                    if (forMergeByCommIfSegDiverse == "nn"
                        || forMergeByCommIfSegDiverse == "yy")
                        iiCountProjectSegmentList2 = LLMergeIndexComm.Count;
                }

                ProjectSettings NewClassSegment = null;
                // Row i is the i-th segment, or the segment at LLMergeIndexComm[i] when merging by
                // comment, so rows then follow that index list's order.
                for (int i = 0; i < iiCountProjectSegmentList2; i++)
                {
                    if (LLMergeIndexComm.Count <= 1 || forMergeByCommIfSegDiverse == "")
                        NewClassSegment = ProjectSegmentList[i];
                    if (LLMergeIndexComm.Count >= 2)
                    {
                        if (forMergeByCommIfSegDiverse == "nn"
                            || forMergeByCommIfSegDiverse == "yy")
                            NewClassSegment = ProjectSegmentList[LLMergeIndexComm[i]];
                    }

                    ssComment = NewClassSegment.SegmentCommentString;
                    // The placeholder is written as an empty comment.
                    if (ssComment == "   Comment   ")
                        ssComment = "";

                    string aa = "";
                    // The short file name and the source columns are added when segments come from
                    // mixed files, or whenever the flag is "yy".
                    if (IfSegmentSourceDiverse || forMergeByCommIfSegDiverse == "yy")
						aa = FileNameToShorten(Path.GetFileName(NewClassSegment.SourceFile));

                    // Each row holds the 1-based number, cut from, cut to, their difference, the
                    // check state, the comment and the creation time, separated by tabs.
                    string MergeCmdExport = c + (i + 1)
                        + "\t" + host.TimeSS_DayY_F0or3(NewClassSegment.CutFrom)
                        + "\t" + host.TimeSS_DayY_F0or3(NewClassSegment.CutTo)
                        + "\t" + host.TimeSS_DayY_F0or3(NewClassSegment.CutTo - NewClassSegment.CutFrom)
                        + "\t" + NewClassSegment.SegmentCheckBoxBool
                        + "\t" + ssComment
                        + "\t" + NewClassSegment.SegTimeCreated;

                    if (IfSegmentSourceDiverse || forMergeByCommIfSegDiverse == "yy")
                    {
                        MergeCmdExport = MergeCmdExport 
                            + "\t\t" + aa
                            + "\t\t" + NewClassSegment.MaxDuration
                            + "\t" + NewClassSegment.SourceFileKind
                            + "\t" + NewClassSegment.SegmentCodecSh
                            + "\t" + NewClassSegment.SegmentFrameWidth
                            + "\t" + NewClassSegment.SegmentFrameHeight
                            + "\t" + NewClassSegment.SegmentFrameRate
                            + "\t\t" + NewClassSegment.SourceFile
                            + "\t\t" + NewClassSegment.SourceStartTimeP;
                    }
                    outputFile.WriteLine(MergeCmdExport);
                }

                //---For Object Merge Comment
                int CountMergeSegListComm = MergeSegListComm.Distinct().Count();
                if (FromWhereIfQuickUse == "FromMerge"
					&& host.MergeInfoSaveSegmentToggleButton.IsOn)
                {
                    outputFile.WriteLine();
                    outputFile.WriteLine();
                    outputFile.WriteLine();
                    outputFile.WriteLine();
                    outputFile.WriteLine();

                    // The "_C" header is used with three or more distinct comments, or exactly two
                    // whose first entry is not the marker string. For example, [marker, "
                    // Comment   ", "   Comment   "] has two distinct values with the marker first,
                    // so the plain header is written.
                    if (CountMergeSegListComm >= 3 || (CountMergeSegListComm == 2
                        && MergeSegListComm[0] != "asdERT567Comment"))
                        outputFile.WriteLine(c + "Bookmark_List_Start_C");
                    else
                        outputFile.WriteLine(c + "Bookmark_List_Start");//If "asdERT567Comment" exists

                    // Bookmark 1 always sits at one second, written by TimeSpan.ToString as
                    // 00:00:01. It takes comment slot 1 if that slot exists.
                    ssComment = "";
                    if (MergeSegListComm.Count >= 2)
                        ssComment = MergeSegListComm[1];
                    if (ssComment == "   Comment   ")
                        ssComment = "";
                    outputFile.WriteLine(c + "Bookmark" + "\t" + "_1" + "\t" + TimeSpan.FromSeconds(1).ToString()
                        + "\t\t" + ssComment);

                    Int64 ssNext = 0;
                    // Later bookmarks use the same running offset as the .srt block, starting at
                    // ii = 1, so bookmark n lands where subtitle n starts: 12 s and 34 s in the
                    // example above.
                    for (int ii = 1; ii < MergeSegListDur.Count - 1; ii++)
                    {
                        ssNext = ssNext + MergeSegListDur[0].Ticks + MergeSegListDur[ii].Ticks;
                        ssComment = MergeSegListComm[ii + 1];
                        if (ssComment == "   Comment   ")
                            ssComment = "";
                        outputFile.WriteLine(c + "Bookmark" + "\t" + "_" + (ii + 1) + "\t"
                            + host.TimeSS_DayY_F0or3(TimeSpan.FromTicks(ssNext))
                            + "\t\t" + ssComment);
                    }
                    outputFile.WriteLine();
                }
                // The footer is written in every case, with the local creation time.
                outputFile.WriteLine();
                outputFile.WriteLine(c + "End");
                outputFile.WriteLine(c + "Created on " + DateTime.Now.ToString());
                outputFile.Close();
            }
            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Void Save Segment List For Cut");
            }
        }
        /// <summary>
        /// For a bulk-cut output, writes a file beside it with the same name and an .srt extension.
        /// The file holds the .srt block, the rows of ProjectForCutting and the bookmark list.
        /// Nothing is written when the info toggle is off or the path is longer than 258
        /// characters. Exceptions go to host.CatchVoidEx.
        /// </summary>
        private void VoidSaveSegmentListForBulkCutRoot(string outputFilename)
        {
            try
            {
				if (!host.MergeInfoSaveSegmentToggleButton.IsOn)
					return;
				
				// The output's extension is swapped, so out\clip.mp4 gives out\clip.srt.
				string segPath = Path.Combine(Path.GetDirectoryName(outputFilename),
                    Path.GetFileNameWithoutExtension(outputFilename)) + ".srt";
                if (segPath.Length > 258)
                    return;

                string c = "  ";
                string ssComment = "";

                string TMergeSegmentStart = "";
                string TMergeSegmentEnd = "";
                Int64 ssNext = 0;

                using (StreamWriter outputFile = new StreamWriter(segPath, false, Encoding.Default, 16384))
                {
                    if (segPath.Length > 1)
                    {
                        outputFile.WriteLine("0");
                        outputFile.WriteLine($"0:00:00,000 --> 0:00:00,000");
                        // The segment count here is ProjectForCutting.Count; the bookmark count
                        // again excludes slot 0.
                        outputFile.WriteLine(
                            $"{c}Segment_List_Start()__{ProjectForCutting.Count}s" +
                            $"{string.Empty.PadLeft(7)}Bookmark_List_Start()__{MergeSegListDur.Count - 1}b");
                        outputFile.WriteLine();

                        string ssSRTSubCurrentStartStay = SRTSettingStringCombineA();
                        string ssSRTWindowStart = SRTSettingStringCombineBA();
                        string ssSRTWindowEnd = SRTSettingStringCombineBB();

                        // The offset and comment rules match VoidSaveSegmentListForCut, and
                        // MergeSegListComm must again be at least as long as MergeSegListDur.
                        for (int ii = 0; ii < MergeSegListDur.Count - 1; ii++)
                        {
                            if (ii > 0)
                                ssNext = ssNext + MergeSegListDur[0].Ticks + MergeSegListDur[ii].Ticks;

                            ssComment = MergeSegListComm[ii + 1];
                            if (ssComment == "   Comment   ")
                                ssComment = "Segment " + (ii + 1);
                            double SrtStayTimeAutoSet = host.SrtStayTimeAutoSetVoid(SRTSubCurrentValueStayTime, ssComment);

                            TMergeSegmentStart = host.TimeSS_DayN_ForSRT(TimeSpan.FromTicks(ssNext));
                            TMergeSegmentEnd = host.TimeSS_DayN_ForSRT(TimeSpan.FromTicks(ssNext)
                                + TimeSpan.FromSeconds(SrtStayTimeAutoSet));

                            if (ii == 0)
                            {
                                outputFile.WriteLine("1");
                                outputFile.WriteLine("0:00:00,001" + " --> " +
                                    host.TimeSS_DayN_ForSRT(TimeSpan.FromSeconds(SrtStayTimeAutoSet)));
                            }
                            else
                            {
                                outputFile.WriteLine((ii + 1));
                                outputFile.WriteLine(TMergeSegmentStart + " --> " + TMergeSegmentEnd);
                            }

                            if (string.IsNullOrWhiteSpace(ssSRTSubCurrentStartStay))
                                outputFile.WriteLine(ssSRTWindowStart + ssComment + ssSRTWindowEnd);
                            else
                                outputFile.WriteLine(ssSRTSubCurrentStartStay + ssSRTWindowStart + ssComment + ssSRTWindowEnd + "</font>");

                            outputFile.WriteLine();
                        }
                        outputFile.WriteLine("99999");
                        outputFile.WriteLine($"99999:00:00,000 --> 99999:00:00,001");
                        outputFile.WriteLine();
                        outputFile.WriteLine();
                        outputFile.WriteLine();
                        outputFile.WriteLine();
                        outputFile.WriteLine();
                        outputFile.WriteLine(c + "Segment_List_Start");
                    }

                    // Rows here carry only the cut points, duration, check state, comment and
                    // creation time, with no source columns.
                    outputFile.WriteLine($"{c}#\tCut from{string.Empty.PadLeft(7)}" + "\t" +
                        $"Cut to{string.Empty.PadLeft(7)}" + "\t" +
                        $"Duration{string.Empty.PadLeft(12)}" + "\t" +
                        $"Check" + "\t" +
                        $"Comment" + "\t" +
                        $"{string.Empty.PadLeft(5)}Time created");

                    outputFile.WriteLine();
                    for (int i = 0; i < ProjectForCutting.Count; i++)
                    {
                        ProjectSettings NewClassSegment = ProjectForCutting[i];

                        ssComment = NewClassSegment.SegmentCommentString;
                        if (ssComment == "   Comment   ")
                            ssComment = "";

                        outputFile.WriteLine(c + (i + 1)
                            + "\t" + host.TimeSS_DayY_F0or3(NewClassSegment.CutFrom)
                            + "\t" + host.TimeSS_DayY_F0or3(NewClassSegment.CutTo)
                            + "\t" + host.TimeSS_DayY_F0or3(NewClassSegment.CutTo - NewClassSegment.CutFrom)
                            + "\t" + NewClassSegment.SegmentCheckBoxBool
                            + "\t" + ssComment
                            + "\t" + string.Empty.PadLeft(5) + NewClassSegment.SegTimeCreated
                        );
                    }
                    outputFile.WriteLine();

                    //---For Object Merge Comment
                    outputFile.WriteLine();
                    outputFile.WriteLine();
                    outputFile.WriteLine();
                    outputFile.WriteLine();

                    ssNext = 0;
                    // Unlike the merge save, the bookmark list is always written here, using the
                    // same header rule.
                    int CountMergeSegListComm = MergeSegListComm.Distinct().Count();
                    if (CountMergeSegListComm >= 3 || (CountMergeSegListComm == 2
                        && MergeSegListComm[0] != "asdERT567Comment"))
                        outputFile.WriteLine(c + "Bookmark_List_Start_C");
                    else
                        outputFile.WriteLine(c + "Bookmark_List_Start");//If "asdERT567Comment" exists

                    ssComment = "";
                    if (MergeSegListComm.Count >= 2)
                        ssComment = MergeSegListComm[1];
                    if (ssComment == "   Comment   ")
                        ssComment = "";
                    outputFile.WriteLine(c + "Bookmark" + "\t" + "_1" + "\t" + TimeSpan.FromSeconds(1).ToString()
                        + "\t\t" + ssComment);

                    // ssNext was reset above, so bookmark times restart from zero after the
                    // subtitle loop.
                    for (int ii = 1; ii < MergeSegListDur.Count - 1; ii++)
                    {
                        ssNext = ssNext + MergeSegListDur[0].Ticks + MergeSegListDur[ii].Ticks;
                        ssComment = MergeSegListComm[ii + 1];
                        if (ssComment == "   Comment   ")
                            ssComment = "";
                        outputFile.WriteLine(c + "Bookmark" + "\t" + "_" + (ii + 1) + "\t"
                            + host.TimeSS_DayY_F0or3(TimeSpan.FromTicks(ssNext))
                            + "\t\t" + ssComment);
                    }

                    outputFile.WriteLine();
                    outputFile.WriteLine();
                    outputFile.WriteLine(c + "End");
                    outputFile.WriteLine(c + "Created on " + DateTime.Now.ToString());
                    outputFile.Close();
                }
            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Void Save Segment List For BulkCut Root");
            }
        }
        /// <summary>
        /// Snapshots each file entry's ListViewIndexIncP into FileClassIncrIndexL, in
        /// FileListOfClass order, replacing the previous contents.
        /// </summary>
        public void FileClassIncrIndexToList()
		{
			FileClassIncrIndexL.Clear();

			for (int i = 0; i < FileListOfClass.Count; i++)
			{
				FileClassIncrIndexL.Add(FileListOfClass[i].ListViewIndexIncP);
			}
		}
		/// <summary>
		/// Takes the same snapshot from host.listViewFile.Items, in that collection's order. Every
		/// item must be a ListViewClass; any other item makes the as-cast return null, and the
		/// property read then throws.
		/// </summary>
		public void FileBoxIncrIndexToList()
		{
			FileBoxIncrIndexL.Clear();

			for (int i = 0; i < host.listViewFile.Items.Count; i++)
			{
				ListViewClass item = host.listViewFile.Items[i] as ListViewClass;
				FileBoxIncrIndexL.Add(item.ListViewIndexIncP);
			}
		}
		/// <summary>
		/// Copies each entry's ListViewClassFilePath into FileListOfMainL, in FileListOfClass
		/// order, replacing the previous contents.
		/// </summary>
		public void FileClassPathToList()
		{
			FileListOfMainL.Clear();

			for (int i = 0; i < FileListOfClass.Count; i++)
			{
				FileListOfMainL.Add(FileListOfClass[i].ListViewClassFilePath);
			}
		}
	}
}
