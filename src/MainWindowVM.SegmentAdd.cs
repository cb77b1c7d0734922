/*
 * Lets a user pick, add and duplicate cut segments (CutFrom/CutTo ranges over media files) in
 * ProjectSegmentList, keeping the LibVLCSharp player host.mmkk, the segment list box and the file
 * list in step. Coordination relies on string flags set to "yy", "nn" or "" and shared with host.
 * Callers set SelectedSegReturnImmediately to "yy" before assigning SelectedSegment so the setter
 * skips its open-or-seek work, and mutations run with host.UndoNotToAdd set to "yy" until a
 * finally block clears it. The AddNewSegment command works out an end time from the play position
 * and any held key, calls SegmentAddVoid, selects the new last item and then refreshes counts and
 * totals through SegBulkCommonVoid. AddNewSegAfterOpeningFile builds the ProjectSettings itself,
 * and SegmentsTotalConverter rebuilds the count and duration labels and sizes the info box to fit
 * them.
 */
using MahApps.Metro;
using MahApps.Metro.Controls;
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
namespace SelvaTro;
internal sealed partial class MainWindowVM : GalaSoft.MvvmLight.ViewModelBase
{
    /// <summary>
    /// Selecting a segment either opens its source file, if another file is loaded, or seeks the
    /// already loaded file to the segment's CutFrom and clamps its times to the player length. It
    /// then refreshes the cut-duration text and markers, and every exit clears the temporary flags.
    /// </summary>
    public ProjectSettings SelectedSegment
    {
        get
        {
            return _SelectedSegment;
        }
        set
        {
            // A/B are raised only for a real change to a non-null segment, before Set runs. Every
            // return below clears them again, except the null branch, which never raises them.
            if (_SelectedSegment != value && value != null)
            {
                SegmentSelectedFromA = "yy";
                SegmentSelectedFromB = "yy";
            }
            // Set returns false when the same segment is assigned again. Clearing
            // SelectedSegReturnImmediately here means a reselect is never suppressed. It stops
            // early only when no open failure is recorded and either nothing is selected in the
            // list box or the selected segment's file is already open, so reselecting can retry a
            // file that failed to open.
            if (!Set(() => SelectedSegment, ref _SelectedSegment, value))
            {
                SelectedSegReturnImmediately = "";
                int xxYes = host.listBox.SelectedIndex;
                if (string.IsNullOrWhiteSpace(host.IfFileOpeningWasFailed))
                {
                    if (xxYes < 0 || host.pathOfOpenedFile == ProjectSegmentList[xxYes].SourceFile)
                    {
                        SegmentSelectedFromA = "";
                        SegmentSelectedFromB = "";
                        return;
                    }
                }
            }
            // Clearing the selection also hides the cut marker line by collapsing it to X = 0.
            if (value == null)
            {
                host.CutMarker.X1 = 0;
                host.CutMarker.X2 = 0;
                SelectedSegReturnImmediately = "";
                return;
            }
            // While a cut is running, the new selection is stored but nothing is opened or seeked.
            if (host.CutStartedCommon == "yy")
            {
                SelectedSegReturnImmediately = "";
                SegmentSelectedFromA = "";
                SegmentSelectedFromB = "";
                return;
            }
            host.listBox.ScrollIntoView(value);
            int indexX = host.listBox.SelectedIndex;
            host.PlayTheSelectedSeg = "";
            if (indexX >= 0)
            {
                // "   Comment   " is treated as an unset comment and shown as an empty text box,
                // so the padded text never ends up in the editor.
                if (host.SegmentCommentWindowRoot.Visibility == Visibility.Visible)
                {
                    string aa = ProjectSegmentList[indexX].SegmentCommentString;
                    if (aa == "   Comment   ")
                    {
                        aa = "";
                    }
                    host.SegCommTextBoxCurr.Text = aa;
                    Keyboard.Focus(host.SegCommTextBoxA);
                }
                string ssPath = ProjectSegmentList[indexX].SourceFile;
                // Opening is needed only when the segment's file is neither the open file nor the
                // one that last failed to open, and no file opening, cut or suppressed selection
                // is in progress. Otherwise the branch below seeks inside the current file.
                if (host.pathOfOpenedFile != ssPath && host.IfFileOpeningWasFailed != ssPath && OpeningStartedFile != "yy" && host.CutStartedCommon != "yy" && SelectedSegReturnImmediately != "yy")
                {
                    // Records whether playback was running, or had ended with the arrow-button
                    // flag set, so the open path can decide whether to continue playing in the
                    // newly opened file.
                    if (host.mmkk.IsPlaying || host.SegmentPlayArrowButtonIfPlayEnded == "yy")
                    {
                        host.PlayCheckForOpenNextPrevFile = "yy";
                    }
                    else
                    {
                        host.PlayCheckForOpenNextPrevFile = "nn";
                    }
                    host.SegmentPlayIfOpened = "yy";
                    host.PlayTheSelectedSeg = "yy";
                    // A path holding "/" and no space is opened as a URL. Anything else goes
                    // through the local load path with LoadSourceIncludeOpenAndNoSegment set
                    // first. Both are run through host.ThreadNewAwait.
                    if (ssPath.Contains("/") && !ssPath.Contains(" "))
                    {
                        host.OpenURLSetString(ssPath, "nn", "", -1);
                        host.ThreadNewAwait(host.OpenURLVoid());
                    }
                    else
                    {
                        LoadSourceIncludeOpenAndNoSegment = "yy";
                        LoadAndOpenSetString(ssPath);
                        host.ThreadNewAwait(LoadSourceAndOpen());
                    }
                    // After a separator or cut-result playback, the play mode saved in
                    // MediaEndedIfPlayStringPrev is restored and the saved copy is cleared.
                    if (host.MediaEndedIfPlayNextFile == "Separator" || host.MediaEndedIfPlayNextFile.StartsWith("CutResult"))
                    {
                        host.MediaEndedIfPlayNextFile = host.MediaEndedIfPlayStringPrev;
                        host.MediaEndedIfPlayStringPrev = "";
                    }
                    else
                    {
                        // In "Box" mode the file list is synced to the segment's source.
                        // FileListOfBox is rebuilt first, and its index is used directly as the
                        // listViewFile item index, so both lists must share the same order.
                        if (host.MediaEndedIfPlayNextFile.StartsWith("Box"))
                        {
                            if (host.listViewFile.Items.Count > 0)
                            {
                                FileListOfBoxVoid();
                                int yyy = FileListOfBox.IndexOf(ssPath);
                                if (yyy >= 0)
                                {
                                    ListViewClass iech = host.listViewFile.Items[yyy] as ListViewClass;
                                    host.listViewFile.SelectedItem = iech;
                                    host.listViewFile.ScrollIntoView(iech);
                                    host.FileListPlayCurrentIndex = yyy;
                                    host.FileListPlayCurrIndexIncP = iech.ListViewIndexIncP;
                                    host.FileListPlayPrevCount = host.listViewFile.Items.Count;
                                }
                            }
                        }
                    }
                }
                else if (host.mmkk.IsSeekable && SelectedSegReturnImmediately != "yy")
                {
                    // An ended player has to be restarted before it can seek. The arrow-button
                    // flag is passed on as "yy" so playback can resume.
                    if (host.mmkk.State == LibVLCSharp.Shared.VLCState.Ended)
                    {
                        string valY = "";
                        if (host.SegmentPlayArrowButtonIfPlayEnded == "yy")
                        {
                            valY = "yy";
                        }
                        host.MediaPlayAfterEndedVoid(valY);
                    }
                    else
                    {
                        // A player length 60 s or more shorter than SourceDuration, with a media
                        // file name starting "Separator", means a separator clip is loaded instead
                        // of the source, so the source is reloaded first.
                        if (SourceDuration.TotalMilliseconds - host.mmkk.Length >= 60000)
                        {
                            if (Path.GetFileName(host.mmkk.Media.Mrl).StartsWith("Separator"))
                            {
                                host.ReloadAfterSeparatorPlay();
                            }
                        }
                    }
                    var durationi2 = TimeSpan.FromMilliseconds(host.mmkk.Length);

                    // Clamps a CutFrom that reaches or passes the player length back to one second
                    // before the end. For example, with a length of 90 000 ms and CutFrom at 95 s,
                    // CutFrom becomes 89 s. The JJ flag records that this clamp happened.
                    if (value.CutFrom >= durationi2)
                    {
                        if (host.mmkk.IsPlaying)
                        {
                            host.mmkk.SetPause(true);
                        }
                        host.TimeBoxNewValueIfLargerThanDurationJJ = "yy";
                        value.CutFrom = durationi2 - TimeSpan.FromMilliseconds(1000);
                    }

                    // Seeks only when the gap exceeds 500 ms either way. CutFrom 10 000 ms with
                    // Time 10 300 ms leaves the player where it is, but Time 10 600 ms seeks. The
                    // slider is updated in both cases.
                    double doo2 = 500;
                    var vM1 = value.CutFrom.TotalMilliseconds;
                    if (vM1 - host.mmkk.Time > doo2 || host.mmkk.Time - vM1 > doo2)
                    {
                        host.mmkk.SeekTo(value.CutFrom);
                        host.MediaPositionTextVoid();
                    }
                    host.PositionSlider2.Value = value.CutFrom.TotalMilliseconds;

                    // CutTo is clamped to the exact length, and only when it is strictly greater,
                    // with KK recording the clamp.
                    if (value.CutTo > durationi2)
                    {
                        host.TimeBoxNewValueIfLargerThanDurationKK = "yy";
                        value.CutTo = durationi2;
                    }

                    if (host.SegmentPlayArrowButtonIfPlayEnded == "yy")
                    {
                        host.mmkk.SetPause(false);
                    }
                }
                host.CutButtonCutDurationTextVoid();
                // Queuing an empty action at ApplicationIdle and waiting on it lets pending layout
                // and render work (such as the ScrollIntoView above) finish before the markers are
                // positioned.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => { })).Wait();
                host.MarkerForTimeUpDownButton(1, "yy");
            }
            SelectedSegReturnImmediately = "";
            SegmentSelectedFromA = "";
            SegmentSelectedFromB = "";
        }
    }
    public string SourceFileName
    {
        get { return _sourceFileName; }
        set
        {
            Set(() => SourceFileName, ref _sourceFileName, value);
        }
    }
    /// <summary>
    /// Setting the source path decides whether media info must be probed again. The same path with
    /// a non-empty segment list is ignored unless CheckIfSourceFileIsNew is "yy", an empty value
    /// closes the project, and LoadSourceMinimum = "yy" stops after the file name is updated. Each
    /// early return clears LoadSourceMinimum.
    /// </summary>
    public string SourceFile
    {
        get
        {
            return _SourceFile;
        }
        set
        {
            // CheckIfOpenedDifferentFile is raised on any change and is not cleared in this
            // setter.
            if (_SourceFile != value)
            {
                CheckIfOpenedDifferentFile = "yy";
            }
            // Reassigning the unchanged path reprobes only when the list is empty or
            // CheckIfSourceFileIsNew is "yy". That flag is consumed here.
            if (!Set(() => SourceFile, ref _SourceFile, value))
            {
                if (CheckIfSourceFileIsNew != "yy")
                {
                    if (ProjectSegmentList.Count > 0)
                    {
                        LoadSourceMinimum = "";
                        return;
                    }
                }
                CheckIfSourceFileIsNew = "";
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                CloseProject();
                LoadSourceMinimum = "";
                return;
            }
            // A missing local file stops here, but URLs pass because they never exist on disk.
            if (!File.Exists(_SourceFile) && URLOpened != "yy")
            {
                LoadSourceMinimum = "";
                return;
            }
            if (TitleToBeModifiedLater != "yy")
            {
                SourceFileName = Path.GetFileName(_SourceFile);
            }
            if (LoadSourceMinimum == "yy")
            {
                LoadSourceMinimum = "";
                return;
            }
            // In "Box" mode the probe results cached on the matching file-list item are reused
            // when ListViewClassIfProbeDone is "yy". An unmatched index or an item that has not
            // been probed falls back to GetInfoAllOfCurrentVideo.
            if (host.MediaEndedIfPlayNextFile.StartsWith("Box"))
            {
                if (host.listViewFile.Items.Count > 0)
                {
                    int xxy = FindCurrIndexOfFileList();
                    if (xxy < 0)
                    {
                        GetInfoAllOfCurrentVideo(_SourceFile, "yy");
                    }
                    else
                    {
                        ListViewClass iiy = host.listViewFile.Items[xxy] as ListViewClass;
                        if (iiy.ListViewClassIfProbeDone == "yy")
                        {
                            KindCurrentVideo = iiy.ListViewClassKindString;
                            SourceDuration = TimeSpan.FromMilliseconds(iiy.ListViewClassDurationOriginalDouble);
                            SourceVideoWidth = iiy.ListViewClassVideoWidthInt;
                            SourceVideoHeight = iiy.ListViewClassVideoHeightInt;
                            SourceFrameRate = iiy.ListViewClassFrameRateInt;
                            SourceFrameRaFloat = iiy.ListViewClassFrameRaFloat;
                            SourceCodecLong = iiy.ListViewClassCodecLo;
                            SourceCodecShort = iiy.ListViewClassCodecSh;
                            SourceStartTimeV = iiy.ListViewClassStartTime;
                            SourceDisplayRatioW = iiy.ListViewClassDisplayRatioW;
                            SourceDisplayRatioH = iiy.ListViewClassDisplayRatioH;
                            // The cached item holds no album-picture state, so the flag is reset
                            // rather than left from the previous file.
                            AudioAlbumPictureExist = "";
                        }
                        else
                        {
                            GetInfoAllOfCurrentVideo(_SourceFile, "yy");
                        }
                    }
                }
                else
                {
                    GetInfoAllOfCurrentVideo(_SourceFile, "yy");
                }
            }
            else
            {
                GetInfoAllOfCurrentVideo(_SourceFile, "yy");
            }
        }
    }
    /// <summary>
    /// Each read builds a new command. It sets the selected segment's CutFrom to the player time
    /// after host.MmkkTimeMaxVoid has run, and does nothing without a source or selection.
    /// </summary>
    public GalaSoft.MvvmLight.Command.RelayCommand SetLeftPosition
    {
        get
        {
            return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                if (string.IsNullOrWhiteSpace(SourceFile))
                {
                    return;
                }
                if (SelectedSegment is null)
                {
                    return;
                }
                host.MmkkTimeMaxVoid();
                SelectedSegment.CutFrom = TimeSpan.FromMilliseconds(host.mmkk.Time);
            });
        }
    }
    /// <summary>
    /// Mirrors SetLeftPosition but writes CutTo.
    /// </summary>
    public GalaSoft.MvvmLight.Command.RelayCommand SetRightPosition
    {
        get
        {
            return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                if (string.IsNullOrWhiteSpace(SourceFile))
                {
                    return;
                }
                if (SelectedSegment is null)
                {
                    return;
                }
                host.MmkkTimeMaxVoid();
                SelectedSegment.CutTo = TimeSpan.FromMilliseconds(host.mmkk.Time);
            });
        }
    }
    /// <summary>
    /// Appends a segment for a file that was just opened. The duration comes from SourceDuration,
    /// or from host.DDDurationAB for URLs, and it must exceed one second; images are skipped. A
    /// time of -11 s in ttCutFrom or ttCutTo means that bound was not supplied.
    /// </summary>
    public void AddNewSegAfterOpeningFile(string ssSourcePath, TimeSpan ttCutFrom, TimeSpan ttCutTo, string IfDeletePreviousSeg, string IfToCheck)
    {
        TimeSpan sss = SourceDuration;
        if (URLOpened == "yy")
        {
            sss = host.DDDurationAB;
        }
        if (sss > TimeSpan.FromSeconds(1))
        {
            if (KindCurrentVideo == "Image")
            {
                return;
            }
            try
            {
                host.UndoNotToAdd = "yy";
                Visibility hhText = Visibility.Collapsed;
                // The per-segment source label is shown once segments span more than one file:
                // either this path differs from the first segment's, or the list is already
                // flagged diverse.
                if ((ProjectSegmentList.Count >= 1 && ssSourcePath != ProjectSegmentList[0].SourceFile) || CheckIfSegmentFilesDiverse == "yy")
                {
                    hhText = Visibility.Visible;
                }
                ProjectSettings aa = new ProjectSettings(host) { SegTimeCreated = DateTime.Now.ToShortDateString() + "__" + DateTime.Now.TimeOfDay, SegIndexIncP = SegIndexIncV++, SourceFile = ssSourcePath, SourceFileKind = KindCurrentVideo, MaxDuration = sss, SegmentCodecSh = SourceCodecShort, SourceStartTimeP = SourceStartTimeV, SegmentFrameWidth = SourceVideoWidth, SegmentFrameHeight = SourceVideoHeight, SegmentFrameRate = SourceFrameRate };
                if (IfToCheck == "nn")
                {
                    aa.SegmentCheckBoxBool = false;
                }
                // Both bounds missing gives 0 to 10 041 004 ticks (about 1.004 s). A missing start
                // gives 0 to ttCutTo, and a missing end gives ttCutFrom plus about 1.004 s.
                // CutFrom is set to 0 only while the list holds at most 99 990 segments.
                if (ttCutFrom == TimeSpan.FromSeconds(-11) && ttCutTo == TimeSpan.FromSeconds(-11))
                {
                    if (ProjectSegmentList.Count <= 99990)
                    {
                        aa.CutFrom = TimeSpan.FromTicks(0);
                    }
                    aa.CutTo = TimeSpan.FromTicks(10041004);
                }
                else if (ttCutFrom == TimeSpan.FromSeconds(-11))
                {
                    aa.CutFrom = TimeSpan.FromTicks(0);
                    aa.CutTo = ttCutTo;
                }
                else if (ttCutTo == TimeSpan.FromSeconds(-11))
                {
                    aa.CutFrom = ttCutFrom;
                    aa.CutTo = ttCutFrom + TimeSpan.FromTicks(10041004);
                }
                // Count + 1 is the new item's 1-based position before Add. Left is adjusted below
                // if the previous segment is removed.
                aa.SegmentIndexLeft = ProjectSegmentList.Count + 1;
                aa.SegmentIndexRight = ProjectSegmentList.Count + 1;
                aa.VisibilityTextBlockSegmentSource = hhText;
                ProjectSegmentList.Add(aa);
                string boo = "";
                if (SelectedSegment is null)
                {
                    boo = "yy";
                }
                // Suppresses the SelectedSegment setter's open-or-seek work, because the file is
                // already open.
                SelectedSegReturnImmediately = "yy";
                SelectedSegment = aa;
                // With the add-after-drag toggle off and IfDeletePreviousSeg = "yy", the new
                // segment replaces the one before it. With 2 items the first is always removed.
                // With 3 or more it is removed only if a segment was selected before this call.
                // The removed SegIndexIncP is logged in IncIndexOfDeletedSeg, and numbering is
                // redone from its right index.
                if (host.ToggleAddNewSegmentAfterDrag.IsOn == false && IfDeletePreviousSeg == "yy")
                {
                    if (ProjectSegmentList.Count == 2)
                    {
                        int xxA = ProjectSegmentList[ProjectSegmentList.Count - 2].SegmentIndexRight;
                        host.IncIndexOfDeletedSeg.Add(ProjectSegmentList[ProjectSegmentList.Count - 2].SegIndexIncP);
                        ProjectSegmentList.RemoveAt(ProjectSegmentList.Count - 2);
                        // After removal the new segment is last, so its left index equals the new
                        // count. For example, 2 items become 1, so the index is 1.
                        aa.SegmentIndexLeft = ProjectSegmentList.Count;
                        SegmentNumberingAfterOneSegRemovedVoid(xxA);
                    }
                    else
                    {
                        if (ProjectSegmentList.Count >= 3)
                        {
                            if (boo != "yy")
                            {
                                int xxA = ProjectSegmentList[ProjectSegmentList.Count - 2].SegmentIndexRight;
                                host.IncIndexOfDeletedSeg.Add(ProjectSegmentList[ProjectSegmentList.Count - 2].SegIndexIncP);
                                ProjectSegmentList.RemoveAt(ProjectSegmentList.Count - 2);
                                aa.SegmentIndexLeft = ProjectSegmentList.Count;
                                SegmentNumberingAfterOneSegRemovedVoid(xxA);
                            }
                        }
                    }
                }
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => { })).Wait();
                host.MarkerForTimeUpDownButton(0, "nn");
                // Up to 20 segments the diverse flag is always recomputed. Above that, it is
                // recomputed only when the flag is "yy" and this path equals the first segment's,
                // or the flag is "" and the path differs.
                if (ProjectSegmentList.Count <= 20)
                {
                    voidSetIfSegmentDiverse();
                }
                if (ProjectSegmentList.Count > 20)
                {
                    if ((CheckIfSegmentFilesDiverse == "yy" && ssSourcePath == ProjectSegmentList[0].SourceFile) || (CheckIfSegmentFilesDiverse == "" && ssSourcePath != ProjectSegmentList[0].SourceFile))
                    {
                        voidSetIfSegmentDiverse();
                    }
                }
                SegmentsTotalConverter();
                host.SegCommTextBoxCurr.Text = "";
                host.SegmentSortResetVoid();
                return;
            }
            catch (Exception exc)
            {
                host.CatchVoidEx("\n\n" + exc.ToString(), "Catch, Add New Seg After Opening File");
                return;
            }
            finally
            {
                host.UndoNotToAdd = "";
            }
        }
    }
    public void VoidTempForVooWin(string ssTemp = "")
    {

    }
    /// <summary>
    /// Shared refresh after segment changes: the commented-segment count, the sort state, the
    /// diverse flag and the total labels.
    /// </summary>
    public void SegBulkCommonVoid()
    {
        host.SegmentCountOfCommented_TextVoid();
        host.SegmentSortResetVoid();
        voidSetIfSegmentDiverse();
        SegmentsTotalConverter();
    }
    /// <summary>
    /// Adds a segment starting at the current play position. Its end is chosen by a held key, or
    /// defaults to about 1.004 s later. When nothing is selected, the values in the time input
    /// boxes are used instead.
    /// </summary>
    public GalaSoft.MvvmLight.Command.RelayCommand AddNewSegment
    {
        get
        {
            return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                try
                {
                    if (host.SourceNullReturnVoid())
                    {
                        return;
                    }
                    if (KindCurrentVideo == "Image")
                    {
                        return;
                    }
                    if (host.DDDurationAB > TimeSpan.FromSeconds(1))
                    {
                        var ssPath = host.pathOfOpenedFile;
                        // Local paths of 233 characters or more are refused with a message. URLs
                        // are exempt.
                        if (ssPath.Length >= 233 && URLOpened != "yy")
                        {
                            MessageBoxMaOKAndClip("File path is too long .\nPlease delete at least 1 ~ 50 characters , and try again .\n" + "\n" + ssPath, "");
                            return;
                        }
                        // The selected segment is checked first. Negative times abort silently,
                        // and when either bound is at least 1 s, equal or reversed bounds abort
                        // with a message. Segments entirely under 1 s skip the order checks.
                        if (ProjectSegmentList.Count >= 1 && SelectedSegment is not null)
                        {
                            if (SelectedSegment.CutFrom < TimeSpan.Zero || SelectedSegment.CutTo < TimeSpan.Zero)
                            {
                                return;
                            }
                            else if (SelectedSegment.CutFrom >= TimeSpan.FromSeconds(1) || SelectedSegment.CutTo >= TimeSpan.FromSeconds(1))
                            {
                                if (SelectedSegment.CutFrom == SelectedSegment.CutTo)
                                {
                                    MessageBoxMaOKOnly("Unable to proceed because cutfrom is the same as cutto .", "");
                                    return;
                                }
                                if (SelectedSegment.CutFrom > SelectedSegment.CutTo)
                                {
                                    MessageBoxMaOKOnly("It was set wrongly because cutfrom is larger than cutto .", "");
                                    return;
                                }
                            }
                        }
                        host.UndoNotToAdd = "yy";
                        // Keeps SourceFile in step with the file the player has open before timing
                        // is read. This is local files only.
                        if (SourceFile != ssPath && !string.IsNullOrWhiteSpace(ssPath))
                        {
                            if (URLOpened != "yy")
                            {
                                LoadSourceFile(ssPath);
                            }
                        }
                        host.MmkkTimeMaxVoid();
                        TimeSpan ddd = TimeSpan.FromMilliseconds(host.mmkk.Time);
                        // The held key sets the length in ms: Z 1 000, X 2 000, C 5 000, V 10 000,
                        // B 30 000, A 60 000, S 120 000, D 300 000, F 600 000, G 1 800 000, Q 3
                        // 600 000, with W and E using the configurable AddSegmentToDouble1 and
                        // AddSegmentToDouble2.
                        if (Keyboard.IsKeyDown(Key.Z))
                        {
                            ddd = AddNewSegmentCutToConverter(1000);
                        }
                        else if (Keyboard.IsKeyDown(Key.X))
                        {
                            ddd = AddNewSegmentCutToConverter(2000);
                        }
                        else if (Keyboard.IsKeyDown(Key.C))
                        {
                            ddd = AddNewSegmentCutToConverter(5000);
                        }
                        else if (Keyboard.IsKeyDown(Key.V))
                        {
                            ddd = AddNewSegmentCutToConverter(10000);
                        }
                        else if (Keyboard.IsKeyDown(Key.B))
                        {
                            ddd = AddNewSegmentCutToConverter(30000);
                        }
                        else if (Keyboard.IsKeyDown(Key.A))
                        {
                            ddd = AddNewSegmentCutToConverter(60000);
                        }
                        else if (Keyboard.IsKeyDown(Key.S))
                        {
                            ddd = AddNewSegmentCutToConverter(120000);
                        }
                        else if (Keyboard.IsKeyDown(Key.D))
                        {
                            ddd = AddNewSegmentCutToConverter(300000);
                        }
                        else if (Keyboard.IsKeyDown(Key.F))
                        {
                            ddd = AddNewSegmentCutToConverter(600000);
                        }
                        else if (Keyboard.IsKeyDown(Key.G))
                        {
                            ddd = AddNewSegmentCutToConverter(1800000);
                        }
                        else if (Keyboard.IsKeyDown(Key.Q))
                        {
                            ddd = AddNewSegmentCutToConverter(3600000);
                        }
                        else if (Keyboard.IsKeyDown(Key.W))
                        {
                            ddd = AddNewSegmentCutToConverter(AddSegmentToDouble1);
                        }
                        else if (Keyboard.IsKeyDown(Key.E))
                        {
                            ddd = AddNewSegmentCutToConverter(AddSegmentToDouble2);
                        }
                        else
                        {
                            // Default length: refused within the last second. Otherwise it adds 10
                            // 041 004 ticks, so at Time 30 000 ms the end becomes about 31.004 s.
                            TimeSpan aaa = host.DDDurationAB;
                            aaa -= TimeSpan.FromMilliseconds(1000);
                            if (ddd >= aaa)
                            {
                                MessageBoxMaOKOnly("Reached the end", "");
                                return;
                            }
                            ddd += TimeSpan.FromTicks(10041004);
                        }
                        // With no selection, a blank start box defaults to one second before the
                        // end, and a blank end box defaults to the end itself. The player seeks to
                        // the end only when the start box was blank.
                        if (SelectedSegment is null)
                        {
                            string yy5 = "";
                            if (host.TimeInputBoxStart.Value == null)
                            {
                                yy5 = "yy";
                            }
                            var xxxA = host.TimeInputBoxStart.Value ?? ddd - TimeSpan.FromMilliseconds(1000);
                            var xxxB = host.TimeInputBoxEnd.Value ?? ddd;
                            if (xxxA >= xxxB)
                            {
                                MessageBoxMaOKOnly("Unable to proceed . It seems CutFrom is bigger than CutTo .", "");
                                return;
                            }
                            SegmentAddVoid(xxxA, xxxB, "", true);
                            SelectedSegReturnImmediately = "yy";
                            SelectedSegment = ProjectSegmentList[ProjectSegmentList.Count - 1];
                            if (yy5 == "yy")
                            {
                                host.mmkk.SeekTo(ddd);
                            }
                        }
                        else
                        {
                            // One segment whose CutTo lies between 500 and 1 400 ms, with the
                            // computed end under 2 s, leads to a fixed 1 s to about 2.004 s
                            // segment after it, and playback moves to 2 s.
                            if (ProjectSegmentList.Count == 1 && SelectedSegment is not null && ddd < TimeSpan.FromSeconds(2)
                                && SelectedSegment.CutTo.TotalMilliseconds >= 500
                                && SelectedSegment.CutTo.TotalMilliseconds <= 1400)
                            {
                                SegmentAddVoid(TimeSpan.FromSeconds(1), TimeSpan.FromTicks(20041004), "", true);
                                SelectedSegReturnImmediately = "yy";
                                SelectedSegment = ProjectSegmentList[ProjectSegmentList.Count - 1];
                                host.mmkk.SeekTo(TimeSpan.FromSeconds(2));
                            }
                            else
                            {
                                // AddNewSegmentCutToConverter returns the unchanged time when the
                                // end is reached, so an end not after the current time means
                                // nothing is added.
                                if (ddd <= TimeSpan.FromMilliseconds(host.mmkk.Time))
                                {
                                    return;
                                }
                                SegmentAddVoid(TimeSpan.FromMilliseconds(host.mmkk.Time), ddd, "", true);
                                SelectedSegment = ProjectSegmentList[ProjectSegmentList.Count - 1];
                                host.mmkk.SeekTo(ddd);
                            }
                        }
                        host.SegCommTextBoxCurr.Text = "";
                        host.CurrentPositionVoid();
                        host.SegmentPrevNextButtonTextReset();
                        SegBulkCommonVoid();
                        return;
                    }
                }
                catch (Exception exc)
                {
                    host.CatchVoidEx("\n\n" + exc.ToString(), "Catch, Add New Segment");
                    return;
                }
                finally
                {
                    host.UndoNotToAdd = "";
                }
            });
        }
    }
    /// <summary>
    /// Returns the player time moved forward by aa ms, pausing playback first. When the time is at
    /// or past the duration minus aa, it shows "Reached the end" and returns the time unchanged.
    /// For example, a 60 s duration at 55 s with aa = 10 000 gives a limit of 50 s, so 55 s comes
    /// back. An aa of zero or less adds 1 s with no limit check.
    /// </summary>
    private TimeSpan AddNewSegmentCutToConverter(double aa)
    {
        if (host.mmkk.IsPlaying)
        {
            host.mmkk.SetPause(true);
        }
        host.MmkkTimeMaxVoid();
        TimeSpan mmmka = TimeSpan.FromMilliseconds(host.mmkk.Time);
        TimeSpan mmmkb = host.DDDurationAB;
        mmmkb -= TimeSpan.FromMilliseconds(aa);
        if (aa <= 0)
        {
            mmmka += TimeSpan.FromMilliseconds(1000);
        }
        else
        {
            if (mmmka >= mmmkb)
            {
                MessageBoxMaOKOnly("Reached the end", "");
            }
            else
            {
                mmmka += TimeSpan.FromMilliseconds(aa);
            }
        }
        return mmmka;
    }
    /// <summary>
    /// Rebuilds the count ("checked / all") and duration labels from CutDuration totals of checked
    /// and unchecked segments. It estimates text length from digit counts and picks box width, font
    /// size, prefix, suffix and padding so the text fits.
    /// </summary>
    public void SegmentsTotalConverter()
    {
        int nncount = ProjectSegmentList.Count;
        int gicount = ProjectSegmentList.Count(i => i.SegmentCheckBoxBool);
        int aa_size = 187;
        int aa_small = 14;
        int aa_smaller = 14;
        double aa_move = 4;
        double aa_move2 = 4;
        string aa_a = " 個";
        string aa_b = " / ";
        string aa_c = " / ";
        TimeSpan timesp223 = TimeSpan.Zero;
        TimeSpan timesp200 = TimeSpan.Zero;
        TimeSpan timesp233 = TimeSpan.Zero;
        for (int i = 0; i < nncount; i++)
        {
            timesp223 = ProjectSegmentList[i].CutDuration;
            if (ProjectSegmentList[i].SegmentCheckBoxBool)
            {
                timesp200 += timesp223;
            }
            else
            {
                timesp233 += timesp223;
            }
        }
        TimeSpan timesp345 = timesp200 + timesp233;
        // All checked: only the overall total is shown. moji is the digits of both counts plus the
        // digits of whole hours, so 12 segments and 3.5 h give 2 + 2 + 1 = 5, which keeps "Total =
        // ", " , " and width 187.
        if (nncount == gicount)
        {
            int moji = nncount.ToString().Length + gicount.ToString().Length + Math.Truncate(timesp345.TotalHours).ToString().Length;
            string c11 = "Total = ";
            string wa = " , ";
            // Longer text drops "Total = " from 9, widens the box to 198 from 15, drops the count
            // suffix from 16 and shrinks the font to 12 from 19.
            if (moji <= 6)
            {
                aa_a = " 個";
                aa_size = 187;
                c11 = "Total = ";
                wa = " , ";
                aa_small = 14;
                aa_smaller = 14;
            }
            else if (moji == 7)
            {
                aa_a = " 個";
                aa_size = 187;
                c11 = "Total = ";
                wa = " ,";
                aa_small = 14;
                aa_smaller = 14;
            }
            else if (moji == 8)
            {
                aa_a = " 個";
                aa_size = 190;
                c11 = "Total = ";
                wa = " ,";
                aa_small = 14;
                aa_smaller = 14;
            }
            else if (moji >= 9 && moji <= 14)
            {
                aa_a = " 個";
                aa_size = 190;
                c11 = "";
                wa = " ,";
                aa_small = 14;
                aa_smaller = 14;
            }
            else if (moji == 15)
            {
                aa_a = " 個";
                aa_size = 198;
                c11 = "";
                wa = " ,";
                aa_small = 14;
                aa_smaller = 14;
            }
            else if (moji >= 16 && moji <= 18)
            {
                aa_a = "";
                aa_size = 198;
                c11 = "";
                wa = " ,";
                aa_small = 14;
                aa_smaller = 14;
            }
            else if (moji >= 19)
            {
                aa_a = "";
                aa_size = 198;
                c11 = "";
                wa = " ,";
                aa_small = 12;
                aa_smaller = 12;
            }
            if (moji >= 19)
            {
                aa_move = 6;
                aa_move2 = 6;
            }
            else
            {
                aa_move = 4;
                aa_move2 = 4;
            }
            host.SegmentsTotalDurationStringTextBlock.Text = c11 + host.TimeSS_DayN_F0(timesp345) + wa;
        }
        else
        {
            int moji = 13;
            int moji5 = nncount.ToString().Length + gicount.ToString().Length + Math.Truncate(timesp345.TotalHours).ToString().Length + Math.Truncate(timesp200.TotalHours).ToString().Length;
            if (moji5 <= 7)
            {
                aa_a = " 個";
                aa_size = 187;
                aa_b = " / ";
                aa_c = " / ";
                aa_small = 14;
                aa_smaller = 14;
            }
            else if (moji5 >= 8 && moji5 <= 9)
            {
                aa_a = "";
                aa_size = 187;
                aa_b = " / ";
                aa_c = " / ";
                aa_small = 14;
                aa_smaller = 14;
            }
            else if (moji5 == 10 || moji5 == 11)
            {
                aa_a = "";
                aa_size = 198;
                aa_b = " / ";
                aa_c = " / ";
                aa_small = 14;
                aa_smaller = 14;
            }
            else if (moji5 == 12)
            {
                aa_a = "";
                aa_size = 198;
                aa_b = " / ";
                aa_c = " / ";
                aa_small = 13;
                aa_smaller = 13;
            }
            else if (moji5 >= moji)
            {
                aa_a = "";
                aa_size = 187;
                aa_b = " / ";
                aa_c = "\n";
                aa_small = 12;
                aa_smaller = 12;
            }
            if (moji5 >= moji)
            {
                aa_move = -3.5;
                aa_move2 = 4;
            }
            else
            {
                aa_move = 4;
                aa_move2 = 4;
            }
            string cc88 = " ,";
            if (moji5 >= moji)
            {
                cc88 = "  ";
            }
            host.SegmentsTotalDurationStringTextBlock.Text = host.TimeSS_DayN_F0(timesp200) + aa_c + host.TimeSS_DayN_F0(timesp345) + cc88;
        }
        host.SegmentBoxInfoTextRoot.Width = aa_size;
        host.SegmentsTotalDurationStringTextBlock.FontSize = aa_small;
        host.SegmentsTotalCountTextBlock.FontSize = aa_smaller;
        host.SegmentsTotalDurationStringTextBlock.Padding = new Thickness(0, aa_move, 0, 0);
        host.SegmentsTotalCountTextBlock.Padding = new Thickness(0, aa_move2, 0, 0);
        host.SegmentsTotalCountTextBlock.Text = $"{gicount}{aa_b}{nncount}{aa_a}";
    }
    /// <summary>
    /// TimeSpan.TryParse with the current culture, so "00:01:30" is valid and "1:75" is not.
    /// </summary>
    public bool IsValidTimeFormat(string input)
    {
        return TimeSpan.TryParse(input, out _);
    }
    /// <summary>
    /// Copies a segment into the slot right after iiSegIndex. The Finish step runs in finally, so
    /// numbering, totals and flags are restored even when the insert throws, and errors are
    /// reported through host.CatchVoidEx. A null segment is ignored before any flag is set.
    /// </summary>
    public void DuplicateSegmentCommand(ProjectSettings segment, int iiSegIndex)
    {
        if (segment == null)
        {
            return;
        }
        try
        {
            DupliSegVoidBegin();
            DupliSegVoidMain(segment, iiSegIndex);
            return;
        }
        catch (Exception exc)
        {
            host.CatchVoidEx("\n\n" + exc.ToString(), "Catch, Segment Duplicate ");
            return;
        }
        finally
        {
            DupliSegVoidFinish();
        }
    }
    /// <summary>
    /// Raises the undo-suppression and duplicate-in-progress flags. DupliSegVoidFinish must follow
    /// to clear them.
    /// </summary>
    public void DupliSegVoidBegin()
    {
        host.UndoNotToAdd = "yy";
        host.IfSegmentDuplicateStarted = "yy";
    }
    /// <summary>
    /// The copy keeps the original's creation text, times, comment, markers, thumbnail, check state
    /// and brushes, but takes a new SegIndexIncP from the counter. Its Count + 1 indexes are
    /// placeholders that SegmentNumberingLeftVoid replaces in the Finish step. An iiSegIndex
    /// outside -1 to Count - 1 makes the insert fail.
    /// </summary>
    public void DupliSegVoidMain(ProjectSettings ooSegment, int iiSegIndex)
    {
        var newSegment = new ProjectSettings(host) { SegTimeCreated = ooSegment.SegTimeCreated, SegIndexIncP = SegIndexIncV++, SourceFile = ooSegment.SourceFile, SourceFileKind = ooSegment.SourceFileKind, MaxDuration = ooSegment.MaxDuration, SegmentCodecSh = ooSegment.SegmentCodecSh, SourceStartTimeP = ooSegment.SourceStartTimeP, SegmentFrameWidth = ooSegment.SegmentFrameWidth, SegmentFrameHeight = ooSegment.SegmentFrameHeight, SegmentFrameRate = ooSegment.SegmentFrameRate, CutFrom = ooSegment.CutFrom, CutTo = ooSegment.CutTo, SegmentCommentString = ooSegment.SegmentCommentString, SegmentMarkerLeft = ooSegment.SegmentMarkerLeft, SegmentMarkerRight = ooSegment.SegmentMarkerRight, Thumbnail = ooSegment.Thumbnail, VisibilityTextBlockSegmentSource = ooSegment.VisibilityTextBlockSegmentSource, SegmentCheckBoxBool = ooSegment.SegmentCheckBoxBool, SegmentCheckBoxBackgroundBrush = ooSegment.SegmentCheckBoxBackgroundBrush, SegmentCommentButtonBackgroundBrush = ooSegment.SegmentCommentButtonBackgroundBrush, SegmentIndexLeft = ProjectSegmentList.Count + 1, SegmentIndexRight = ProjectSegmentList.Count + 1 };
        ProjectSegmentList.Insert(iiSegIndex + 1, newSegment);
    }
    /// <summary>
    /// Renumbers after the insert, then refreshes totals and the comment count before clearing the
    /// flags DupliSegVoidBegin raised.
    /// </summary>
    public void DupliSegVoidFinish()
    {
        SegmentNumberingLeftVoid();
        SegmentsTotalConverter();
        host.SegmentCountOfCommented_TextVoid();
        host.UndoNotToAdd = "";
        host.IfSegmentDuplicateStarted = "";
    }
}
