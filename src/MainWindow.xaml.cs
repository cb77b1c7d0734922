/*
 * Declares the main window's shared state and its constructor. The constructor builds the window,
 * starts LibVLC with four media players and restores the previous session from text files in a
 * folder under My Documents. The session file is read twice. The first pass pulls only the
 * subtitle size, because that size goes into the LibVLC options before any player exists. The
 * second pass runs after the players and menus are built and applies every other setting to
 * controls, and further tab-separated files then fill capped preset lists. Everything after
 * InitializeComponent runs in one try block, so an exception skips every later step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shell;
using System.Windows.Threading;
using Hardcodet.Wpf.TaskbarNotification;
using LibVLCSharp.Shared;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using static System.Windows.FrameworkElement;
namespace SelvaTro
{
    public partial class MainWindow
    {
        #region Defaults
        public string sss11 = "";
        public string sss22 = "";
        public string sss33 = "";
        /// <summary>
        /// Root folder for every settings and list file the constructor reads. It is built once
        /// from the user's My Documents path and created by the constructor when it is absent.
        /// </summary>
        public readonly string FolderMyDocumentsKLVC = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "KLVC_Video_Cutter");
        public string UserCurrLang = "English";
        private readonly String SsFailedToImportFile = "Failed to import . Something is wrong .";
        /// <summary>
        /// Ticks hourly once the constructor sets its interval and handler. DispatcherTimer raises
        /// Tick on the UI thread, so its handler can touch controls directly.
        /// </summary>
        DispatcherTimer TimerToRunAlways = new DispatcherTimer();
        /// <summary>
        /// These timers are created here with no interval or handler, and the constructor does not
        /// start any of them.
        /// </summary>
        DispatcherTimer TimerToRunOnlyOnce = new DispatcherTimer();
        DispatcherTimer ProgTimerA = new DispatcherTimer();
        DispatcherTimer TimerChapterA = new DispatcherTimer();
        DispatcherTimer TimerChapterB = new DispatcherTimer();
        DispatcherTimer TimerCommWinPlayPause = new DispatcherTimer();
        /// <summary>
        /// These are initial capacities only; a StringBuilder grows past them when more text is
        /// appended.
        /// </summary>
        StringBuilder sbaa = new StringBuilder(50000);
        StringBuilder sbb = new StringBuilder(1000);
        #endregion
        #region Player
        public TimeSpan DDDurationAB = TimeSpan.Zero;
        /// <summary>
        /// Like most flags in this class, this is a string rather than a bool, and empty is its
        /// starting state. Code that tests a flag must use the same marker text that is written to
        /// it, such as "", "yy" or "--".
        /// </summary>
        public string IsDraggingSlider = "";
        string MouseDownOccurredAtUpperSlider = "";
        public string IfDropTextFileIsForImporting = "";
        string IfPlayingWhenEnteringTimeSlider = "";
        string IfAudioPlayingWhenCenterWindowOpened = "";
        public string IfMediaPositionZeroAfterOpened = "";
        public string PlayAlwaysString = "";
        string PlayCheckForCloseButtonRightClickReload = "";
        public string PlayCheckForOpenNextPrevFile = "";
        string PlayCheckForOpenCenterWindows = "";
        public string MediaEndedIfPlayNextFile = "";
        public string MediaEndedIfPlayStringPrev = "";
        /// <summary>
        /// Starts at -1, which is not a valid index into any list.
        /// </summary>
        public int FileListPlayCurrentIndex = -1;
        public string pathOfOpenedFile = "";
        public string IfOpenedDurTooSmall = "";
        public string IfFileOpeningWasFailed = "";
        /// <summary>
        /// Starts as "ToOneFile", the same mode name that the MergeSegmentTypeS branch of the
        /// constructor passes for any saved value other than the two named merge modes.
        /// </summary>
        public string MergeSegmentTypeString = "ToOneFile";
        public string CutStartedCommon = "";
        public string FullScreenType = "";
        /// <summary>
        /// Default full-screen mode name. The FullScreenPrevString setting replaces it with the
        /// saved text as it stands, with no check on its content.
        /// </summary>
        public string FullScreenPrevA = "FullMinimum";
        public string FullScreenPrevIfDefault = "";
        #endregion
        #region ListsVoid
        /// <summary>
        /// The constructor fills this with the ten SaveFolderCustom menu items in order, so
        /// position n counted from 1 holds SaveFolderCustomn.
        /// </summary>
        List<MenuItem> SaveFolderMenuItemList = new List<MenuItem>(10);
        /// <summary>
        /// Saved output folders loaded from Save_Folder_Custom_List_.txt. The loader keeps at most
        /// ten entries, drops folders that no longer exist, and may insert the current folder at
        /// the front.
        /// </summary>
        List<string> SaveFolderCustomListA = new List<string>(10);
        public string SaveFolderFolderToUse = "";
        string SaveFolderListFileNoSaveAndNoLatterPart = "";
        string CheckIfSortedSaveFolderList = "";
        /// <summary>
        /// Open-file history folders. The loader accepts only existing directories, skips
        /// duplicates and stops at ten.
        /// </summary>
        List<string> OpenFileHistoryListZ = new List<string>(10);
        string OpenFileHistoryListFileNoSaveAndNoLatterPart = "";
        string CheckIfSortedOpenFileHistoryList = "";
        public int SegmentCurrentSelected = -1;
        public string PlayTheSelectedSeg = "";
        public string SegmentPlayIfOpened = "";
        string SegmentPlayLoopStr = "";
        string SegmentPlayLoopIfArrowButton = "";
        public string SegmentPlayArrowButtonIfPlayEnded = "";
        public string PlayCheckForSegmentListThumbnailMouseLeft = "";
        public string PlayCheckForSegmentListThumbnailMouseRight = "";
        public string IfSegmentDropped = "";
        public string IfSegmentDuplicateStarted = "";
        string SegSortWhere = "";
        string SegSortIfDone = "";
        public string WhereToSortForExplorerLike = "--";
        /// <summary>
        /// Undo and redo stacks of index lists for segment sorting, with a matching pair for the
        /// file list below. The constructor leaves all four empty.
        /// </summary>
        List<List<int>> lldSortSegUndo = new List<List<int>>(8);
        List<List<int>> lldSortSegRedo = new List<List<int>>(8);
        int FileClassIndexIncrV = 1;
        List<List<int>> lldSortFileUndo = new List<List<int>>(8);
        List<List<int>> lldSortFileRedo = new List<List<int>>(8);
        List<string> SegmentCommentFreqWordListZ = new List<string>(10);
        string SegmentCommentFreqWordListFileNoSaveAndNoLatterPart = "";
        string CheckIfSortedSegmentCommentFreqWordList = "";
        string IfSegCommentWinFavModified = "";
        string SegmentCommentWordPrevious = "";
        string SegmentListCheckAllByIfCommentedBool = "";
        string SegmentListCheckAllByIfUnCommentedBool = "";
        string IfFileListDropped = "";
        string FileDragOntoWhichButton = "";
        string FilterIfOn = "";
        string FileImportByFolderFileNoSaveAndNoLatterPart = "";
        public string FileImportByFolderToUse = "";
        string CheckIfSortedFileImportByFolder = "";
        List<string> FileImportByFolderListL = new List<string>(10);
        List<MenuItem> FileImportByFolderMenuItemList = new List<MenuItem>(10);
        /// <summary>
        /// Four crop preset lists kept in step. The loader adds one value to each of X, Y, W and H
        /// for every accepted line, so entry i across the four lists forms one preset. Loading
        /// stops at ten presets.
        /// </summary>
        List<int> CropPresetListX = new List<int>(4);
        List<int> CropPresetListY = new List<int>(4);
        List<int> CropPresetListW = new List<int>(4);
        List<int> CropPresetListH = new List<int>(4);
        string CropPresetListVoidFileNoSaveAndNoLatterPart = "--";
        string CheckIfSortedCropPresetList = "";
        public string CropButtonCheckIfRunning = "";
        public string CropFromWhichButton = "--";
        public string CropTypeString = "--";
        string CropCloseSourcePathTempSave = "";
        string cropMovingCheckIfStarted = "--";
        string cropMovingCheckIfMoveStarted = "--";
        /// <summary>
        /// Split presets by count, by time and by file size; the loader caps each list at five
        /// entries.
        /// </summary>
        List<int> SplitByHowManyList = new List<int>(5);
        List<TimeSpan> SplitByTimeList = new List<TimeSpan>(5);
        List<int> SplitByFileSizeList = new List<int>(5);
        string CheckIfSortedSplitByHowManyCustom = "--";
        string CheckIfSortedSplitByTimeCustom = "--";
        string CheckIfSortedSplitByFileSizeCustom = "--";
        string CheckIfSplitByHowManyListValueChanged = "--";
        string CheckIfSplitByTimeListValueChanged = "--";
        string CheckIfSplitByFileSizeListValueChanged = "--";
        #endregion
        #region Time Changed
        /// <summary>
        /// Starts as "yy". The szRemainingTimeShow setting replaces it with the opposite of the
        /// saved marker before RemainingTimeShowVoid runs.
        /// </summary>
        string RemainingTimeShowOrNot = "yy";
        public string TimeChangedRequireCurrentPosVoid = "";
        public string TimeChangedNoSeek = "";
        string TimeBoxNewValueIfLargerThanDurationAA = "";
        string TimeBoxNewValueIfLargerThanDurationBB = "";
        public string TimeBoxNewValueIfLargerThanDurationJJ = "";
        public string TimeBoxNewValueIfLargerThanDurationKK = "";
        #endregion
        #region Slider
        double SpeedSlider11 = 1.00;
        /// <summary>
        /// Both volumes start at 80. SoundVolume and Sound2Volume replace them when the session
        /// file holds a value that truncates to a whole number of zero or more.
        /// </summary>
        int VolValueOne = 80;
        int VolValueTwo = 80;
        #endregion
        #region PreviewSize
        string PreviewMoveStarted = "";
        List<int> PreviewCustomWidthList = new List<int>(4);
        /// <summary>
        /// Width-height pairs are kept in two parallel lists. A takes the first number of each line
        /// and B the second, and the loader stops at ten pairs.
        /// </summary>
        List<int> PreviewCustomBothListA = new List<int>(8);
        List<int> PreviewCustomBothListB = new List<int>(8);
        string CheckIfSortedPreviewCustomMenusWidth = "";
        string CheckIfSortedPreviewCustomMenusBoth = "";
        string PreviewCustomVoidFileNoSaveAndNoLatterPart = "--";
        #endregion
        #region Bookmark
        List<double> BookmarkListMargin = new List<double>(16);
        List<double> BookmarkListTime = new List<double>(16);
        public List<string> BooHistoryPath = new List<string>(16);
        List<List<string>> BooHistoryComm = new List<List<string>>(16);
        List<List<string>> BooHistoryCreatedTime = new List<List<string>>(16);
        List<List<double>> BooHistoryTime = new List<List<double>>(16);
        /// <summary>
        /// Starts as "--". The szIfNotFirstImportBookmark setting overwrites it with whatever text
        /// the session file holds.
        /// </summary>
        string IfNotFirstForImportBookmark = "--";
        string CheckIfBookmarkFavoriteModified = "";
        string BookmarkTimeModifiedAtInputBox = "";
        #endregion
        #region SRTWin
        List<string> SRTWinFavoriteListA = new List<string>(4);
        string SRTWinFavoriteListFileNoSaveAndNoLatterPart = "";
        string SRTWinFavoriteFileIfimported = "";
        #endregion
        #region Tray
        string CheckIfTrayIconCreated = "--";
        #endregion
        #region Segment
        /// <summary>
        /// Set to "FinishA" right after InitializeComponent and to "FinishZ" in the constructor's
        /// finally block. It therefore reaches "FinishZ" even when initialization throws partway.
        /// </summary>
        public string WindowLoadCompleted = "";
        public long TimeSpanMaxModified = 22337203685477;
        public string SegAddedAtOpening = "";
        TimeSpan SpeedAtFileNameCutFrom = TimeSpan.FromSeconds(-1);
        double SpeedAtFileNameSpeed = -1.0d;
        #endregion
        #region Chapter
        public int ChapCount = 999;
        int ChapterCurrIndex = -1;
        string ssTempForAutoPlay = "";
        #endregion
        #region OpenURL
        string RotatePrevFile = "";
        string ChapTitleShowOn = "yy";
        string OpenURLSsPath = "";
        string OpenURLSsIfNewSeg = "";
        string OpenURLSsFromWhere = "";
        string IfMakeNewSegURL = "yy";
        string OpeningStartedURL = "";
        #endregion
        #region Undo
        public string UndoIsRunning = "";
        public string RedoIsRunning = "";
        public string UndoNotToAdd = "";
        public int UndoLimitMax = 1000000;
        /// <summary>
        /// Both default to 1000. The UndoDisplayMax setting can raise them together to any parsed
        /// value of 1000 or more, but it never sets them below 1000.
        /// </summary>
        public int NotToAddMaxFileList = 1000;
        public int UndoLogDisplayMax = 1000;
        public List<string> UndoListO = new List<string>(16);
        public List<string> RedoListO = new List<string>(8);
        public List<double> BooUndoCurTime = new List<double>(8);
        public List<string> BooUndoCreaTime = new List<string>(8);
        public List<string> BooUndoComm = new List<string>(8);
        public List<double> BooRedoCurTime = new List<double>(4);
        public List<int> IncIndexOfDeletedSeg = new List<int>(16);
        #endregion
        #region SpeedSep
        string SpeedFromWhere = "";
        string MouseIsOnSepSpeed = "";
        #endregion
        #region SegmentComment
        string IfSegCommWinOpenedBefore = "";
        string CommFindText = "";
        string SegCommButtonIfRightClicked = "";
        #endregion
        #region FileInfo
        string FiiPath = "";
        string FiiKind = "";
        string FiiCodecSh = "";
        string FiiCodecLo = "";
        TimeSpan FiiStartTime = TimeSpan.FromSeconds(0);
        string FiiLastWords = "";
        string FiiLastForSort = "";
        string FiiIsChecked = "";
        string FiiTimeCreated = "";
        string FiiTimeModified = "";
        #endregion
        #region Bookmark
        string JumpCustomModifiedByWheel = "";
        int BooIndexCurrent = -1;
        int BooIndexIncV = 1;
        string BooWinMoveButtonClicked = "";
        string IfBooRemoved = "";
        string BooTextBoxEntered = "";
        int BooJumpButtonIndex = -1;
        #endregion
        #region VlcCommWindow
        string IfVlcVisibleDoneMe = "";
        #endregion
        /// <summary>
        /// The order of steps matters. The view model must exist before InitializeComponent so that
        /// XAML bindings find their DataContext. Core.Initialize must run before any LibVLC is
        /// constructed. The saved subtitle size must be known before LibVLC is constructed, because
        /// it is passed as a startup option.
        /// </summary>
        public MainWindow()
        {
            // DataContext is assigned before InitializeComponent, so bindings declared in XAML
            // resolve against this MainWindowVM as soon as the elements are created. vppp is also
            // built here, before any control exists.
            DataContext = vooo = new MainWindowVM(this);
            vppp = new MainWindowVP(this);
            InitializeComponent();
            WindowLoadCompleted = "FinishA";
            // One try block covers all later setup. For example, if reading the session file
            // throws, libVLC and the four players are never assigned, and no settings, lists or
            // tray icon are applied.
            try
            {
                #region Init Player
                // Loads the native LibVLC libraries. LibVLCSharp requires this before the first
                // LibVLC instance is constructed further down.
                LibVLCSharp.Shared.Core.Initialize();
                // The English name of a Korean culture begins with "Korean", for example "Korean
                // (Korea)". Any such culture switches UserCurrLang and sets the view model's
                // subtitle time default to 20.
                if (CultureInfo.CurrentCulture.EnglishName.StartsWith("Korean") == true)
                {
                    UserCurrLang = "Korean";
                    vooo.srtTimeDefaultValA = 20;
                }
                // The value and the reset default are both read from the view model after the
                // culture check. The SRTWindowStayTime session setting may later replace the value
                // but never the default.
                SRTWindowInputBoxStayTime.Value = vooo.SrtTimeDefaultValO;
                SRTWindowInputBoxStayTime.DefaultValue = vooo.SrtTimeDefaultValO;
                // Starts here with an hourly interval, and nothing in the constructor stops it.
                TimerToRunAlways.Interval = TimeSpan.FromMinutes(60);
                TimerToRunAlways.Tick += TimerToRunAlways_MemoryCheck;
                TimerToRunAlways.Start();
                // The tooltips show the start date in the current culture's short date form. The
                // text shows the start time in 12-hour form with an invariant AM/PM marker, so
                // 15:07:09 becomes "03:07:09 PM".
                this.ProgramStartTimeTextTitle.ToolTip = " " + DateTime.Now.ToShortDateString() + " ";
                this.ProgramStartTimeTextBlock.ToolTip = " " + DateTime.Now.ToShortDateString() + " ";
                this.ProgramStartTimeTextBlock.Text = DateTime.Now.ToString("hh:mm:ss tt", CultureInfo.InvariantCulture);
                // Creates the root folder on first run so that later writes have a parent. Each
                // read below still checks for its own file.
                if (Directory.Exists(FolderMyDocumentsKLVC) == false)
                    Directory.CreateDirectory(FolderMyDocumentsKLVC);
                // Session file format: one setting per line, tab-separated, with the key in field
                // 1 and the value in field 3. Fields 0 and 2 are not read here.
                string PathIni = Path.Combine(FolderMyDocumentsKLVC, "Setting__Follow_Previous_Session.txt");
                string[] LinesIni = null;
                // Default relative font size for LibVLC. It is kept when the session file is
                // absent, has no SubtitleOpenFontSize line, or that line's value is not an
                // integer.
                int subtitleFontSizeForCommand = 16;
                if (File.Exists(PathIni) == true)
                {
                    LinesIni = File.ReadAllLines(PathIni);
                    // First pass: only the subtitle size is needed before LibVLC exists. The loop
                    // stops at the first SubtitleOpenFontSize line whether or not its value
                    // parses.
                    for (int k = 0; k < LinesIni.Length; k++)
                    {
                        // Lines are split on tabs only, so a value that itself contains a tab is
                        // cut at that tab.
                        string[] sltlist = LinesIni[k].Split('\t');
                        if (sltlist.Length < 4)
                            continue;
                        // Keys are matched by prefix, so a key that starts with
                        // SubtitleOpenFontSize and carries extra characters also matches.
                        if (sltlist[1].StartsWith("SubtitleOpenFontSize") == true)
                        {
                            if (int.TryParse(sltlist[3], out int vvo) == false)
                                break;
                            // Negative values and values above the box's maximum fall back to the
                            // box default. Zero passes this check and is handled separately below.
                            if (vvo < 0 || vvo > SubtitleOpenSetInputBox.Maximum)
                                vvo = (int)SubtitleOpenSetInputBox.DefaultValue;
                            // The box receives the checked value, while the LibVLC option is
                            // derived from it by the formula below.
                            SubtitleOpenSetInputBox.Value = vvo;
                            // Moves the option opposite to the box value around 16: result = 16 +
                            // default − value. For example, a box default of 16 and a saved 20
                            // give 16 + 16 − 20 = 12. LibVLC's relative font size divides the
                            // video height, so a smaller number means larger text.
                            subtitleFontSizeForCommand = subtitleFontSizeForCommand + (int)SubtitleOpenSetInputBox.DefaultValue - vvo;
                            // A saved zero sets 10000. Used as a divisor of the video height, this
                            // makes subtitle text vanishingly small.
                            if (vvo == 0)
                                subtitleFontSizeForCommand = 10000;
                            break;
                        }
                    }
                }
                vlcVieww.Visibility = Visibility.Hidden;
                vlcViewB.Visibility = Visibility.Hidden;
                // One LibVLC instance serves all four players, with no video window decorations,
                // quiet logging and the subtitle size computed above. Options are fixed when
                // LibVLC is constructed, so a later size change would need a new instance.
                libVLC = new LibVLCSharp.Shared.LibVLC(
                    "--no-video-deco",
                    "--quiet",
                    $"--freetype-rel-fontsize={subtitleFontSizeForCommand}"
                    );
                // The four players share one LibVLC and are each bound to their own view. Only
                // mmkk and mmbb get event handlers here.
                mmkk = new LibVLCSharp.Shared.MediaPlayer(libVLC);
                mmbb = new LibVLCSharp.Shared.MediaPlayer(libVLC);
                mmcb = new LibVLCSharp.Shared.MediaPlayer(libVLC);
                mmcc = new LibVLCSharp.Shared.MediaPlayer(libVLC);
                vlcVieww.MediaPlayer = mmkk;
                vlcViewB.MediaPlayer = mmbb;
                VlcCommWinBooView.MediaPlayer = mmcb;
                VlcCommWinSegView.MediaPlayer = mmcc;
                // LibVLC raises these events on its own threads, not on the WPF dispatcher, so the
                // handlers must marshal before touching controls.
                mmkk.TimeChanged += mmkk_TimeChanged;
                mmkk.ChapterChanged += mmkk_ChapterChanged;
                mmkk.EndReached += mmkk_MediaEndReached;
                mmkk.EncounteredError += mmkk_MediaEncounteredError;
                mmbb.TimeChanged += mmbb_TimeChanged;
                // These three overlays start collapsed, so they take no layout space until other
                // code shows them.
                cropCanvas.Visibility = Visibility.Collapsed;
                ImageMusicGrid.Visibility = Visibility.Collapsed;
                OpenedFileIsInvalidTextGrid.Visibility = Visibility.Collapsed;
                // A NaN width means Auto in WPF, so each floating tip sizes itself to its content.
                floatingTipForTimeSliderRoot.Width = Double.NaN;
                floatingTipForBookmarkRoot.Width = Double.NaN;
                // Subfolder for the numbered quick-use list files. It is joined with a backslash,
                // so the path assumes Windows separators.
                String FolderListV = FolderMyDocumentsKLVC + "\\Lists";
                // Runs only when Lists does not yet exist. Numbered files with these names found
                // in the root folder are moved into Lists once. After Lists exists this block
                // never runs again, so files placed in the root later stay there.
                if (Directory.Exists(FolderListV) == false)
                {
                    Directory.CreateDirectory(FolderListV);
                    {
                        // Same path as FolderMyDocumentsKLVC, rebuilt from My Documents. Slots 1
                        // to 7 are checked, and each file is moved only if it is present.
                        String FolderListTempPre = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "KLVC_Video_Cutter") + "\\Time_Stamp_for_Quick_Use";
                        String FolderListTempPos = FolderListV + "\\Time_Stamp_for_Quick_Use";
                        // File.Move throws when the target exists, but Lists was created empty
                        // just above, so no move here can collide. A missing slot is simply
                        // skipped.
                        if (File.Exists(FolderListTempPre + "_1_.txt") == true)
                            File.Move(FolderListTempPre + "_1_.txt", FolderListTempPos + "_1_.txt");
                        if (File.Exists(FolderListTempPre + "_2_.txt") == true)
                            File.Move(FolderListTempPre + "_2_.txt", FolderListTempPos + "_2_.txt");
                        if (File.Exists(FolderListTempPre + "_3_.txt") == true)
                            File.Move(FolderListTempPre + "_3_.txt", FolderListTempPos + "_3_.txt");
                        if (File.Exists(FolderListTempPre + "_4_.txt") == true)
                            File.Move(FolderListTempPre + "_4_.txt", FolderListTempPos + "_4_.txt");
                        if (File.Exists(FolderListTempPre + "_5_.txt") == true)
                            File.Move(FolderListTempPre + "_5_.txt", FolderListTempPos + "_5_.txt");
                        if (File.Exists(FolderListTempPre + "_6_.txt") == true)
                            File.Move(FolderListTempPre + "_6_.txt", FolderListTempPos + "_6_.txt");
                        if (File.Exists(FolderListTempPre + "_7_.txt") == true)
                            File.Move(FolderListTempPre + "_7_.txt", FolderListTempPos + "_7_.txt");
                    }
                    {
                        // File lists use slots 1 to 5, fewer than the seven slots used for time
                        // stamps and bookmarks.
                        String FolderListFilePre = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "KLVC_Video_Cutter") + "\\File_List_for_Quick_Use";
                        String FolderListFilePos = FolderListV + "\\File_List_for_Quick_Use";
                        if (File.Exists(FolderListFilePre + "_1_.txt") == true)
                            File.Move(FolderListFilePre + "_1_.txt", FolderListFilePos + "_1_.txt");
                        if (File.Exists(FolderListFilePre + "_2_.txt") == true)
                            File.Move(FolderListFilePre + "_2_.txt", FolderListFilePos + "_2_.txt");
                        if (File.Exists(FolderListFilePre + "_3_.txt") == true)
                            File.Move(FolderListFilePre + "_3_.txt", FolderListFilePos + "_3_.txt");
                        if (File.Exists(FolderListFilePre + "_4_.txt") == true)
                            File.Move(FolderListFilePre + "_4_.txt", FolderListFilePos + "_4_.txt");
                        if (File.Exists(FolderListFilePre + "_5_.txt") == true)
                            File.Move(FolderListFilePre + "_5_.txt", FolderListFilePos + "_5_.txt");
                    }
                    {
                        // Bookmark favorites use slots 1 to 7, moved under the same rules as the
                        // time-stamp files.
                        String FolderListBooPre = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "KLVC_Video_Cutter") + "\\Bookmark_Favorite_for_Quick_Use";
                        String FolderListBooPos = FolderListV + "\\Bookmark_Favorite_for_Quick_Use";
                        if (File.Exists(FolderListBooPre + "_1_.txt") == true)
                            File.Move(FolderListBooPre + "_1_.txt", FolderListBooPos + "_1_.txt");
                        if (File.Exists(FolderListBooPre + "_2_.txt") == true)
                            File.Move(FolderListBooPre + "_2_.txt", FolderListBooPos + "_2_.txt");
                        if (File.Exists(FolderListBooPre + "_3_.txt") == true)
                            File.Move(FolderListBooPre + "_3_.txt", FolderListBooPos + "_3_.txt");
                        if (File.Exists(FolderListBooPre + "_4_.txt") == true)
                            File.Move(FolderListBooPre + "_4_.txt", FolderListBooPos + "_4_.txt");
                        if (File.Exists(FolderListBooPre + "_5_.txt") == true)
                            File.Move(FolderListBooPre + "_5_.txt", FolderListBooPos + "_5_.txt");
                        if (File.Exists(FolderListBooPre + "_6_.txt") == true)
                            File.Move(FolderListBooPre + "_6_.txt", FolderListBooPos + "_6_.txt");
                        if (File.Exists(FolderListBooPre + "_7_.txt") == true)
                            File.Move(FolderListBooPre + "_7_.txt", FolderListBooPos + "_7_.txt");
                    }
                }
                #endregion
                // Ten save-folder menu items in display order, added before the saved folder list
                // is read further down.
                MenuItem[] vlist1 = { SaveFolderCustom1, SaveFolderCustom2, SaveFolderCustom3, SaveFolderCustom4, SaveFolderCustom5, SaveFolderCustom6, SaveFolderCustom7, SaveFolderCustom8, SaveFolderCustom9, SaveFolderCustom10 };
                SaveFolderMenuItemList.AddRange(vlist1);
                // Same ten-item pattern for the import-folder menus. The list is filled before the
                // import-folder file is loaded near the end of the constructor.
                MenuItem[] vlist2 = { FileImportByFolderMenu1m, FileImportByFolderMenu2m, FileImportByFolderMenu3m, FileImportByFolderMenu4m, FileImportByFolderMenu5m, FileImportByFolderMenu6m, FileImportByFolderMenu7m,
  FileImportByFolderMenu8m, FileImportByFolderMenu9m, FileImportByFolderMenu10m };
                FileImportByFolderMenuItemList.AddRange(vlist2);
                // Checked by default, so a session file without PreviewCheckBoxString keeps the
                // preview on. The preview-size branch below reads this state, so the checkbox line
                // must come before the size line in the file to affect it.
                PreviewCheckBoxOO.IsChecked = true;
                #region Ini Toggle
                // Second pass over the same lines, now that the players, menus and default
                // checkbox state exist. Each line hits at most one branch, unknown keys are
                // ignored, and a key that appears twice ends with its later value.
                if (File.Exists(PathIni) == true)
                {
                    for (int k = 0; k < LinesIni.Length; k++)
                    {
                        string[] sltlist = LinesIni[k].Split('\t');
                        if (sltlist.Length < 4)
                            continue;
                        if (sltlist[1].StartsWith("FullScreenPrevString") == true)
                        {
                            // Stored as read with no validation; FullScreenPrevIfDefault below is
                            // handled the same way.
                            FullScreenPrevA = sltlist[3];
                        }
                        else if (sltlist[1].StartsWith("FullScreenPrevDefaultString") == true)
                        {
                            FullScreenPrevIfDefault = sltlist[3];
                        }
                        else if (sltlist[1].StartsWith("FullScreenDoubleClickString") == true)
                        {
                            // Only the exact strings "True" and "False" change the toggle, and any
                            // other text leaves its XAML default. Most plain toggle branches below
                            // follow this same rule.
                            if (sltlist[3] == "True")
                                FullScreenDoubleClickToggle.IsOn = true;
                            if (sltlist[3] == "False")
                                FullScreenDoubleClickToggle.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("PreviewCheckBoxString") == true)
                        {
                            // Only "False" turns the preview off. Any other value, including an
                            // empty one, checks the box again.
                            if (sltlist[3] == "False")
                            {
                                PreviewCheckBoxOO.IsChecked = false;
                                PreviewNoPreview();
                            }
                            else
                                PreviewCheckBoxOO.IsChecked = true;
                        }
                        else if (sltlist[1].StartsWith("PreviewSizeSettingCustomBoth") == true && sltlist.Length >= 7)
                        {
                            // Width comes from field 3 and height from field 6, so the key needs a
                            // line of at least seven fields. A shorter line matches no other
                            // branch and is ignored.
                            bool t1 = int.TryParse(sltlist[3], out int cir1);
                            bool t2 = int.TryParse(sltlist[6], out int cir2);
                            if (t1 == true && t2 == true)
                            {
                                vooo.PreviewSizeCurrentWidth = cir1;
                                vooo.PreviewSizeCurrentHeight = cir2;
                                if (PreviewCheckBoxOO.IsChecked == true)
                                {
                                    // A width of zero or less is replaced through
                                    // PreviewSizeSettingVoid(200). The parsed height has already
                                    // been stored on the view model regardless.
                                    if (cir1 <= 0)
                                        PreviewSizeSettingVoid(200);
                                    else
                                        PreviewSizeCurrentToApply();
                                }
                                else
                                    PreviewNoPreview();
                            }
                            else
                            {
                                // Unparsable numbers leave the view model's size untouched. The
                                // fallback of 200 applies only while the preview is on.
                                if (PreviewCheckBoxOO.IsChecked == true)
                                    PreviewSizeSettingVoid(200);
                                else
                                    PreviewNoPreview();
                            }
                        }
                        else if (sltlist[1].StartsWith("SaveFolderCustomPath") == true)
                        {
                            // The path is taken only if the folder still exists. Otherwise
                            // SaveFolderFolderToUse stays empty, which the save-folder list loader
                            // further down treats as having no current folder.
                            if (string.IsNullOrWhiteSpace(sltlist[3]) == false && Directory.Exists(sltlist[3]) == true)
                            {
                                SaveFolderFolderToUse = sltlist[3];
                                SaveFolderButtonHeaderVoid(SaveFolderFolderToUse);
                            }
                        }
                        else if (sltlist[1].StartsWith("SaveFolderIfToggleChecked") == true)
                        {
                            if (sltlist[3] == "True")
                                SaveFolderToggleButton.IsOn = true;
                            if (sltlist[3] == "False")
                                SaveFolderToggleButton.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("ToggleSettingWinFileName") == true)
                        {
                            if (sltlist[3] == "True")
                                ToggleFileNaming.IsOn = true;
                            if (sltlist[3] == "False")
                                ToggleFileNaming.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("szHardwareDecodeToggle") == true)
                        {
                            // Unlike the plain toggles, this one also pushes the choice to mmkk
                            // and mmbb. mmcb and mmcc are left as they were created.
                            if (sltlist[3] == "True")
                            {
                                ToggleHardwareDecode.IsOn = true;
                                mmkk.EnableHardwareDecoding = true;
                                mmbb.EnableHardwareDecoding = true;
                            }
                            if (sltlist[3] == "False")
                            {
                                ToggleHardwareDecode.IsOn = false;
                                mmkk.EnableHardwareDecoding = false;
                                mmbb.EnableHardwareDecoding = false;
                            }
                        }
                        else if (sltlist[1].StartsWith("szPlayAfterDragToggle") == true)
                        {
                            if (sltlist[3] == "True")
                                TogglePlayAfterDrag.IsOn = true;
                            if (sltlist[3] == "False")
                                TogglePlayAfterDrag.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("ToggleAutoPlayWhenEndedS") == true)
                        {
                            if (sltlist[3] == "True")
                                ToggleAutoPlayNext.IsOn = true;
                            if (sltlist[3] == "False")
                                ToggleAutoPlayNext.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("SubtitleEmbeddedText") == true)
                        {
                            // Index 1, "Show the window", is refused here, although the chapter
                            // branch below accepts it. Refused, unparsable or out-of-range values
                            // fall back to index 2. For example, "1" or "9" shows "Import as
                            // bookmarks", while "3" shows "Import as segments".
                            List<String> vvtemp = new List<String> { "What to do ?", "Show the window", "Import as bookmarks", "Import as segments", "Import as both", "Do nothing" };
                            if (int.TryParse(sltlist[3], out int vvo) == true && vvo != 1 && vvo >= 0 && vvo <= (vvtemp.Count - 1))
                                SubtitleOpenSetMenuHeader.Text = vvtemp[vvo];
                            else
                                SubtitleOpenSetMenuHeader.Text = vvtemp[2];
                        }
                        else if (sltlist[1].StartsWith("ChapterEmbeddedText") == true)
                        {
                            List<String> vvtemp = new List<String> { "What to do ?", "Show the window", "Import as bookmarks", "Import as segments", "Import as both", "Do nothing" };
                            // Accepts any index from 0 to 5. For example, "1" shows "Show the
                            // window", while "-1" falls back to "Import as bookmarks".
                            if (int.TryParse(sltlist[3], out int vvo) == true && vvo >= 0 && vvo <= (vvtemp.Count - 1))
                                ChapterEmbeddedSetMenuHeader.Text = vvtemp[vvo];
                            else
                                ChapterEmbeddedSetMenuHeader.Text = vvtemp[2];
                        }
                        else if (sltlist[1].StartsWith("ChapterTitleDisplayToggle") == true)
                        {
                            if (sltlist[3] == "True")
                                ToggleChapterTitleDisplay.IsOn = true;
                            if (sltlist[3] == "False")
                                ToggleChapterTitleDisplay.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("UndoDisplayMax") == true)
                        {
                            // Only values of 1000 or more are accepted, and both limits take the
                            // same value.
                            if (int.TryParse(sltlist[3], out int vvp) == true && vvp >= 1000)
                            {
                                NotToAddMaxFileList = vvp;
                                UndoLogDisplayMax = vvp;
                            }
                        }
                        else if (sltlist[1].StartsWith("szAddNewSegmentToggle") == true)
                        {
                            // The exact-text check narrows bool.TryParse, which on its own would
                            // also accept other casings such as "true".
                            if ((sltlist[3] == "True" || sltlist[3] == "False") && (bool.TryParse(sltlist[3], out bool vvq) == true))
                                ToggleAddNewSegmentAfterDrag.IsOn = vvq;
                        }
                        else if (sltlist[1].StartsWith("MergeToggleButton") == true)
                        {
                            if (sltlist[3] == "True")
                                ToggleMerge.IsOn = true;
                            if (sltlist[3] == "False")
                                ToggleMerge.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("MergeSegmentTypeS") == true)
                        {
                            // Any value other than MergeByComment or MergeBySource, including an empty one,
                            // selects merging to one file.
                            if (sltlist[3] == "MergeByComment")
                                MergeSegmentMenuClickedVoid("Mer-Comm", "MergeByComment", 2);
                            else if (sltlist[3] == "MergeBySource")
                                MergeSegmentMenuClickedVoid("Mer-Sour", "MergeBySource", 3);
                            else
                                MergeSegmentMenuClickedVoid("", "ToOneFile", 1);
                        }
                        else if (sltlist[1].StartsWith("VideoScreenUpperButtons") == true && sltlist[3] == "Hidden")
                        {
                            // Only "Hidden" acts here: panel B is shown and panel A hidden. Any
                            // other value keeps the XAML state of both panels.
                            VideoScreen_BottomButtons_UpperPanel_SubRootB.Visibility = Visibility.Visible;
                            VideoScreen_BottomButtons_UpperPanel_SubRootA.Visibility = Visibility.Hidden;
                        }
                        else if (sltlist[1].StartsWith("MergeInfoSaveSegment") == true && sltlist[3] == "True")
                        {
                            // This toggle and the three after it can only be switched on from the
                            // file. A missing line or any value but "True" leaves the XAML
                            // default.
                            MergeInfoSaveSegmentToggleButton.IsOn = true;
                        }
                        else if (sltlist[1].StartsWith("MergeInfoSaveFileList") == true && sltlist[3] == "True")
                        {
                            MergeInfoSave_File_ToggleButton.IsOn = true;
                        }
                        else if (sltlist[1].StartsWith("ChapterAddAtSegment") == true && sltlist[3] == "True")
                        {
                            ChapterAdd_Seg_ToggleButton.IsOn = true;
                        }
                        else if (sltlist[1].StartsWith("ChapterAddAtFileList") == true && sltlist[3] == "True")
                        {
                            ChapterAdd_File_ToggleButton.IsOn = true;
                        }
                        else if (sltlist[1].StartsWith("SeparatorSegmentToggle") == true)
                        {
                            if (sltlist[3] == "True")
                                SeparatorSegmentToggleButton.IsOn = true;
                            if (sltlist[3] == "False")
                                SeparatorSegmentToggleButton.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("SeparatorCutExactToggl") == true)
                        {
                            if (sltlist[3] == "True")
                                ToggleSeparatorButtonIfCutExactly.IsOn = true;
                            if (sltlist[3] == "False")
                                ToggleSeparatorButtonIfCutExactly.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("SeparatorMuteToggle") == true)
                        {
                            if (sltlist[3] == "True")
                                ToggleSeparatorButtonMute.IsOn = true;
                            if (sltlist[3] == "False")
                                ToggleSeparatorButtonMute.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("SeparatorSpeedToggle") == true)
                        {
                            if (sltlist[3] == "True")
                                ToggleSeparatorButtonIfSpeedRate.IsOn = true;
                            if (sltlist[3] == "False")
                                ToggleSeparatorButtonIfSpeedRate.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("SeparatorSpeedValue") == true)
                        {
                            // Speeds below 0.03 and unparsable text keep the box's current value.
                            // Parsing uses the current culture, so the decimal separator in the
                            // file must match that culture.
                            if (double.TryParse(sltlist[3], out double voo1) == true && voo1 >= 0.03)
                                SeparatorButtonSpeedRateInputBox.Value = voo1;
                        }
                        else if (sltlist[1].StartsWith("SeparatorSegmentTime") == true)
                        {
                            if (String.IsNullOrWhiteSpace(sltlist[3]) == false)
                            {
                                // Expects "start - end". Only a start of 0 with one of six fixed
                                // ends selects a preset. For example, "0 - 2000" picks preset 3
                                // with bounds 0 and 2000, while "0 - 1500" or "100 - 500" changes
                                // nothing.
                                var time = sltlist[3].Split(" - ");
                                if (time.Length >= 2)
                                {
                                    bool tta = double.TryParse(time[0], out double cinA);
                                    bool ttb = double.TryParse(time[1], out double cinB);
                                    if (tta == true && ttb == true && cinA == 0)
                                    {
                                        if (cinB == 500)
                                            SeparatorSegmentDefaultClickedVoid(1, 0, 500, "", "");
                                        else if (cinB == 1000)
                                            SeparatorSegmentDefaultClickedVoid(2, 0, 1000, "", "");
                                        else if (cinB == 2000)
                                            SeparatorSegmentDefaultClickedVoid(3, 0, 2000, "", "");
                                        else if (cinB == 3000)
                                            SeparatorSegmentDefaultClickedVoid(4, 0, 3000, "", "");
                                        else if (cinB == 4000)
                                            SeparatorSegmentDefaultClickedVoid(5, 0, 4000, "", "");
                                        else if (cinB == 5000)
                                            SeparatorSegmentDefaultClickedVoid(6, 0, 5000, "", "");
                                    }
                                }
                            }
                        }
                        else if (sltlist[1].StartsWith("SeparatorFileToggle") == true)
                        {
                            if (sltlist[3] == "True")
                                FileList_Merge_Separator_ToggleButton.IsOn = true;
                            if (sltlist[3] == "False")
                                FileList_Merge_Separator_ToggleButton.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("ThumbnailSettingToggle") == true)
                        {
                            // Only "False" acts here, so the file can switch this toggle off but
                            // never on.
                            if (sltlist[3] == "False")
                                ToggleSegmentThumbnailSet.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("ThumbnailSettingSegmentMax") == true)
                        {
                            // The thumbnail numbers go into their boxes as parsed, with no range
                            // check in this code.
                            if (int.TryParse(sltlist[3], out int tOut) == true)
                                SettingThumbnailDisplaySegMax.Value = tOut;
                        }
                        else if (sltlist[1].StartsWith("ThumbnailSettingVideoWidth") == true || sltlist[1].StartsWith("ThumbnailSettingWidth") == true)
                        {
                            // This setting and the two below it each accept two key prefixes, a
                            // longer and a shorter one, so a line written with either spelling is
                            // read.
                            if (int.TryParse(sltlist[3], out int tOut) == true)
                                SettingThumbnailDisplayVideoWidth.Value = tOut;
                        }
                        else if (sltlist[1].StartsWith("ThumbnailSettingVideoHeight") == true || sltlist[1].StartsWith("ThumbnailSettingHeight") == true)
                        {
                            if (int.TryParse(sltlist[3], out int tOut) == true)
                                SettingThumbnailDisplayVideoHeight.Value = tOut;
                        }
                        else if (sltlist[1].StartsWith("ThumbnailSettingVideoFrameRate") == true || sltlist[1].StartsWith("ThumbnailSettingFrameR") == true)
                        {
                            if (int.TryParse(sltlist[3], out int tOut) == true)
                                SettingThumbnailDisplayFrameRate.Value = tOut;
                        }
                        else if (sltlist[1].StartsWith("RemoveAllSegIntBoxS") == true)
                        {
                            if (int.TryParse(sltlist[3], out int vvr) == true && vvr >= 0)
                                RemoveAllSegmentIntegerBox.Value = vvr;
                        }
                        else if (sltlist[1].StartsWith("GridSplitterColumnDefA") == true)
                        {
                            // A failed parse leaves 0, which the floor raises to 99. For example,
                            // "abc" and "50" both become 99, while "300" stays 300. These are star
                            // weights, so only their ratio to column 1 matters.
                            double tempGridWidthA;
                            double.TryParse(sltlist[3], out tempGridWidthA);
                            if (tempGridWidthA < 99)
                                tempGridWidthA = 99;
                            MediaAndListBox.ColumnDefinitions[0].Width = new GridLength(tempGridWidthA, GridUnitType.Star);
                        }
                        else if (sltlist[1].StartsWith("GridSplitterColumnDefB") == true)
                        {
                            // Column 1 only has to be positive, so 0 or a bad value becomes 1.
                            // With column 0 at 300 and column 1 at 100, column 0 gets three
                            // quarters of the width.
                            double tempGridWidthB;
                            double.TryParse(sltlist[3], out tempGridWidthB);
                            if (tempGridWidthB <= 0)
                                tempGridWidthB = 1;
                            MediaAndListBox.ColumnDefinitions[1].Width = new GridLength(tempGridWidthB, GridUnitType.Star);
                        }
                        else if (sltlist[1].StartsWith("GridViewColumnFileNameWidth") == true)
                        {
                            // Negative widths are refused, but zero is allowed and leaves the
                            // column with no visible width.
                            if (double.TryParse(sltlist[3], out double voo1) == true && voo1 >= 0)
                                GridViewColumnFileName.Width = voo1;
                        }
                        else if (sltlist[1].StartsWith("CodecColumnFillToggle") == true)
                        {
                            if (sltlist[3] == "True")
                                ToggleCodecColumnFill.IsOn = true;
                        }
                        else if (sltlist[1].StartsWith("GridSplitterCutResultRowDefA") == true)
                        {
                            // Same floor of 99 and star weighting as the column splitter above,
                            // applied here to the result list's rows.
                            double tempGridHeightCutResultA;
                            double.TryParse(sltlist[3], out tempGridHeightCutResultA);
                            if (tempGridHeightCutResultA < 99)
                                tempGridHeightCutResultA = 99;
                            ListView.RowDefinitions[0].Height = new GridLength(tempGridHeightCutResultA, GridUnitType.Star);
                        }
                        else if (sltlist[1].StartsWith("GridSplitterCutResultRowDefB") == true)
                        {
                            double tempGridHeightCutResultB;
                            double.TryParse(sltlist[3], out tempGridHeightCutResultB);
                            if (tempGridHeightCutResultB <= 0)
                                tempGridHeightCutResultB = 1;
                            ListView.RowDefinitions[1].Height = new GridLength(tempGridHeightCutResultB, GridUnitType.Star);
                        }
                        else if (sltlist[1].StartsWith("CutResultColumnNameWidth") == true)
                        {
                            if (double.TryParse(sltlist[3], out double voo3) == true && voo3 >= 0)
                                CutResultColumnFileName.Width = voo3;
                        }
                        else if (sltlist[1].StartsWith("SplitSizePrevSessionByHowMany") == true)
                        {
                            // The three split boxes take any value of zero or more.
                            // TimeSpan.TryParse accepts forms such as "00:05:00" or "1.02:00:00".
                            if (int.TryParse(sltlist[3], out int vvx) == true && vvx >= 0)
                                textBoxSplitByHowMany.Value = vvx;
                        }
                        else if (sltlist[1].StartsWith("SplitSizePrevSessionByTime") == true)
                        {
                            if (TimeSpan.TryParse(sltlist[3], out TimeSpan vvz) == true && vvz >= TimeSpan.Zero)
                                textBoxSplitByTime.Value = vvz;
                        }
                        else if (sltlist[1].StartsWith("SplitSizePrevSessionByFileSize") == true)
                        {
                            if (int.TryParse(sltlist[3], out int vwa) == true && vwa >= 0)
                                textBoxSplitByFileSize.Value = vwa;
                        }
                        else if (sltlist[1].StartsWith("FileImportByFolderPath") == true)
                        {
                            // The folder is kept only if it still exists. It then decides which
                            // import-folder entry is marked as current when that list loads
                            // further down.
                            if (string.IsNullOrWhiteSpace(sltlist[3]) == false && Directory.Exists(sltlist[3]) == true)
                                FileImportByFolderToUse = sltlist[3];
                        }
                        else if (sltlist[1].StartsWith("FileImportIncludeSsAnyFile") == true && sltlist[3] == "True")
                        {
                            // Turning on "any file" hides the audio and image toggles. Lines for
                            // those keys still set their state while they are hidden.
                            ToggleFileImportIncludeAnyFile.IsOn = true;
                            ToggleFileImportIncludeAudio.Visibility = Visibility.Collapsed;
                            ToggleFileImportIncludeImage.Visibility = Visibility.Collapsed;
                        }
                        else if (sltlist[1].StartsWith("FileImportIncludeSsAudio") == true)
                        {
                            if (sltlist[3] == "True")
                                ToggleFileImportIncludeAudio.IsOn = true;
                            if (sltlist[3] == "False")
                                ToggleFileImportIncludeAudio.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("FileImportIncludeSsImage") == true)
                        {
                            if (sltlist[3] == "True")
                                ToggleFileImportIncludeImage.IsOn = true;
                            if (sltlist[3] == "False")
                                ToggleFileImportIncludeImage.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("FileImportIncludeSsSubFol") == true)
                        {
                            if (sltlist[3] == "True")
                                ToggleFileImportIncludeSubFolders.IsOn = true;
                            if (sltlist[3] == "False")
                                ToggleFileImportIncludeSubFolders.IsOn = false;
                        }
                        else if (sltlist[1].StartsWith("szRemainingTimeShow") == true)
                        {
                            // The saved marker is inverted before RemainingTimeShowVoid runs. "yy"
                            // becomes "nn", and anything else, including "nn", becomes "yy".
                            RemainingTimeShowOrNot = sltlist[3];
                            if (RemainingTimeShowOrNot == "yy")
                                RemainingTimeShowOrNot = "nn";
                            else
                                RemainingTimeShowOrNot = "yy";
                            RemainingTimeShowVoid();
                        }
                        else if (sltlist[1].StartsWith("SoundVolume") == true)
                        {
                            // The value is parsed as a float and truncated toward zero, so "80.7"
                            // gives 80. A failed parse or a negative result keeps the default of
                            // 80. Volume one drives both the normal and the full-screen slider.
                            bool t1 = float.TryParse(sltlist[3], out float voo11);
                            int tt1 = (int)voo11;
                            if (t1 == true && tt1 >= 0)
                            {
                                VolValueOne = tt1;
                                VolumeSlider.Value = tt1;
                                FullScrVolumeSlider.Value = tt1;
                            }
                        }
                        else if (sltlist[1].StartsWith("Sound2Volume") == true)
                        {
                            bool t2 = float.TryParse(sltlist[3], out float voo22);
                            int tt2 = (int)voo22;
                            if (t2 == true && tt2 >= 0)
                            {
                                VolValueTwo = tt2;
                                VolumeTwoSliderS.Value = tt2;
                            }
                        }
                        else if (sltlist[1].StartsWith("SoundMuteVisibility_1") == true && sltlist[3] == "Visible")
                        {
                            // Visible mute icons in the file also mute mmkk. The second volume's
                            // line below only changes its icon's visibility.
                            VolumeMuteToggle.Visibility = Visibility.Visible;
                            FullScrVolumeMuteImage.Visibility = Visibility.Visible;
                            mmkk.Mute = true;
                        }
                        else if (sltlist[1].StartsWith("SoundMuteVisibility_2") == true && sltlist[3] == "Visible")
                        {
                            Volume2MuteToggleImage.Visibility = Visibility.Visible;
                        }
                        else if (sltlist[1].StartsWith("ToggleKeyFrameCutSaveList") == true)
                        {
                            if (sltlist[3] == "True")
                                KeyFrameCutToggleSaveList.IsOn = true;
                        }
                        else if (sltlist[1].StartsWith("szIfNotFirstImportBookmark") == true)
                        {
                            // Stored as read, with no check of the value.
                            IfNotFirstForImportBookmark = sltlist[3];
                        }
                        else if (sltlist[1].StartsWith("ToggleBookmarkToolTip") == true)
                        {
                            if (sltlist[3] == "False")
                            {
                                // The slider button loses both its tooltip text and the tooltip
                                // service. The jump button only has its service disabled.
                                BookmarkSliderButton.ToolTip = "";
                                ToolTipService.SetIsEnabled(BookmarkSliderButton, false);
                                ToolTipService.SetIsEnabled(BookmarkButtonJumpO, false);
                            }
                        }
                        else if (sltlist[1].StartsWith("ToggleBooAutoSave") == true)
                        {
                            // Turns auto-save on only for "True". "False" or any other value
                            // leaves the XAML default.
                            if ((sltlist[3] == "True" || sltlist[3] == "False") && (bool.TryParse(sltlist[3], out bool vvt) == true && vvt == true))
                                ToggleBookmarkAutoSave.IsOn = true;
                        }
                        else if (sltlist[1].StartsWith("SRTWindowStayTime") == true)
                        {
                            // Stay time and font size accept any integer, with no range check
                            // here. Color, font name and memo text below are stored as raw text.
                            if (int.TryParse(sltlist[3], out int vvt) == true)
                                SRTWindowInputBoxStayTime.Value = vvt;
                        }
                        else if (sltlist[1].StartsWith("SRTWindowFontBold") == true)
                        {
                            if (sltlist[3] == "True")
                                SRTWindowInputBoxBold.IsOn = true;
                        }
                        else if (sltlist[1].StartsWith("SRTWindowFontItalic") == true)
                        {
                            if (sltlist[3] == "True")
                                SRTWindowInputBoxItalic.IsOn = true;
                        }
                        else if (sltlist[1].StartsWith("SRTWindowFontUnderline") == true)
                        {
                            if (sltlist[3] == "True")
                                SRTWindowInputBoxUnderline.IsOn = true;
                        }
                        else if (sltlist[1].StartsWith("SRTWindowFontSize") == true)
                        {
                            if (int.TryParse(sltlist[3], out int vvt) == true)
                                SRTWindowInputBoxFontSize.Value = vvt;
                        }
                        else if (sltlist[1].StartsWith("SRTWindowFontColor") == true)
                        {
                            SRTWindowFontColorTextBox.Text = sltlist[3];
                        }
                        else if (sltlist[1].StartsWith("SRTWindowFontName") == true)
                        {
                            SRTWindowInputBoxFontName.Text = sltlist[3];
                        }
                        else if (sltlist[1].StartsWith("SRTWindowMemoBox") == true)
                        {
                            MemoTextBoxForSetting.Text = sltlist[3];
                        }
                        else if (sltlist[1].StartsWith("FavTextSegmentA") == true)
                        {
                            // Favorite labels are stored as one "/"-separated value. Fewer parts
                            // than labels leaves every label unchanged, and extra parts are
                            // ignored. For example, "a/b/c/d/e/f/g/h" fills the seven labels with
                            // a to g. A label containing "/" would be split in two.
                            string[] vsp = sltlist[3].Split("/");
                            if (vsp.Length >= 7)
                            {
                                TimeStampTempSave1_Text.Content = vsp[0];
                                TimeStampTempSave2_Text.Content = vsp[1];
                                TimeStampTempSave3_Text.Content = vsp[2];
                                TimeStampTempSave4_Text.Content = vsp[3];
                                TimeStampTempSave5_Text.Content = vsp[4];
                                TimeStampTempSave6_Text.Content = vsp[5];
                                TimeStampTempSave7_Text.Content = vsp[6];
                            }
                        }
                        else if (sltlist[1].StartsWith("FavTextSegmentM") == true)
                        {
                            // Fourteen labels here, so at least fourteen parts are needed before
                            // any label changes.
                            string[] vsp = sltlist[3].Split("/");
                            if (vsp.Length >= 14)
                            {
                                SegmentSaveOpen_m1.Content = vsp[0];
                                SegmentSaveOpen_m2.Content = vsp[1];
                                SegmentSaveOpen_m3.Content = vsp[2];
                                SegmentSaveOpen_m4.Content = vsp[3];
                                SegmentSaveOpen_m5.Content = vsp[4];
                                SegmentSaveOpen_m6.Content = vsp[5];
                                SegmentSaveOpen_m7.Content = vsp[6];
                                SegmentSaveOpen_m8.Content = vsp[7];
                                SegmentSaveOpen_m9.Content = vsp[8];
                                SegmentSaveOpen_m10.Content = vsp[9];
                                SegmentSaveOpen_m11.Content = vsp[10];
                                SegmentSaveOpen_m12.Content = vsp[11];
                                SegmentSaveOpen_m13.Content = vsp[12];
                                SegmentSaveOpen_m14.Content = vsp[13];
                            }
                        }
                        else if (sltlist[1].StartsWith("FavTextFileListA") == true)
                        {
                            // Five file-list labels, so at least five parts are needed.
                            string[] vsp = sltlist[3].Split("/");
                            if (vsp.Length >= 5)
                            {
                                FileListSaveOpenTextBlock_1.Content = vsp[0];
                                FileListSaveOpenTextBlock_2.Content = vsp[1];
                                FileListSaveOpenTextBlock_3.Content = vsp[2];
                                FileListSaveOpenTextBlock_4.Content = vsp[3];
                                FileListSaveOpenTextBlock_5.Content = vsp[4];
                            }
                        }
                        else if (sltlist[1].StartsWith("FavTextFileListM") == true)
                        {
                            string[] vsp = sltlist[3].Split("/");
                            if (vsp.Length >= 14)
                            {
                                FileListSaveOpen_m1.Content = vsp[0];
                                FileListSaveOpen_m2.Content = vsp[1];
                                FileListSaveOpen_m3.Content = vsp[2];
                                FileListSaveOpen_m4.Content = vsp[3];
                                FileListSaveOpen_m5.Content = vsp[4];
                                FileListSaveOpen_m6.Content = vsp[5];
                                FileListSaveOpen_m7.Content = vsp[6];
                                FileListSaveOpen_m8.Content = vsp[7];
                                FileListSaveOpen_m9.Content = vsp[8];
                                FileListSaveOpen_m10.Content = vsp[9];
                                FileListSaveOpen_m11.Content = vsp[10];
                                FileListSaveOpen_m12.Content = vsp[11];
                                FileListSaveOpen_m13.Content = vsp[12];
                                FileListSaveOpen_m14.Content = vsp[13];
                            }
                        }
                        else if (sltlist[1].StartsWith("FavTextBookmarkListA") == true)
                        {
                            // Seven bookmark favorite labels, under the same rule as the segment
                            // labels above.
                            string[] vsp = sltlist[3].Split("/");
                            if (vsp.Length >= 7)
                            {
                                BookmarkFavoriteSaOp_1.Content = vsp[0];
                                BookmarkFavoriteSaOp_2.Content = vsp[1];
                                BookmarkFavoriteSaOp_3.Content = vsp[2];
                                BookmarkFavoriteSaOp_4.Content = vsp[3];
                                BookmarkFavoriteSaOp_5.Content = vsp[4];
                                BookmarkFavoriteSaOp_6.Content = vsp[5];
                                BookmarkFavoriteSaOp_7.Content = vsp[6];
                            }
                        }
                        else if (sltlist[1].StartsWith("TimeStampMemoBox") == true)
                        {
                            TimeStampMemoTextBox.Text = sltlist[3];
                        }
                    }
                }
                #region Ini Others
                // Second settings file: tab-separated, with the key in field 1 and the value in
                // field 2, so a line needs at least three fields. Keys here are compared whole,
                // not by prefix, so any padding spaces inside a key string must match exactly.
                String PathIniOthers = Path.Combine(FolderMyDocumentsKLVC, "Setting.txt");
                if (File.Exists(PathIniOthers) == true)
                {
                    string[] linesC = File.ReadAllLines(PathIniOthers);
                    foreach (string lineV in linesC)
                    {
                        string[] valueC = lineV.Split('\t');
                        if (valueC.Length > 2)
                        {
                            if (valueC[1] == "TimeSettingJumpButton1")
                            {
                                // Jump times must be zero or more. TimeSS_DayN_JumpCustom formats
                                // the text for both the normal and the full-screen label. The
                                // millisecond value goes to a static member of MainWindowVM, for
                                // example "00:00:05" stores 5000.
                                if (System.TimeSpan.TryParse(valueC[2], out TimeSpan timeSpanV) == true && timeSpanV >= TimeSpan.Zero)
                                {
                                    JumpButtonCustom1Text.Text = TimeSS_DayN_JumpCustom(timeSpanV);
                                    JumpCustomForFullScreenText1.Text = TimeSS_DayN_JumpCustom(timeSpanV);
                                    MainWindowVM.JumpButtonCustomToDouble1 = timeSpanV.TotalMilliseconds;
                                }
                            }
                            else if (valueC[1] == "TimeSettingJumpButton2")
                            {
                                if (System.TimeSpan.TryParse(valueC[2], out TimeSpan timeSpanV) == true && timeSpanV >= TimeSpan.Zero)
                                {
                                    JumpButtonCustom2Text.Text = TimeSS_DayN_JumpCustom(timeSpanV);
                                    JumpCustomForFullScreenText2.Text = TimeSS_DayN_JumpCustom(timeSpanV);
                                    MainWindowVM.JumpButtonCustomToDouble2 = timeSpanV.TotalMilliseconds;
                                }
                            }
                            else if (valueC[1] == "TimeSettingJumpButton3")
                            {
                                // The third jump time is stored on the instance in vooo instead,
                                // and it updates no label here.
                                TimeSpan timeSpanV = default;
                                if (System.TimeSpan.TryParse(valueC[2], out timeSpanV) == true && timeSpanV >= TimeSpan.Zero)
                                    vooo.JumpButtonCustomToDouble3 = timeSpanV.TotalMilliseconds;
                            }
                            else if (valueC[1] == "TimeSettingAddSegment1" || valueC[1] == "TimeSettingAddSeg01")
                            {
                                // Add-segment and screenshot times also accept negative values;
                                // only a parse failure is refused. Each add-segment key has a long
                                // and a short spelling.
                                if (System.TimeSpan.TryParse(valueC[2], out TimeSpan timeSpanV) == true)
                                    vooo.AddSegmentToDouble1 = timeSpanV.TotalMilliseconds;
                            }
                            else if (valueC[1] == "TimeSettingAddSegment2" || valueC[1] == "TimeSettingAddSeg02")
                            {
                                if (System.TimeSpan.TryParse(valueC[2], out TimeSpan timeSpanV) == true)
                                    vooo.AddSegmentToDouble2 = timeSpanV.TotalMilliseconds;
                            }
                            else if (valueC[1] == "TimeSettingScreenShot1")
                            {
                                if (System.TimeSpan.TryParse(valueC[2], out TimeSpan timeSpanV) == true)
                                    vooo.ScreenShotTimeCustom1 = timeSpanV;
                            }
                            else if (valueC[1] == "TimeSettingScreenShot2")
                            {
                                if (System.TimeSpan.TryParse(valueC[2], out TimeSpan timeSpanV) == true)
                                    vooo.ScreenShotTimeCustom2 = timeSpanV;
                            }
                            else if (valueC[1] == "SystemTrayIconToggle")
                            {
                                // bool.TryParse accepts "True" or "False" in any casing, and other
                                // text leaves the view model default. The value read here decides
                                // whether the tray icon is built at the end of the constructor.
                                if (bool.TryParse(valueC[2], out bool TempBoolV) == true)
                                    vooo.SystemTrayIconToggleBool = TempBoolV;
                            }
                            else if (valueC[1] == "BeepAfterCutting    ")
                            {
                                if (bool.TryParse(valueC[2], out bool TempBoolV) == true)
                                    vooo.BeepAfterCuttingBool = TempBoolV;
                            }
                            else if (valueC[1] == "SRTSubtitleStayTimeString" || valueC[1] == "SRTSubtitleStayTimeS")
                            {
                                // Subtitle stay time must parse as an int. Font name, color and
                                // size are stored as raw text.
                                if (int.TryParse(valueC[2], out int iValA) == true)
                                    vooo.SRTSubCurrentValueStayTime = iValA;
                            }
                            else if (valueC[1] == "SRTSubtitleFontNameString" || valueC[1] == "SRTSubtitleFontNameS")
                            {
                                vooo.SRTSubCurrentValueFontName = valueC[2];
                            }
                            else if (valueC[1] == "SRTSubtitleFontColorString" || valueC[1] == "SRTSubtitleFontColorS")
                            {
                                vooo.SRTSubCurrentValueFontColor = valueC[2];
                            }
                            else if (valueC[1] == "SRTSubtitleFontSizeString" || valueC[1] == "SRTSubtitleFontSizeS")
                            {
                                vooo.SRTSubCurrentValueFontSize = valueC[2];
                            }
                            else if (valueC[1] == "FileNameForCut00   ")
                            {
                                vooo.FileNameForCut00S = valueC[2];
                            }
                            else if (valueC[1] == "FileNameForCut05   ")
                            {
                                vooo.FileNameForCut05S = valueC[2];
                            }
                            else if (valueC[1] == "FileNameForCut22   ")
                            {
                                vooo.FileNameForCut22S = valueC[2];
                            }
                            else if (valueC[1] == "FileNameForCut30   ")
                            {
                                vooo.FileNameForCut30S = valueC[2];
                            }
                            else if (valueC[1] == "FileNameForCut33   ")
                            {
                                vooo.FileNameForCut33S = valueC[2];
                            }
                        }
                    }
                }
                #endregion
                // Custom preview widths: one positive integer per line, at most five. Other lines
                // are skipped without taking a slot.
                String PathIniPre = Path.Combine(FolderMyDocumentsKLVC, "Preview_Custom_Width_List_.txt");
                if (File.Exists(PathIniPre) == true)
                {
                    string[] linesC = File.ReadAllLines(PathIniPre);
                    foreach (string lineV in linesC)
                    {
                        if (int.TryParse(lineV, out int tempVo) == true && tempVo > 0)
                            PreviewCustomWidthList.Add(tempVo);
                        // The limit is checked after each line, so nothing past the fifth valid
                        // width is read.
                        if (PreviewCustomWidthList.Count >= 5)
                            break;
                    }
                    // Set before PreviewCustomWidthListVoid, so that call runs with the flag on.
                    // The both-list branch just below decides whether the flag stays set.
                    PreviewCustomVoidFileNoSaveAndNoLatterPart = "yy";
                    PreviewCustomWidthListVoid();
                }
                String PathIniPreB = Path.Combine(FolderMyDocumentsKLVC, "Preview_Custom_Both_List_.txt");
                if (File.Exists(PathIniPreB) == true)
                {
                    string[] linesC = File.ReadAllLines(PathIniPreB);
                    foreach (string lineV in linesC)
                    {
                        // Each line holds two tab-separated positive integers, and both must pass
                        // for the pair to be kept. The A and B lists therefore grow together here,
                        // and loading stops at ten pairs.
                        string[] sltlist = lineV.Split('\t');
                        if (sltlist.Length >= 2)
                        {
                            bool t1 = int.TryParse(sltlist[0], out int tempOut1);
                            bool t2 = int.TryParse(sltlist[1], out int tempOut2);
                            if (t1 == true && tempOut1 > 0 && t2 == true && tempOut2 > 0)
                            {
                                PreviewCustomBothListA.Add(tempOut1);
                                PreviewCustomBothListB.Add(tempOut2);
                            }
                        }
                        if (PreviewCustomBothListA.Count >= 10)
                            break;
                    }
                    PreviewCustomBothListVoid();
                }
                else
                {
                    // With no "both" file, PreviewCustomBothListVoid does not run to clear the
                    // flag, so later width changes are saved.
                    PreviewCustomVoidFileNoSaveAndNoLatterPart = "";
                }
                // Saved output folders, one per line with the path in field 1. num counts kept
                // entries from 1, and nun records the position of SaveFolderFolderToUse among
                // them, or stays 999 if it is absent. nun2 becomes "yy" when any listed folder no
                // longer exists.
                String PathIniSaS = Path.Combine(FolderMyDocumentsKLVC, "Save_Folder_Custom_List_.txt");
                if (File.Exists(PathIniSaS) == true)
                {
                    string[] linesC = File.ReadAllLines(PathIniSaS);
                    int num = 1, nun = 999;
                    string nun2 = "";
                    SaveFolderCustomListA.Clear();
                    foreach (string lineV in linesC)
                    {
                        string[] sltlist = lineV.Split('\t');
                        // Blank lines and lines without a tab are skipped silently, without
                        // setting nun2.
                        if (sltlist.Length <= 1 || string.IsNullOrWhiteSpace(lineV))
                            continue;
                        // A folder that no longer exists is dropped, sets nun2 and does not
                        // advance num.
                        if (Directory.Exists(sltlist[1]) == false)
                        {
                            nun2 = "yy";
                            continue;
                        }
                        SaveFolderCustomListA.Add(sltlist[1]);
                        if (sltlist[1] == SaveFolderFolderToUse)
                            nun = num;
                        num++;
                        // Stops at ten kept folders, and dropped folders do not count toward the
                        // limit.
                        if (SaveFolderCustomListA.Count >= 10)
                            break;
                    }
                    // When the current folder is not in the list, an existing current folder is
                    // put first, dropping the tenth entry if the list is full. With no current
                    // folder, the first listed one becomes current. For example, list [A, B] with
                    // current C gives [C, A, B] and nun 1.
                    if (nun == 999)
                    {
                        if (!string.IsNullOrWhiteSpace(SaveFolderFolderToUse) && Directory.Exists(SaveFolderFolderToUse))
                        {
                            nun = 1;
                            if (SaveFolderCustomListA.Count >= 10)
                                SaveFolderCustomListA.RemoveAt(9);
                            SaveFolderCustomListA.Insert(0, SaveFolderFolderToUse);
                        }
                        else if (string.IsNullOrWhiteSpace(SaveFolderFolderToUse) && SaveFolderCustomListA.Count >= 1)
                        {
                            nun = 1;
                            SaveFolderFolderToUse = SaveFolderCustomListA[0];
                            SaveFolderButtonHeaderVoid(SaveFolderFolderToUse);
                        }
                    }
                    // nun counts from 1 here; for example, current folder B in [A, B, C] gives nun
                    // 2. If nun is still 999, no menu entry is marked.
                    if (nun >= 1 && nun <= 10)
                        SaveFolderCustomMenuClickedVoid(SaveFolderFolderToUse, nun);
                    // The flag is left unset when any listed folder was missing. As with the other
                    // lists, it is set before the list method runs.
                    if (nun2 != "yy")
                        SaveFolderListFileNoSaveAndNoLatterPart = "yy";
                    SaveFolderCustomListVoid();
                }
                String PathIniOFH = Path.Combine(FolderMyDocumentsKLVC, "Open_File_History_List_.txt");
                if (File.Exists(PathIniOFH) == true)
                {
                    // History entries are folders, not files. A line is kept only if field 1 names
                    // an existing directory not already listed, up to ten entries.
                    string[] linesC = File.ReadAllLines(PathIniOFH);
                    foreach (string lineV in linesC)
                    {
                        string[] sltlist = lineV.Split('\t');
                        if (sltlist.Length <= 1 || string.IsNullOrWhiteSpace(sltlist[1]) || Directory.Exists(sltlist[1]) == false)
                            continue;
                        if (OpenFileHistoryListZ.Contains(sltlist[1]) == false)
                            OpenFileHistoryListZ.Add(sltlist[1]);
                        if (OpenFileHistoryListZ.Count >= 10)
                            break;
                    }
                    OpenFileHistoryListFileNoSaveAndNoLatterPart = "yy";
                    OpenFileHistoryListVoid();
                }
                #region
                String PathIniSpl1 = Path.Combine(FolderMyDocumentsKLVC, "Split_Preset_List_ByHowMany_.txt");
                if (File.Exists(PathIniSpl1) == true)
                {
                    string[] linesC = File.ReadAllLines(PathIniSpl1);
                    foreach (string lineV in linesC)
                    {
                        // Counts of zero or more, at most five. Bad lines are skipped without
                        // taking a slot.
                        if (int.TryParse(lineV, out int tempVo) == true && tempVo >= 0)
                            SplitByHowManyList.Add(tempVo);
                        if (SplitByHowManyList.Count >= 5)
                            break;
                    }
                    // This refresh runs here and again after all three files, so it runs twice
                    // when a saved count list exists.
                    SplitPresetRefreshAfterListChangedVoidByHowMany();
                }
                String PathIniSpl2 = Path.Combine(FolderMyDocumentsKLVC, "Split_Preset_List_ByTime_.txt");
                if (File.Exists(PathIniSpl2) == true)
                {
                    string[] linesC = File.ReadAllLines(PathIniSpl2);
                    foreach (string lineV in linesC)
                    {
                        // Unlike the count list, a bad or negative line still takes a slot as
                        // zero, and a day or more is capped at 23:59. For example, "1.00:00:00"
                        // gives 23:59:00 and "abc" gives 00:00:00.
                        if (TimeSpan.TryParse(lineV, out TimeSpan timeSpanVo) == true && timeSpanVo >= TimeSpan.Zero)
                        {
                            if (timeSpanVo < TimeSpan.FromHours(24))
                                SplitByTimeList.Add(timeSpanVo);
                            else
                                SplitByTimeList.Add(TimeSpan.FromMinutes(1439));
                        }
                        else
                            SplitByTimeList.Add(TimeSpan.Zero);
                        // Because bad lines are stored as zero, they count toward the five here.
                        if (SplitByTimeList.Count >= 5)
                            break;
                    }
                    SplitPresetRefreshAfterListChangedVoidByTime();
                }
                String PathIniSpl3 = Path.Combine(FolderMyDocumentsKLVC, "Split_Preset_List_ByFileSize_.txt");
                if (File.Exists(PathIniSpl3) == true)
                {
                    string[] linesC = File.ReadAllLines(PathIniSpl3);
                    foreach (string lineV in linesC)
                    {
                        if (int.TryParse(lineV, out int tempVo) == true && tempVo >= 0)
                            SplitByFileSizeList.Add(tempVo);
                        if (SplitByFileSizeList.Count >= 5)
                            break;
                    }
                    SplitPresetRefreshAfterListChangedVoidByFileSize();
                }
                // The preset menus are built even without a saved list, so "Set" can add the first preset.
                SplitPresetRefreshAfterListChangedVoidByHowMany(); SplitPresetRefreshAfterListChangedVoidByTime(); SplitPresetRefreshAfterListChangedVoidByFileSize();
                #endregion
                // Field 2 of each line holds "x - y - w - h". All four must be non-negative
                // integers or the whole line is dropped. For example, "10 - 20 - 640 - 360" adds
                // one preset.
                String PathIniCrp = Path.Combine(FolderMyDocumentsKLVC, "Crop_Preset_List_.txt");
                if (File.Exists(PathIniCrp) == true)
                {
                    string[] linesC = File.ReadAllLines(PathIniCrp);
                    foreach (string lineV in linesC)
                    {
                        string[] sltlistA = lineV.Split('\t');
                        if (sltlistA.Length > 2)
                        {
                            string[] sltlistB = sltlistA[2].Split(" - ");
                            if (sltlistB.Length >= 4)
                            {
                                bool t1 = int.TryParse(sltlistB[0], out int trop1);
                                bool t2 = int.TryParse(sltlistB[1], out int trop2);
                                bool t3 = int.TryParse(sltlistB[2], out int trop3);
                                bool t4 = int.TryParse(sltlistB[3], out int trop4);
                                if (t1 == true && trop1 >= 0 && t2 == true && trop2 >= 0 && t3 == true && trop3 >= 0 && t4 == true && trop4 >= 0)
                                {
                                    CropPresetListX.Add(trop1);
                                    CropPresetListY.Add(trop2);
                                    CropPresetListW.Add(trop3);
                                    CropPresetListH.Add(trop4);
                                }
                            }
                        }
                        // Dropped lines do not count toward the ten presets.
                        if (CropPresetListX.Count >= 10)
                            break;
                    }
                    CropPresetListVoidFileNoSaveAndNoLatterPart = "yy";
                    CropPresetListVoid();
                }
                // Frequent comment words come from field 1. Empty ones and the literal "   Comment
                // " text are skipped, duplicates are not removed, and loading stops at ten.
                String PathIniSCW = Path.Combine(FolderMyDocumentsKLVC, "Segment_Comment_Freq_Used_Word_List_.txt");
                if (File.Exists(PathIniSCW) == true)
                {
                    string[] linesC = File.ReadAllLines(PathIniSCW);
                    foreach (string lineV in linesC)
                    {
                        string[] sltlist = lineV.Split('\t');
                        if (sltlist.Length <= 1 || String.IsNullOrEmpty(sltlist[1]) || sltlist[1] == "   Comment   ")
                            continue;
                        SegmentCommentFreqWordListZ.Add(sltlist[1]);
                        if (SegmentCommentFreqWordListZ.Count >= 10)
                            break;
                    }
                    SegmentCommentFreqWordListFileNoSaveAndNoLatterPart = "yy";
                    SegmentCommentFreqWordListVoid(-1);
                }
                // Import folders follow the same selection rules as the save-folder list above,
                // with FileImportByFolderToUse as the current entry.
                String PathIniFBF = Path.Combine(FolderMyDocumentsKLVC, "File_Import_By_Folder_List_.txt");
                if (File.Exists(PathIniFBF) == true)
                {
                    String[] linesC = File.ReadAllLines(PathIniFBF);
                    int num = 1, nun = 999;
                    string nun2 = "";
                    FileImportByFolderListL.Clear();
                    foreach (String lineV in linesC)
                    {
                        if (string.IsNullOrWhiteSpace(lineV) == false)
                        {
                            String[] line = lineV.Split('\t');
                            if (line.Length <= 1)
                                continue;
                            if (Directory.Exists(line[1]) == false)
                            {
                                nun2 = "yy";
                                continue;
                            }
                            FileImportByFolderListL.Add(line[1]);
                            if (line[1] == FileImportByFolderToUse)
                                nun = num;
                            num++;
                            if (FileImportByFolderListL.Count >= 10)
                                break;
                        }
                    }
                    if (nun == 999)
                    {
                        if (!string.IsNullOrWhiteSpace(FileImportByFolderToUse) && Directory.Exists(FileImportByFolderToUse))
                        {
                            nun = 1;
                            if (FileImportByFolderListL.Count >= 10)
                                FileImportByFolderListL.RemoveAt(9);
                            FileImportByFolderListL.Insert(0, FileImportByFolderToUse);
                        }
                        else if (string.IsNullOrWhiteSpace(FileImportByFolderToUse) && FileImportByFolderListL.Count >= 1)
                        {
                            nun = 1;
                            FileImportByFolderToUse = FileImportByFolderListL[0];
                        }
                    }
                    // FileImportByFolderTextColorVoid receives the 0-based index found by IndexOf,
                    // not the 1-based nun. For example, current B in [A, B] passes 1.
                    if (nun >= 1 && nun <= 10)
                        FileImportByFolderTextColorVoid(FileImportByFolderListL.IndexOf(FileImportByFolderToUse));
                    // Left unset when any listed folder was missing, as with the save folders.
                    if (nun2 != "yy")
                        FileImportByFolderFileNoSaveAndNoLatterPart = "yy";
                    FileImportByFolderListVoid();
                }
                String PathIniBFW = Path.Combine(FolderMyDocumentsKLVC, "Bookmark_Freq_Used_Word_List_.txt");
                if (File.Exists(PathIniBFW) == true)
                {
                    // Bookmark words fill the ten favorite TextBlocks in order, one per non-empty
                    // line that has a tab, stopping after the tenth. Buttons beyond the usable
                    // lines keep their XAML text, so three usable lines set buttons 1 to 3.
                    List<TextBlock> stack = new List<TextBlock>(10);
                    TextBlock[] ttaa = { BookmarkFavoriteButton1, BookmarkFavoriteButton2, BookmarkFavoriteButton3, BookmarkFavoriteButton4, BookmarkFavoriteButton5,
 BookmarkFavoriteButton6, BookmarkFavoriteButton7, BookmarkFavoriteButton8, BookmarkFavoriteButton9, BookmarkFavoriteButton10};
                    stack.AddRange(ttaa);
                    String[] linesC = File.ReadAllLines(PathIniBFW);
                    int z1 = 0;
                    foreach (String lineV in linesC)
                    {
                        if (!String.IsNullOrEmpty(lineV))
                        {
                            String[] line = lineV.Split('\t');
                            if (line.Length > 1)
                            {
                                // z1 advances only for usable lines, so blank or tab-less lines
                                // leave no gaps between the buttons.
                                stack[z1].Text = line[1];
                                if (z1 >= 9)
                                    break;
                                z1++;
                            }
                        }
                    }
                }
                #endregion
                // Built only when the Setting.txt tray toggle parsed to true above. The icon file
                // must sit next to the executable, and if loading it throws, the catch below takes
                // over.
                if (vooo.SystemTrayIconToggleBool == true)
                {
                    // Uses the folder of the running executable rather than the working directory.
                    String iconPath = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "KLVC-Icon.ico");
                    tbi = new TaskbarIcon();
                    tbi.Icon = new System.Drawing.Icon(iconPath);
                    tbi.ToolTipText = "BrideRix Video Cutter";
                    // Double-clicking opens the context menu, while releasing the left button
                    // restores the window.
                    tbi.MenuActivation = Hardcodet.Wpf.TaskbarNotification.PopupActivationMode.DoubleClick;
                    tbi.ContextMenu = CreateContextMenue();
                    tbi.TrayLeftMouseUp += (sender, e) => RestoreWindow();
                    this.MinimizeButtonForTray.Content = "Hide to tray";
                    // Set only here, after the icon is fully built, so it stays "--" whenever the
                    // tray is off or building it threw.
                    CheckIfTrayIconCreated = "yy";
                }
            }
            catch (Exception ex)
            {
                // CatchVoidEx receives the full exception text with two leading newlines, together
                // with a label naming this constructor.
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, public MainWindow");
            }
            finally
            {
                WindowLoadCompleted = "FinishZ";
            }
        }
    }
}
