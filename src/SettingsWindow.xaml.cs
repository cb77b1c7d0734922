/*
 * Lets the user edit duration, toggle, subtitle-style, file-name and memo settings, and stores
 * them as tab-separated text in the KLVC_Video_Cutter folder under My Documents. The constructor
 * fills the controls from Setting.txt and copies each loaded value into a Cancel* field.
 * Window_Closing writes those copies back unless the save button marked the close as a save.
 * SettingSaveVoid and SettingOpenVoid share one line format, "  n\tKey\tValue". Their key strings,
 * including trailing spaces, must match exactly. Seven numbered slot files and one browsed file
 * are loaded by left click and written by right click.
 */
using MahApps.Metro.Controls;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using MessageBox = System.Windows.MessageBox;
using ScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility;
#pragma warning disable CS0114
#pragma warning disable CS8602
#pragma warning disable CA1416
#pragma warning disable CS8600

namespace SelvaTro
{
    public partial class SettingsWindow : Window
    {
        /// <summary>
        /// Base folder for every settings file. SettingSaveVoid combines it with a bare name, while
        /// a rooted path passed in replaces it, following Path.Combine rules.
        /// </summary>
        string FolderMyDocumentsKLVC = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "KLVC_Video_Cutter");
        public string SettingSavePath = "";
        int SrtTimeDefaultValS = 25;
        /// <summary>
        /// Only the save button sets this to "yy". Window_Closing treats any other value as a
        /// cancel and restores the snapshots.
        /// </summary>
        string CheckIfSaveButtonClicked = "";
        /// <summary>
        /// The Cancel* fields hold the values loaded in the constructor. They start at these
        /// defaults, so a key missing from Setting.txt reverts to 5, empty text, TimeSpan.Zero or
        /// false on cancel.
        /// </summary>
        int CancelSRTSubtitleStayTime = 5;
        string CancelSRTSubtitleFontName = "";
        string CancelSRTSubtitleFontColor = "";
        string CancelSRTSubtitleFontSize = "";
        /// <summary>
        /// The snapshots for jump buttons 1 and 2 come from MainWindowVM rather than from keys in
        /// Setting.txt; see the constructor loop.
        /// </summary>
        TimeSpan CancelTimeSpanJumpButton1 = TimeSpan.Zero, CancelTimeSpanJumpButton2 = TimeSpan.Zero, CancelTimeSpanJumpButton3 = TimeSpan.Zero;
        TimeSpan CancelTimeSpanScreenShot1 = TimeSpan.Zero, CancelTimeSpanScreenShot2 = TimeSpan.Zero;
        TimeSpan CancelTimeSpanAddSegment1 = TimeSpan.Zero, CancelTimeSpanAddSegment2 = TimeSpan.Zero;
        bool CancelSystemTrayIconToggle, CancelBeepAfterCutting;
        string CancelFileNameForCut00 = "", CancelFileNameForCut05 = "", CancelFileNameForCut22 = "", CancelFileNameForCut30 = "", CancelFileNameForCut33 = "", CancelMemoTextBoxForSetting = "";
        /// <summary>
        /// When false, SettingSaveVoid still opens the StreamWriter, which truncates the target, so
        /// the file ends up empty.
        /// </summary>
        bool writeSettingsEnabled = true;
        /// <summary>
        /// Win32 message box that closes itself after the given number of milliseconds. It is used
        /// for the short "Done" notice after non-main saves.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MessageBoxTimeout", SetLastError = true)]
        static extern int MessageBoxTimeout(IntPtr hwnd, string text, string title, uint type, short wLanguageId, int milliseconds);
        /// <summary>
        /// Loads Setting.txt into the controls and snapshots each loaded value so a cancel can
        /// restore it. An exception is shown in a message box and leaves the controls partly
        /// filled.
        /// </summary>
        public SettingsWindow()
        {
            InitializeComponent();
            // Makes the main window the owner, so this dialog stays above it.
            Owner = Application.Current.MainWindow;
            General.Focus();
            try
            {
                // A new view model is created here only to read the default SRT stay time. That
                // value becomes the fallback used by SettingSaveVoid and ResetSettings_Click.
                var mw = new MainWindowVM();
                SrtTimeDefaultValS = mw.SrtTimeDefaultValO;
                SRTInputBoxStayTime.Value = mw.SrtTimeDefaultValO;
                SRTInputBoxStayTime.DefaultValue = mw.SrtTimeDefaultValO;
                // Only the main file is read at startup. The numbered slots are loaded on demand
                // through SettingOpenVoid.
                string document1 = Path.Combine(FolderMyDocumentsKLVC, "Setting.txt");
                if (File.Exists(document1))
                {
                    var sdr = File.ReadAllLines(document1);
                    foreach (var eachline in sdr)
                    {
                        // Each saved line is "  n\tKey\tValue", so data[0] is the padded counter,
                        // data[1] the key and data[2] the value. For example, "
                        // 8\tSystemTrayIconToggle\tTrue" splits into three parts and turns the
                        // toggle on.
                        var data = eachline.Split('\t');
                        // Lines with fewer than three fields are skipped, such as the blank line
                        // written at the end of each save.
                        if (data.Length > 2)
                        {
                            // These two assignments run for every well-formed line, whatever its
                            // key. Jump buttons 1 and 2 therefore show the MainWindowVM values,
                            // and TimeSettingJumpButton1/2 lines in the file match no branch. If
                            // no line qualifies, the controls keep their initial values and the
                            // snapshots stay zero.
                            TimeSpan t1 = TimeSpan.FromMilliseconds(MainWindowVM.JumpButtonCustomToDouble1); TimeSettingJumpButton1.Value = t1; CancelTimeSpanJumpButton1 = t1;
                            TimeSpan t3 = TimeSpan.FromMilliseconds(MainWindowVM.JumpButtonCustomToDouble2); TimeSettingJumpButton2.Value = t3; CancelTimeSpanJumpButton2 = t3;
                            if (data[1] == "TimeSettingJumpButton3")
                            {
                                // TimeSpan.TryParse reads the text that interpolating a TimeSpan
                                // writes, e.g. "00:00:05". Unparsable text or a negative duration
                                // leaves both the control and its snapshot unchanged.
                                TimeSpan temporary = new(); var isParsed = TimeSpan.TryParse(data[2], out temporary);
                                if (isParsed == true && temporary >= TimeSpan.Zero) { TimeSettingJumpButton3.Value = temporary; CancelTimeSpanJumpButton3 = temporary; }
                            }
                            else if (data[1] == "TimeSettingScreenShot1")
                            {
                                TimeSpan temporary = new(); var isParsed = TimeSpan.TryParse(data[2], out temporary);
                                if (isParsed == true && temporary >= TimeSpan.Zero) { TimeSettingScreenShot1.Value = temporary; CancelTimeSpanScreenShot1 = temporary; }
                            }
                            else if (data[1] == "TimeSettingScreenShot2")
                            {
                                TimeSpan temporary = new(); var isParsed = TimeSpan.TryParse(data[2], out temporary);
                                if (isParsed == true && temporary >= TimeSpan.Zero) { TimeSettingScreenShot2.Value = temporary; CancelTimeSpanScreenShot2 = temporary; }
                            }
                            else if (data[1] == "TimeSettingAddSegment1" || data[1] == "TimeSettingAddSeg01")
                            {
                                // Accepts both "TimeSettingAddSeg01", which SettingSaveVoid
                                // writes, and the longer key form.
                                TimeSpan temporary = new(); var isParsed = TimeSpan.TryParse(data[2], out temporary);
                                if (isParsed == true && temporary >= TimeSpan.Zero) { TimeSettingAddSegment1.Value = temporary; CancelTimeSpanAddSegment1 = temporary; }
                            }
                            else if (data[1] == "TimeSettingAddSegment2" || data[1] == "TimeSettingAddSeg02")
                            {
                                TimeSpan temporary = new(); var isParsed = TimeSpan.TryParse(data[2], out temporary);
                                if (isParsed == true && temporary >= TimeSpan.Zero) { TimeSettingAddSegment2.Value = temporary; CancelTimeSpanAddSegment2 = temporary; }
                            }
                            else if (data[1] == "SystemTrayIconToggle")
                            {
                                bool howSelected = false;
                                if (bool.TryParse(data[2], out howSelected)) { SystemTrayIconToggle.IsOn = howSelected; CancelSystemTrayIconToggle = howSelected; }
                            }
                            else if (data[1] == "BeepAfterCutting    ")
                            {
                                // The key matched above has four trailing spaces, exactly as
                                // SettingSaveVoid writes it. Changing either side alone makes this
                                // setting stop loading.
                                bool howSelected = false;
                                if (bool.TryParse(data[2], out howSelected)) { BeepAfterCutting.IsOn = howSelected; CancelBeepAfterCutting = howSelected; }
                            }
                            else if (data[1] == "SRTSubtitleStayTimeString" || data[1] == "SRTSubtitleStayTimeS")
                            {
                                // "SRTSubtitleStayTimeS" is the key the writer emits. A
                                // non-integer value leaves the spinner at the default set earlier
                                // in the constructor.
                                int howSelected = 0;
                                if (int.TryParse(data[2], out howSelected)) { SRTInputBoxStayTime.Value = howSelected; CancelSRTSubtitleStayTime = howSelected; }
                            }
                            else if (data[1] == "SRTSubtitleFontNameString" || data[1] == "SRTSubtitleFontNameS")
                            {
                                // Text values are taken as they are, without checks. Only data[2]
                                // is used, so anything after a further tab in the saved text is
                                // dropped.
                                SRTInputBoxFontName.Text = data[2];
                                CancelSRTSubtitleFontName = data[2];
                            }
                            else if (data[1] == "SRTSubtitleFontColorString" || data[1] == "SRTSubtitleFontColorS")
                            {
                                SRTInputBoxFontColorTextBox.Text = data[2];
                                CancelSRTSubtitleFontColor = data[2];
                            }
                            else if (data[1] == "SRTSubtitleFontSizeString" || data[1] == "SRTSubtitleFontSizeS")
                            {
                                SRTInputBoxFontSize.Text = data[2];
                                CancelSRTSubtitleFontSize = data[2];
                            }
                            else if (data[1] == "FileNameForCut00   ")
                            {
                                // Each FileNameForCut key is padded with three spaces to match the
                                // writer.
                                FileNameForCut00.Text = data[2];
                                CancelFileNameForCut00 = data[2];
                            }
                            else if (data[1] == "FileNameForCut05   ")
                            {
                                FileNameForCut05.Text = data[2];
                                CancelFileNameForCut05 = data[2];
                            }
                            else if (data[1] == "FileNameForCut22   ")
                            {
                                FileNameForCut22.Text = data[2];
                                CancelFileNameForCut22 = data[2];
                            }
                            else if (data[1] == "FileNameForCut30   ")
                            {
                                FileNameForCut30.Text = data[2];
                                CancelFileNameForCut30 = data[2];
                            }
                            else if (data[1] == "FileNameForCut33   ")
                            {
                                FileNameForCut33.Text = data[2];
                                CancelFileNameForCut33 = data[2];
                            }
                            else if (data[1] == "MemoTextBoxForSetting")
                            {
                                // The memo is loaded only here. SettingOpenVoid has no branch for
                                // it, so loading a slot leaves the memo as it is.
                                MemoTextBoxForSetting.Text = data[2];
                                CancelMemoTextBoxForSetting = data[2];
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { MainWindowVM.MessageBoxMaOKAndCliStatic("Failed to process . Something is wrong .\n\n" + ex.ToString(), "Catch, Setting Window Root"); }
        }
        // Save 自訂義設定 And Close.
        private void SettingSaveAndCloseButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.PreviewNoJobStatic();
            // Must be set before Close, so that Window_Closing sees a save and keeps the edited
            // values instead of restoring the snapshots.
            CheckIfSaveButtonClicked = "yy";
            // A bare name; SettingSaveVoid prefixes the KLVC folder. This exact name also
            // suppresses the beep and the "Done" box.
            string document = "Setting.txt"; // Combine33 前面使用了 FolderMyDocumentsKLVC
            SettingSaveVoid(document);
            Close();
        }
        // 取消 ( 不 save 地關閉 )
        private void SettingCancelButton_Click(object sender, RoutedEventArgs e) { Close(); }
        /// <summary>
        /// Runs on every close path, including the cancel button and the title-bar close. Without a
        /// prior save it writes each Cancel* snapshot back into its control.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (CheckIfSaveButtonClicked != "yy")
                {
                    // Marks the close as a cancel; only "yy" counts as saved.
                    CheckIfSaveButtonClicked = "--";
                    // Jump buttons 1 and 2 return to the MainWindowVM values read at startup, even
                    // if a slot file loaded other values meanwhile.
                    TimeSettingJumpButton1.Value = CancelTimeSpanJumpButton1;
                    TimeSettingJumpButton2.Value = CancelTimeSpanJumpButton2;
                    TimeSettingJumpButton3.Value = CancelTimeSpanJumpButton3;
                    TimeSettingScreenShot1.Value = CancelTimeSpanScreenShot1;
                    TimeSettingScreenShot2.Value = CancelTimeSpanScreenShot2;
                    TimeSettingAddSegment1.Value = CancelTimeSpanAddSegment1;
                    TimeSettingAddSegment2.Value = CancelTimeSpanAddSegment2;
                    SystemTrayIconToggle.IsOn = CancelSystemTrayIconToggle;
                    BeepAfterCutting.IsOn = CancelBeepAfterCutting;
                    SRTInputBoxStayTime.Value = CancelSRTSubtitleStayTime;
                    SRTInputBoxFontName.Text = CancelSRTSubtitleFontName;
                    SRTInputBoxFontColorTextBox.Text = CancelSRTSubtitleFontColor;
                    SRTInputBoxFontSize.Text = CancelSRTSubtitleFontSize;
                    FileNameForCut00.Text = CancelFileNameForCut00;
                    FileNameForCut05.Text = CancelFileNameForCut05;
                    FileNameForCut22.Text = CancelFileNameForCut22;
                    FileNameForCut30.Text = CancelFileNameForCut30;
                    FileNameForCut33.Text = CancelFileNameForCut33;
                    // The memo is restored too, so edits to it are lost on cancel.
                    MemoTextBoxForSetting.Text = CancelMemoTextBoxForSetting;
                }
            }
            catch (Exception ex) { MainWindowVM.MessageBoxMaOKAndCliStatic("Failed to process . Something is wrong .\n\n" + ex.ToString(), "Catch, Setting Window Closing"); }
        }
        /// <summary>
        /// Clicking a label next to a toggle sets it to a fixed state rather than flipping it.
        /// </summary>
        private void SystemTrayIconFalse_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { SystemTrayIconToggle.IsOn = false; }
        private void SystemTrayIconTrue_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { SystemTrayIconToggle.IsOn = true; }
        private void BeepFalse_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { BeepAfterCutting.IsOn = false; }
        private void BeepTrue_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { BeepAfterCutting.IsOn = true; }


        // Open 自訂義設定 。
        public void SettingOpenVoid(string PathCombine33)
        {
            // Loads a settings file into the controls without touching the Cancel* snapshots. A
            // later cancel still reverts to the values read when the window opened.
            try
            {
                // A missing file produces a prompt to save it first with a right click, and
                // nothing changes.
                if (!File.Exists(PathCombine33))
                {
                    MainWindowVM.MessageBoxMaOKOnly("Unable to import because it has not yet been saved . Right-click me to save it .", "");
                    return;
                }
                var sdr = File.ReadAllLines(PathCombine33);
                foreach (var eachline in sdr)
                {
                    var data = eachline.Split('\t');
                    if (data.Length > 2)
                    {
                        // Unlike the constructor, this reads jump buttons 1 and 2 from the file
                        // and does not reject negative durations.
                        if (data[1] == "TimeSettingJumpButton1")
                        {
                            TimeSpan temporary = new();
                            if (TimeSpan.TryParse(data[2], out temporary)) { TimeSettingJumpButton1.Value = temporary; }
                        }
                        else if (data[1] == "TimeSettingJumpButton2")
                        {
                            TimeSpan temporary = new();
                            if (TimeSpan.TryParse(data[2], out temporary)) { TimeSettingJumpButton2.Value = temporary; }
                        }
                        else if (data[1] == "TimeSettingJumpButton3")
                        {
                            TimeSpan temporary = new();
                            if (TimeSpan.TryParse(data[2], out temporary)) { TimeSettingJumpButton3.Value = temporary; }
                        }
                        else if (data[1] == "TimeSettingScreenShot1")
                        {
                            TimeSpan temporary = new();
                            if (TimeSpan.TryParse(data[2], out temporary)) { TimeSettingScreenShot1.Value = temporary; }
                        }
                        else if (data[1] == "TimeSettingScreenShot2")
                        {
                            TimeSpan temporary = new();
                            if (TimeSpan.TryParse(data[2], out temporary)) { TimeSettingScreenShot2.Value = temporary; }
                        }
                        else if (data[1] == "TimeSettingAddSegment1" || data[1] == "TimeSettingAddSeg01")
                        {
                            TimeSpan temporary = new();
                            if (TimeSpan.TryParse(data[2], out temporary)) { TimeSettingAddSegment1.Value = temporary; }
                        }
                        else if (data[1] == "TimeSettingAddSegment2" || data[1] == "TimeSettingAddSeg02")
                        {
                            TimeSpan temporary = new();
                            if (TimeSpan.TryParse(data[2], out temporary)) { TimeSettingAddSegment2.Value = temporary; }
                        }
                        else if (data[1] == "SystemTrayIconToggle")
                        {
                            bool howSelected = false;
                            if (bool.TryParse(data[2], out howSelected)) { SystemTrayIconToggle.IsOn = howSelected; }
                        }
                        else if (data[1] == "BeepAfterCutting    ")
                        {
                            bool howSelected = false;
                            if (bool.TryParse(data[2], out howSelected)) { BeepAfterCutting.IsOn = howSelected; }
                        }
                        else if (data[1] == "SRTSubtitleStayTimeString" || data[1] == "SRTSubtitleStayTimeS")
                        {
                            int howSelected = 0;
                            // An unparsable stay time leaves the spinner unchanged.
                            if (int.TryParse(data[2], out howSelected)) { SRTInputBoxStayTime.Value = howSelected; }
                        }
                        else if (data[1] == "SRTSubtitleFontNameString" || data[1] == "SRTSubtitleFontNameS")
                        {
                            // Empty text in the file clears the field, because text keys take
                            // whatever follows the second tab.
                            SRTInputBoxFontName.Text = data[2];
                        }
                        else if (data[1] == "SRTSubtitleFontColorString" || data[1] == "SRTSubtitleFontColorS")
                        {
                            SRTInputBoxFontColorTextBox.Text = data[2];
                        }
                        else if (data[1] == "SRTSubtitleFontSizeString" || data[1] == "SRTSubtitleFontSizeS")
                        {
                            SRTInputBoxFontSize.Text = data[2];
                        }
                        else if (data[1] == "FileNameForCut00   ")
                        {
                            FileNameForCut00.Text = data[2];
                        }
                        else if (data[1] == "FileNameForCut05   ")
                        {
                            FileNameForCut05.Text = data[2];
                        }
                        else if (data[1] == "FileNameForCut22   ")
                        {
                            FileNameForCut22.Text = data[2];
                        }
                        else if (data[1] == "FileNameForCut30   ")
                        {
                            FileNameForCut30.Text = data[2];
                        }
                        else if (data[1] == "FileNameForCut33   ")
                        {
                            FileNameForCut33.Text = data[2];
                        }
                    }
                }
            }
            catch (Exception ex) { MainWindowVM.MessageBoxMaOKAndCliStatic("Failed to process . Something is wrong .\n\n" + ex.ToString(), "Catch, Setting Open Void"); }
        }
        /// <summary>
        /// Left click on the browse button loads any chosen text file. A dismissed dialog does
        /// nothing.
        /// </summary>
        private void SettingSaveOpen0_Click(object sender, RoutedEventArgs e) // Browse .txt 並加以導入
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The save dialog opened by right click uses the same filter list.
            openFileDialog.Filter = MainWindowVM.ListDefinedTextFileForDialog;
            if (openFileDialog.ShowDialog() != true) { return; }
            SettingOpenVoid(openFileDialog.FileName);
        }
        private void SettingSaveOpen0_DragEnter(object sender, DragEventArgs e) { }
        private void SettingSaveOpen0_DragLeave(object sender, DragEventArgs e) { }
        /// <summary>
        /// Accepts only a single dropped file that is not a folder and whose name ends with one of
        /// MainWindowVM's text extensions, ignoring case. Several files or a folder are ignored
        /// silently; a wrong extension gets a message.
        /// </summary>
        private void SettingSaveOpen0_Drop(object sender, DragEventArgs e) { if (e.Data.GetDataPresent(DataFormats.FileDrop)) { string[] files = (string[])e.Data.GetData(DataFormats.FileDrop); if (files?.Length == 1 && !(File.GetAttributes(files[0]).HasFlag(FileAttributes.Directory))) { if (!MainWindowVM.ListDefinedTextFileForList.Any(c => files[0].EndsWith(c, StringComparison.OrdinalIgnoreCase))) { MainWindowVM.MessageBoxMaOKOnly("I cannot import anything other than a text file .", "Setting Open Drop"); return; } SettingOpenVoid(files[0]); } } }
        /// <summary>
        /// Shows the copy effect unless the source allows only Move.
        /// </summary>
        private void SettingSaveOpen0_DragOver(object sender, DragEventArgs e) { if (e.AllowedEffects == DragDropEffects.Move) { return; } e.Effects = DragDropEffects.Copy; }
        /// <summary>
        /// Left click on a numbered slot loads Setting_n_.txt from the KLVC folder; right click on
        /// the same slot saves to it.
        /// </summary>
        private void SettingSaveOpen1_Click(object sender, RoutedEventArgs e) { string document = Path.Combine(FolderMyDocumentsKLVC, "Setting_1_.txt"); SettingOpenVoid(document); }
        private void SettingSaveOpen2_Click(object sender, RoutedEventArgs e) { string document = Path.Combine(FolderMyDocumentsKLVC, "Setting_2_.txt"); SettingOpenVoid(document); }
        private void SettingSaveOpen3_Click(object sender, RoutedEventArgs e) { string document = Path.Combine(FolderMyDocumentsKLVC, "Setting_3_.txt"); SettingOpenVoid(document); }
        private void SettingSaveOpen4_Click(object sender, RoutedEventArgs e) { string document = Path.Combine(FolderMyDocumentsKLVC, "Setting_4_.txt"); SettingOpenVoid(document); }
        private void SettingSaveOpen5_Click(object sender, RoutedEventArgs e) { string document = Path.Combine(FolderMyDocumentsKLVC, "Setting_5_.txt"); SettingOpenVoid(document); }
        private void SettingSaveOpen6_Click(object sender, RoutedEventArgs e) { string document = Path.Combine(FolderMyDocumentsKLVC, "Setting_6_.txt"); SettingOpenVoid(document); }
        private void SettingSaveOpen7_Click(object sender, RoutedEventArgs e) { string document = Path.Combine(FolderMyDocumentsKLVC, "Setting_7_.txt"); SettingOpenVoid(document); }


        // Save 自訂義設定 。
        private void SettingSaveVoid(string SettingSavePathVoid)
        {
            try
            {
                // For a slot name this gives a path in the KLVC folder. For an absolute path from
                // the save dialog, Path.Combine returns that path unchanged.
                string document = Path.Combine(FolderMyDocumentsKLVC, SettingSavePathVoid);
                // An existing file is first opened with File.Open, whose default access is read
                // and write. A lock held by another process makes that call throw, and the catch
                // below reports it.
                if (File.Exists(document)) { using (FileStream file = File.Open(document, FileMode.Open)) { bool canWrite = file.CanWrite; file.Close(); if (!canWrite) { MainWindowVM.MessageBoxMaOKOnly("Unable to save . The file is being used by another process  ::\n\n" + document, ""); return; } } }
                // The StreamWriter overwrites the whole file. The using declaration disposes it at
                // the end of the try block and also when an exception is thrown.
                using var sw = new StreamWriter(document);
                if (writeSettingsEnabled == true)
                {
                    // The counter fills data[0], which readers ignore. They match on the key
                    // alone, so with a duplicated key the later line wins.
                    int lineNumber = 1;
                    // Interpolating the nullable TimeSpan writes text such as "00:01:30". A null
                    // value writes an empty field, which the readers fail to parse and skip.
                    sw.WriteLine($"{"  "}{lineNumber++}\tTimeSettingJumpButton1\t{TimeSettingJumpButton1.Value}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tTimeSettingJumpButton2\t{TimeSettingJumpButton2.Value}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tTimeSettingJumpButton3\t{TimeSettingJumpButton3.Value}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tTimeSettingScreenShot1\t{TimeSettingScreenShot1.Value}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tTimeSettingScreenShot2\t{TimeSettingScreenShot2.Value}");
                    // The short AddSeg keys are written here; both readers also accept the long
                    // form.
                    sw.WriteLine($"{"  "}{lineNumber++}\tTimeSettingAddSeg01\t{TimeSettingAddSegment1.Value}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tTimeSettingAddSeg02\t{TimeSettingAddSegment2.Value}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tSystemTrayIconToggle\t{SystemTrayIconToggle.IsOn}");
                    // The four trailing spaces belong to the key and must match both readers.
                    sw.WriteLine($"{"  "}{lineNumber++}\tBeepAfterCutting    \t{BeepAfterCutting.IsOn}");
                    // A zero, negative or null stay time falls back to the default read in the
                    // constructor. For example, 0 with a default of 25 saves 25.
                    int stayTimeToSave = SrtTimeDefaultValS; if (SRTInputBoxStayTime.Value > 0) { stayTimeToSave = SRTInputBoxStayTime.Value.Value; }
                    sw.WriteLine($"{"  "}{lineNumber++}\tSRTSubtitleStayTimeS\t{stayTimeToSave}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tSRTSubtitleFontNameS\t{SRTInputBoxFontName.Text}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tSRTSubtitleFontColorS\t{SRTInputBoxFontColorTextBox.Text}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tSRTSubtitleFontSizeS\t{SRTInputBoxFontSize.Text}");
                    // Each FileNameForCut key carries three trailing spaces, matched by both
                    // readers.
                    sw.WriteLine($"{"  "}{lineNumber++}\tFileNameForCut00   \t{FileNameForCut00.Text}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tFileNameForCut05   \t{FileNameForCut05.Text}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tFileNameForCut22   \t{FileNameForCut22.Text}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tFileNameForCut30   \t{FileNameForCut30.Text}");
                    sw.WriteLine($"{"  "}{lineNumber++}\tFileNameForCut33   \t{FileNameForCut33.Text}");
                    // A memo with a line break is written across several lines. On reload only its
                    // first line is kept, because the later lines have no tabs.
                    sw.WriteLine($"{"  "}{lineNumber++}\tMemoTextBoxForSetting\t{MemoTextBoxForSetting.Text}");
                    // Trailing blank line; readers skip it because it has fewer than three fields.
                    sw.WriteLine();
                }
                sw.Close();
                // A save to the main file closes the window silently. Slots and browsed files get
                // a beep and a brief "Done" box.
                if (SettingSavePathVoid != "Setting.txt")
                {
                    System.Media.SystemSounds.Beep.Play();
                    // The 22 spaces on each side widen the box. Owner 0 and type 0 give an
                    // ownerless box with only OK, closed after 500 ms.
                    MessageBoxTimeout(0, string.Empty.PadLeft(22) + "Done" + string.Empty.PadLeft(22), "", 0, 0, 500);
                }
            }
            catch (Exception ex) { MainWindowVM.MessageBoxMaOKAndCliStatic("Failed to process . Something is wrong .\n\n" + ex.ToString(), "Catch, Setting Save Void"); }
        }
        /// <summary>
        /// Right click on the browse button saves to a chosen path. Cancelling the dialog writes
        /// nothing.
        /// </summary>
        private void SettingSaveOpen0_MouseRightButtonUp(object sender, MouseButtonEventArgs e) { SaveFileDialog saveFileDialog = new SaveFileDialog(); saveFileDialog.Filter = MainWindowVM.ListDefinedTextFileForDialog; if (saveFileDialog.ShowDialog() == true) { SettingSaveVoid(saveFileDialog.FileName); } }
        private void SettingSaveOpen1_MouseRightButtonUp(object sender, MouseButtonEventArgs e) { SettingSaveVoid("Setting_1_.txt"); }
        private void SettingSaveOpen2_MouseRightButtonUp(object sender, MouseButtonEventArgs e) { SettingSaveVoid("Setting_2_.txt"); }
        private void SettingSaveOpen3_MouseRightButtonUp(object sender, MouseButtonEventArgs e) { SettingSaveVoid("Setting_3_.txt"); }
        private void SettingSaveOpen4_MouseRightButtonUp(object sender, MouseButtonEventArgs e) { SettingSaveVoid("Setting_4_.txt"); }
        private void SettingSaveOpen5_MouseRightButtonUp(object sender, MouseButtonEventArgs e) { SettingSaveVoid("Setting_5_.txt"); }
        private void SettingSaveOpen6_MouseRightButtonUp(object sender, MouseButtonEventArgs e) { SettingSaveVoid("Setting_6_.txt"); }
        private void SettingSaveOpen7_MouseRightButtonUp(object sender, MouseButtonEventArgs e) { SettingSaveVoid("Setting_7_.txt"); }
        /// <summary>
        /// Hover feedback for slot 3 only: white text on enter, opaque black on leave.
        /// </summary>
        private void SettingSaveOpen3_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) { SettingSaveOpen3Text.Foreground = System.Windows.Media.Brushes.White; }
        private void SettingSaveOpen3_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) { SettingSaveOpen3Text.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF000000"); }
        /// <summary>
        /// Resets every setting except the memo. Stay time returns to the default read in the
        /// constructor, and nothing is written until a save.
        /// </summary>
        private void ResetSettings_Click(object sender, RoutedEventArgs e)
        {
            TimeSettingJumpButton1.Value = TimeSpan.Zero; TimeSettingJumpButton2.Value = TimeSpan.Zero; TimeSettingJumpButton3.Value = TimeSpan.Zero;
            TimeSettingScreenShot1.Value = TimeSpan.Zero; TimeSettingScreenShot2.Value = TimeSpan.Zero;
            TimeSettingAddSegment1.Value = TimeSpan.Zero; TimeSettingAddSegment2.Value = TimeSpan.Zero;
            SystemTrayIconToggle.IsOn = false; BeepAfterCutting.IsOn = false; SRTInputBoxStayTime.Value = SrtTimeDefaultValS;
            SRTInputBoxFontName.Text = ""; SRTInputBoxFontColorTextBox.Text = ""; SRTInputBoxFontSize.Text = "";
            FileNameForCut00.Text = ""; FileNameForCut05.Text = ""; FileNameForCut22.Text = ""; FileNameForCut30.Text = ""; FileNameForCut33.Text = "";
        }
        /// <summary>
        /// Resets only the seven duration fields.
        /// </summary>
        private void ResetSettingTabIsGeneral_Click(object sender, RoutedEventArgs e)
        {
            TimeSettingJumpButton1.Value = TimeSpan.Zero; TimeSettingJumpButton2.Value = TimeSpan.Zero; TimeSettingJumpButton3.Value = TimeSpan.Zero;
            TimeSettingScreenShot1.Value = TimeSpan.Zero; TimeSettingScreenShot2.Value = TimeSpan.Zero;
            TimeSettingAddSegment1.Value = TimeSpan.Zero; TimeSettingAddSegment2.Value = TimeSpan.Zero;
        }
        /// <summary>
        /// Clears only the five file-name templates.
        /// </summary>
        private void ResetSettingTabIsFileNaming_Click(object sender, RoutedEventArgs e)
        {
            FileNameForCut00.Text = ""; FileNameForCut05.Text = ""; FileNameForCut22.Text = ""; FileNameForCut30.Text = ""; FileNameForCut33.Text = "";
        }
        /// <summary>
        /// Picks a colour with the Windows Forms dialog and stores the text returned by
        /// MainWindowVM.ColorToHex. Cancelling leaves the field unchanged.
        /// </summary>
        private void SRTInputBoxFontColorButton_Click(object sender, RoutedEventArgs e)
        {
            var CD = new System.Windows.Forms.ColorDialog();
            // FullOpen shows the custom colour section when the dialog opens.
            CD.FullOpen = true;
            if (CD.ShowDialog() == System.Windows.Forms.DialogResult.OK) { SRTInputBoxFontColorTextBox.Text = MainWindowVM.ColorToHex(CD.Color); }
        }
    }
}
