/*
 * Represents one row of a file list. It holds media details such as duration, codecs, size,
 * dimensions, frame rate and timestamps, along with several indices and a check state. The
 * MainWindow passed at construction is kept so that each change of IsChecked reports the old and
 * new value, the row's zero-based position and ListViewIndexIncP to the window's
 * PropertyChangedVoid. CompareTo gives a natural, Explorer-like order keyed by
 * ListViewClassForSortWord.
 */
using GalaSoft.MvvmLight;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Runtime.InteropServices;


namespace SelvaTro
{
    /*  2024年10月10日12:31:44
     *  ListView
     */
    public class ListViewClass : ObservableObject, IComparable
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        static extern int StrCmpLogicalW(string x, string y);
        /// <summary>
        /// Chooses the CompareTo key: "FileExtension", "FolderPath" or "EndString"; any other
        /// value, including null, falls back to file name.
        /// </summary>
        public string ListViewClassForSortWord { get; set; }
        public string ListViewClassForBlankSpace { get; set; }
        /// <summary>
        /// Window notified from the IsChecked setter; it is readonly and assigned only in the
        /// constructor.
        /// </summary>
        private readonly MainWindow host;
        private int _ListViewClassIndex;
        
        /// <summary>
        /// Read in the IsChecked setter as a one-based position: the window is told
        /// ListViewClassIndex - 1, so row 3 reports position 2.
        /// </summary>
        public int ListViewClassIndex   
        {
            get => _ListViewClassIndex;
            set => Set(() => ListViewClassIndex, ref _ListViewClassIndex, value);
        }


        /*  2024年10月10日12:45:16
		 *  连续剪切时；取掉未勾选(等同拖入未勾选的文件)的索引
         *  ListViewIndexFree
		 */
        private int _listViewIndexFree;
        public int ListViewIndexFree
        {
            get => _listViewIndexFree;
            set => Set(() => ListViewIndexFree, ref _listViewIndexFree, value);
        }


        /*  2024年10月10日12:45:16
		 *  连续剪切时 用于单双引号的索引
         *  ListViewIndexIncP
		 */
        private int _listViewIndexIncP;
        public int ListViewIndexIncP
        {
            get => _listViewIndexIncP;
            set => Set(() => ListViewIndexIncP, ref _listViewIndexIncP, value);
        }


        /*  2024年10月10日12:42:10
		 *  2024年7月22日21:37:07
         *  从其他窗口返回的临时结果的处理(开页的wv2和wv3所返回最终结果的处理一致了);克服悬浮窗关掉后,父窗口无响应的问题
         *  用于索引:ObservableCollection<ListViewClass> thisObsColList22
		 */
        private string? __IfProbeDone = "";
        /// <summary>
        /// Starts as an empty string rather than null; like the index properties, it raises
        /// PropertyChanged through MvvmLight's Set only when the value changes.
        /// </summary>
        public string? ListViewClassIfProbeDone
        {
            get => __IfProbeDone;
            set => Set(() => ListViewClassIfProbeDone, ref __IfProbeDone, value);
        }

        private string _listViewClassFileName = "";
        public string ListViewClassFileName
        {
            get => _listViewClassFileName;
            set
            {
                // Same-value assignments return early, so no PropertyChanged is raised for them.
                if (_listViewClassFileName == value)
                {
                    return;
                }
                _listViewClassFileName = value;
                RaisePropertyChanged("ListViewClassFileName");
            }
        }

        public string? ListViewClassFilePath { get; set; }
        public string? ListViewClassFolderPath { get; set; }

        public string? ListViewClassEndString { get; set; }
        /// <summary>
        /// Kept separate from ListViewClassEndString; CompareTo uses this one when sorting by
        /// "EndString".
        /// </summary>
        public string? ListViewClassEndStrForSort { get; set; }
        public string? ListViewClassDuration { get; set; }
        public double ListViewClassDurationOriginalDouble { get; set; }
        public string? ListViewClassFileExt { get; set; }
        public string? ListViewClassCodecLo { get; set; }
        public string? ListViewClassCodecll { get; set; }
        public string? ListViewClassCodecSh { get; set; }

        public TimeSpan ListViewClassStartTime { get; set; }
        public int ListViewClassKindInt { get; set; }
        public string? ListViewClassKindString { get; set; }
        public long ListViewClassFileSize { get; set; }
        public string? ListViewClassFileSizeForDisplay { get; set; }
        public int ListViewClassLengthInt { get; set; }
        public int ListViewClassVideoWidthInt { get; set; }
        public string? ListViewClassVideoWidthString { get; set; }
        public int ListViewClassVideoHeightInt { get; set; }
        public string? ListViewClassVideoHeightString { get; set; }
        public int ListViewClassFrameRateInt { get; set; }
        public string? ListViewClassFrameRateString { get; set; }
        public float ListViewClassFrameRaFloat { get; set; }
        public int ListViewClassDisplayRatioW { get; set; }
        public int ListViewClassDisplayRatioH { get; set; }
        public string? ListViewClassCreationTime { get; set; }
        public string? ListViewClassModifiedTime { get; set; }

        public int zzz { get; set; }

        /// <summary>
        /// Every row needs its window up front, because IsChecked calls into it on each change.
        /// </summary>
        public ListViewClass(MainWindow window)
        {
            host = window;
        }

        public int CompareTo(object? obj)
        {
            ListViewClass thisRow = this;
            ListViewClass otherRow = (ListViewClass)obj!;

            // Only this row's sort word is consulted, so all rows in one sort need the same value.
            // Every branch goes through StrCmpLogicalW, so "clip9" sorts before "clip10" whatever
            // the key.
            if (thisRow.ListViewClassForSortWord == "FileExtension")
            {
                return StrCmpLogicalW(thisRow.ListViewClassFileExt, otherRow.ListViewClassFileExt);    //此为sol 2024年4月14日 20:32:21
            }

            if (thisRow.ListViewClassForSortWord == "FolderPath")
            {
                return StrCmpLogicalW(thisRow.ListViewClassFolderPath, otherRow.ListViewClassFolderPath);
            }

            if (thisRow.ListViewClassForSortWord == "EndString")
            {
                return StrCmpLogicalW(thisRow.ListViewClassEndStrForSort, otherRow.ListViewClassEndStrForSort);
            }

            return StrCmpLogicalW(thisRow.ListViewClassFileName, otherRow.ListViewClassFileName);

        }

        /// <summary>
        /// Rows start checked, so a new row's first real change is to unchecked.
        /// </summary>
        private  bool isChecked = true;
        public bool IsChecked
        {
            get => isChecked;
            set
            {
                // Returning on equal values keeps the window from being told about assignments
                // that change nothing.
                if (isChecked == value) return;
                bool oldisChecked = isChecked;
                isChecked = value;
                // Binding listeners are notified first. The window then gets the old and new
                // value, the list name "File_list", the zero-based position and ListViewIndexIncP.
                RaisePropertyChanged("IsChecked");
                host.PropertyChangedVoid(this, "IsChecked", oldisChecked,  value, "File_list", this.ListViewClassIndex - 1, this.ListViewIndexIncP);
            }
        }
    }
}
