/*
 * Manages bookmarks on the playback slider: it adds them at a time, lays out their buttons on the
 * tick bar, exports them to an Excel workbook, turns segments into bookmarks and bookmarks into
 * segments, clears them with undo records, and saves or imports seven numbered favorite lists.
 * vooo.BooClaList holds the bookmark objects, while BookmarkListTime and BookmarkListMargin hold
 * each one's time in seconds and its left pixel offset at the same index. Because of this, every
 * add, sort or clear must update all three lists together, and BooIndexCurrent indexes into all of
 * them. The add button and the segment conversion both add through BookmarkSliderVoid, which calls
 * BookmarkMarginVoid only after the new item is already in BooClaList.
 */
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.Intrinsics.X86;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Xceed.Wpf.Toolkit;

namespace SelvaTro
{
    // Bookmark
    public partial class MainWindow
    {
        // bookmark -- excel -- npoi

        private void BookmarkExportToExcel_Click( object sender, RoutedEventArgs e )
        {
            if ( BoolFileNotExistNPOI( "save", "yy" ) ) { return; }
            if ( vooo.BooClaList.Count <= 0 ) { return; }

            try
            {
                // An empty path from BooExportPathVoid ends the export with nothing written.
                string ss = BooExportPathVoid( "Bookmark", ".xlsx", "" );
                if ( ss == "" ) { return; }

                ISheet sheet = null;

                using ( FileStream fs = new FileStream( ss, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize: 16384 ) )
                {
                    IWorkbook workbook = new XSSFWorkbook(); // excel 파일
                    if ( workbook == null ) { return; }

                    sheet = workbook.CreateSheet( $"Bookmark_List_{vooo.BooClaList.Count}b" ); // 시트 이름  
                    // Freezes the first row so the header stays in view while scrolling.
                    sheet.CreateFreezePane( 0, 1 ); // 틀고정 기능  

                    // column width setting    
                    int ccWidth = 256;
                    // NPOI column widths are in 1/256 of a character, so these columns are 6, 17,
                    // 28 and 70 characters wide.
                    sheet.SetColumnWidth( 0, 6 * ccWidth );
                    sheet.SetColumnWidth( 1, 17 * ccWidth );
                    sheet.SetColumnWidth( 2, 28 * ccWidth );
                    sheet.SetColumnWidth( 3, 70 * ccWidth );


                    // row   
                    int maxRow = 4;

                    // Font   
                    IFont headerFont = workbook.CreateFont();
                    headerFont.IsBold = true;
                    headerFont.FontHeightInPoints = 12.0;

                    ICellStyle headerCellStyle = workbook.CreateCellStyle();
                    headerCellStyle.SetFont( headerFont );
                    headerCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;


                    string iHeader = "";
                    IRow hRow = sheet.CreateRow( 0 ); // 0 : row , 여기서 0이면 1행을 뜻함   
                    // maxRow is the column count here. The first header cell shows the number of
                    // bookmarks instead of a title.
                    for ( int ii = 0; ii < maxRow; ii++ )
                    {
                        NPOI.SS.UserModel.ICell cell = hRow.CreateCell( ii ); // 열지정 0에서 시작 
                        cell.CellStyle = headerCellStyle;
                        if ( ii == 0 ) { iHeader = vooo.BooClaList.Count.ToString(); }
                        else if ( ii == 1 ) { iHeader = "Bookmark time"; }
                        else if ( ii == 2 ) { iHeader = "Time created"; }
                        else if ( ii == 3 ) { iHeader = "Comment"; }
                        else { iHeader = ""; }
                        cell.SetCellValue( iHeader ); // 셀에 들어갈 값   
                    }

                    ICellStyle secondColumnStyle = workbook.CreateCellStyle();
                    secondColumnStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;

                    ICellStyle dateTimeCellStyle = workbook.CreateCellStyle();
                    dateTimeCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Right;

                    // data  
                    string cellString = "";
                    int cellNumF = 0;
                    double cellTime = 0.0;
                    string cellComm = "";

                    // Sorting by time reorders the live list itself, so after export the bookmark
                    // indices follow time order; the time and margin lists and the current
                    // bookmark follow it.
                    BooClass? booCurrent = vooo.BooClaList.ElementAtOrDefault( BooIndexCurrent );
                    vooo.BooClaList.Sort( o => o.CurTimeDouble, "" );
                    BookmarkListsInStepVoid( booCurrent );
                    for ( int iLow = 0; iLow < vooo.BooClaList.Count; iLow++ )
                    {
                        cellTime = vooo.BooClaList[ iLow ].CurTimeDouble;

                        cellComm = "";
                        if ( vooo.BooClaList[ iLow ].IfCommented == 1 )
                        {
                            cellComm = vooo.BooClaList[ iLow ].BooComment;
                        }

                        // Row : 행  
                        IRow dataRow = sheet.CreateRow( iLow + 1 ); // 1행부터  

                        // Data rows start at row 1, below the header. Column 0 holds the 1-based
                        // number as a numeric cell and the others hold text. Column 1 writes the
                        // time as a TimeSpan string with a leading apostrophe, e.g. 75.5 s becomes
                        // '00:01:15.5000000.
                        for ( int jj = 0; jj < maxRow; jj++ )
                        {
                            if ( jj == 0 ) { cellNumF = iLow + 1; }
                            else if ( jj == 1 ) { cellString = $"'{TimeSpan.FromSeconds( cellTime )}"; }
                            else if ( jj == 2 ) { cellString = vooo.BooClaList[ iLow ].CreatedTime; }
                            else if ( jj == 3 ) { cellString = cellComm; }
                            else { cellString = ""; }

                            NPOI.SS.UserModel.ICell newCell = dataRow.CreateCell( jj );
                            if ( jj == 0 )
                            {
                                newCell.SetCellValue( cellNumF ); // float type
                            }
                            else
                            {
                                newCell.SetCellValue( cellString );
                            }

                            // Only column 2, the creation time, gets the centered style.
                            if ( jj == 2 )
                            {
                                newCell.CellStyle = secondColumnStyle; //스타일 적용  
                            }
                        }
                    }


                    // ++     

                    IRow iRow = sheet.CreateRow( vooo.BooClaList.Count + 1 );
                    // A footer row right after the last bookmark records when the workbook was
                    // written.
                    NPOI.SS.UserModel.ICell cell1 = iRow.CreateCell( 1 );
                    cell1.SetCellValue( "Created on ::" );
                    cell1.CellStyle = secondColumnStyle;
                    iRow.CreateCell( 2 ).SetCellValue( ( " " ) + DateTime.Now.ToString() );


                    // XSSFWorkbook builds everything in memory; the file receives its content only
                    // at this Write.
                    workbook.Write( fs, leaveOpen: false );
                    fs.Close();



                    ProgTimerA_MessageDoneVlc( 700, "Done" );
                    SystemSounds.Beep.Play();
                }
            }
            catch ( Exception ex )
            {
                CatchVoidEx( "\n\n" + ex.ToString(), "Catch, Bookmark Save , Excel" );
            }
        }







        #region BookmarkSliderButton_Click

        private void BookmarkSliderButton_Click( object sender, RoutedEventArgs e )
        {
            if ( SourceNullReturnVoid() ) { return; }

            MmkkTimeMaxVoid();

            // mmkk.Time is in milliseconds and is converted to seconds here. "New" stamps a fresh
            // creation time, and "AddButton" lets BookmarkSliderVoid select the new bookmark and
            // update an open comment window.
            BookmarkSliderVoid( TimeSpan.FromMilliseconds( mmkk.Time, 0L ).TotalSeconds, "New", "", "", -1, "AddButton" ); // mmkk.Time 는 ms단위
            BookmarkButtonJuTextVoid( 0, "yy" );
        }




        private void BookmarkSliderButton_MouseRightButtonUp( object sender, MouseButtonEventArgs e )
        {
        }



        /// <summary>
        /// Computes a bookmark's left offset on the tick bar and stores it. It then narrows this
        /// button or its left neighbour so the 52-pixel-wide buttons do not overlap. ii must be the
        /// bookmark's index in BooClaList.
        /// </summary>
        private double BookmarkMarginVoid( int ii, double currentPositionTime )
        {
            double sActualWidth = SliderTickBarCanvas.ActualWidth; // slider tick canvas width    
            double sliderMaximum = DDDurationAB.TotalSeconds; // vlc 형태는 다를수 있음    
            // For a duration of 1 s or less it returns 0 without storing a margin or changing the
            // bookmark.
            if ( sliderMaximum <= 1 ) { return 0; }

            if ( sliderMaximum < currentPositionTime )
            {
                currentPositionTime = sliderMaximum;
            }

            // margin position    
            double bookmarkMargin = ( currentPositionTime * sActualWidth ) / sliderMaximum;

            // The offset is the time scaled to the canvas width: 30 s of 120 s on a 600 px canvas
            // gives 150 px. It is then kept between 1 and width - 30.
            if ( bookmarkMargin > ( sActualWidth - 30 ) )
            {
                bookmarkMargin = sActualWidth - 30;
            }

            if ( bookmarkMargin < 1 ) // 값이 없으면 버튼이 겹친다    
            {
                bookmarkMargin = 1;
            }

            // BookmarkListMargin stays parallel to BooClaList only when this append follows the
            // Add of item ii.
            BookmarkListMargin.Add( bookmarkMargin );
            vooo.BooClaList[ ii ].MarginO = new Thickness( bookmarkMargin, 0, 0, 0 );
            vooo.BooClaList[ ii ].MarginLeft = bookmarkMargin;
            vooo.BooClaList[ ii ].BooWidth = 52;

            double preVal = 0.0;
            double nextVal = 0.0;
            // Uses a sorted copy, including the new margin, to find the nearest margins strictly
            // right and left of it; a value of 0 means none was found.
            List<double> LilaLilDou = new List<double>( BookmarkListMargin );
            LilaLilDou.Sort();

            // Next方   
            for ( int hi = 0; hi < LilaLilDou.Count; hi++ )
            {
                if ( LilaLilDou[ hi ] > bookmarkMargin )
                {
                    nextVal = LilaLilDou[ hi ];

                    break;
                }
            }

            // 2nd 방   
            LilaLilDou.Reverse();
            for ( int jj = 0; jj < LilaLilDou.Count; jj++ )
            {
                if ( LilaLilDou[ jj ] < bookmarkMargin )
                {
                    preVal = LilaLilDou[ jj ];
                    break;
                }
            }


            // next margin value 와의 width for 가까워지면 width for 설정    
            if ( nextVal > 0 )
            {
                // If the next button starts within 52 px, this button is cut to the gap, e.g.
                // margins 150 and 170 give it width 20.
                double niDiff = nextVal - bookmarkMargin;
                if ( niDiff > 0 && niDiff < 52 ) { vooo.BooClaList[ ii ].BooWidth = niDiff; }
            }

            // 2nd margin value 와의 width for 가까워지면 width for 설정    
            double niDiff2 = bookmarkMargin - preVal;
            // Here the left neighbour is narrowed to the gap instead. It is located by IndexOf in
            // BookmarkListMargin, whose index matches BooClaList, and the jj >= 0 guard skips a
            // value with no match.
            if ( niDiff2 > 0 && niDiff2 < 52 )
            {
                int jj = BookmarkListMargin.IndexOf( preVal );
                if ( jj >= 0 ) { vooo.BooClaList[ jj ].BooWidth = niDiff2; }
            }
            return bookmarkMargin;
        }

        /// <summary>
        /// After BooClaList is sorted, puts BookmarkListTime and BookmarkListMargin in its order
        /// again, so index i of all three names the same bookmark, and points BooIndexCurrent at
        /// booCurrent, the bookmark it named before the sort.
        /// </summary>
        private void BookmarkListsInStepVoid( BooClass? booCurrent )
        {
            BookmarkListTime.Clear();
            BookmarkListMargin.Clear();
            for ( int ii = 0; ii < vooo.BooClaList.Count; ii++ )
            {
                BookmarkListTime.Add( vooo.BooClaList[ ii ].CurTimeDouble );
                BookmarkListMargin.Add( vooo.BooClaList[ ii ].MarginLeft );
            }
            // booCurrent is null when BooIndexCurrent was out of range before the sort, and
            // BooIndexCurrent is then left unchanged.
            if ( booCurrent != null )
            {
                BooIndexCurrent = vooo.BooClaList.IndexOf( booCurrent );
            }
        }



        /// <summary>
        /// Adds one bookmark at currentPositionTime seconds. It returns "" on success or when it
        /// skips, and "break" after an exception so looping callers can stop. fromWhere decides
        /// whether the new bookmark becomes current and whether the open comment window shows its
        /// time.
        /// </summary>
        public string BookmarkSliderVoid( double currentPositionTime, string ssCreatedTime, string BookmarkCommentString
            , string IfCommentEmptyThenIndex, int undoIndex, string fromWhere )
        {
            try
            {
                if ( vooo.KindCurrentVideo == "Image" ) { return ""; }

                int iiBooCountCurrent = vooo.BooClaList.Count;

                if ( currentPositionTime < 0 ) { currentPositionTime = 0; }
                // TimeSpanMaxModified is in milliseconds, hence the * 1000 and / 1000; the time is
                // clamped to between 0 and that maximum in seconds.
                if ( ( currentPositionTime * 1000 ) > TimeSpanMaxModified )
                {
                    currentPositionTime = TimeSpanMaxModified / 1000;
                }


                // 같은 bookmark time 이 이미 있으면 0.000001 초씩 더해준다  
                if ( BookmarkListTime.IndexOf( currentPositionTime ) >= 0 )
                {
                    List<double> lidou = BookmarkListTime.ConvertAll( x => x ).ToList(); // copy and change to List<double>   
                    lidou.Sort();
                    int ni = lidou.IndexOf( currentPositionTime );

                    // Walks the sorted times from the duplicate, adding 0.000001 s until the value
                    // falls below the next time. Example: with 10, 10.000001 and 12 s present, a
                    // new 10 becomes 10.000002.
                    double diVal = currentPositionTime + 0.000001;
                    for ( int hie = ni; hie < ( lidou.Count - 1 ); hie++ )
                    {
                        if ( diVal < lidou[ hie + 1 ] ) { break; }
                        diVal += 0.000001;
                    }
                    currentPositionTime = diVal;
                }







                // BooIndexIncV increments on every bookmark created, giving each a distinct
                // IndexInc.
                BooClass d = new BooClass( this ) { IndexInc = BooIndexIncV++, CurTimeDouble = currentPositionTime, };
                if ( ssCreatedTime == "New" ) // bookmark 을 table 에서 add할때  date 는 새로 생성으로 들어온다  
                {
                    d.CreatedTime = $"{DateTime.Now.ToShortDateString()}__{DateTime.Now.TimeOfDay}";
                }
                else
                {
                    // Any value other than "New" is stored as given, keeping an existing creation
                    // time.
                    d.CreatedTime = ssCreatedTime;
                }

                d.IfCommented = 0;
                if ( string.IsNullOrEmpty( BookmarkCommentString ) )
                {
                    if ( IfCommentEmptyThenIndex == "nn" )
                    {
                        d.BooComment = "";
                    }
                    else
                    {
                        // The placeholder is the new bookmark's 1-based number, e.g. "4" when
                        // three already exist. It stays with IfCommented 0, and the comment window
                        // and export show BooComment only when IfCommented is 1.
                        d.BooComment = ( iiBooCountCurrent + 1 ).ToString();
                    }
                }
                else
                {
                    d.IfCommented = 1;
                    d.BooComment = BookmarkCommentString;
                }

                if ( FullScreenType == "NormalMinimum" || FullScreenType == "FullMinimum" )
                {
                    d.BooHeight = 17; // full window 에서 마우스가 밑으로 내려와 있을때 , boo 보여주기 상태
                }
                else
                {
                    d.BooHeight = 20;  // full window 에서 마우스가 올라갈때 22 , normal window 에서는 20
                }


                // 실제 new 를 table 에 additem 하는 곳
                vooo.BooClaList.Add( d );
                // The Add must come first: iiBooCountCurrent, the count before the add, is the new
                // item's index that BookmarkMarginVoid writes to. BookmarkMarginVoid appends the
                // margin and the next line appends the time, keeping the three lists parallel.
                BookmarkMarginVoid( iiBooCountCurrent, currentPositionTime );

                BookmarkListTime.Add( currentPositionTime );


                // The new bookmark becomes current only when the comment window is open and the
                // add came from the add button or the window's time box; otherwise BooIndexVoid
                // gets -1.
                if ( BookmarkCommentWindowRoot.Visibility == Visibility.Visible && ( fromWhere == "AddButton" || fromWhere == "BooWinTimeBox" ) )
                { BooIndexCurrent = BooIndexVoid( vooo.BooClaList.Count - 1 ); }
                else
                {
                    BooIndexCurrent = BooIndexVoid( -1 );
                }

                // Only an add-button add with the window open goes on to clear the comment box and
                // show the new time.
                if ( BookmarkCommentWindowRoot.Visibility != Visibility.Visible || fromWhere != "AddButton" ) { return ""; }

                BooWinMoveButtonClicked = "yySliderVoid";
                BooCommTextBoxCurr.Text = "";
                double tickLeng = currentPositionTime;

                // 360000 s is 100 h; any longer time is shown as 352800 s, which is 98 h.
                if ( tickLeng >= 360000 ) { tickLeng = 352800; } // 99시간 다되어도 오류가 발생하지 않게   

                // Set to "nn" before the time box value is assigned, so code reacting to that
                // assignment sees "nn".
                BookmarkTimeModifiedAtInputBox = "nn";
                BookmarkWindowTimeSpanBox.Value = TimeSpan.FromSeconds( tickLeng );
            }
            catch ( Exception ex )
            {
                CatchVoidEx( "\n\n" + ex.ToString(), "Catch, Bookmark Slider Void" );
                return "break";
            }

            return "";
        }


        #endregion BookmarkSliderButton_Click // bookmark 




        private void BooMakeFromSeg_CutFromOnly_Check_Click( object sender, RoutedEventArgs e ) { BooMakeFromSegVoid( "CutFromOnly", true ); }
        private void BooMakeFromSeg_CutFromOnly_UnCheck_Click( object sender, RoutedEventArgs e ) { BooMakeFromSegVoid( "CutFromOnly", false ); }
        private void BooMakeFromSeg_FromCutTo_Check_Click( object sender, RoutedEventArgs e ) { BooMakeFromSegVoid( "FromCutTo", true ); }
        private void BooMakeFromSeg_FromCutTo_UnCheck_Click( object sender, RoutedEventArgs e ) { BooMakeFromSegVoid( "FromCutTo", false ); }

        /// <summary>
        /// Adds a bookmark at the start (CutFromOnly) or end (FromCutTo) of each segment whose
        /// check box state equals bbIfCheck, carrying the segment's comment. The check handlers
        /// pass true and the uncheck handlers pass false.
        /// </summary>
        private void BooMakeFromSegVoid( string fromWhere, bool bbIfCheck )
        {
            try
            {
                if ( SourceNullReturnVoid() ) { return; }
                if ( IfOpenedDurTooSmall == "yy" ) { return; }
                if ( vooo.KindCurrentVideo == "Image" ) { return; }

                if ( vooo.ProjectSegmentList.Count <= 0 ) { return; }

                int endCutToCount = 0;
                TimeSpan CutFrom = TimeSpan.Zero; TimeSpan CutTo = TimeSpan.Zero;
                string sItem = "";
                if ( fromWhere == "CutFromOnly" )
                {
                    for ( int ii = 0; ii < vooo.ProjectSegmentList.Count; ii++ )
                    {
                        if ( vooo.ProjectSegmentList[ ii ].SegmentCheckBoxBool == bbIfCheck )
                        {
                            CutFrom = vooo.ProjectSegmentList[ ii ].CutFrom;
                            sItem = vooo.ProjectSegmentList[ ii ].SegmentCommentString;
                            // "   Comment   " counts as no comment, so with "yy" such a bookmark
                            // gets a number placeholder instead.
                            if ( sItem == "   Comment   " ) { sItem = ""; }
                            // A "break" from BookmarkSliderVoid stops the loop after a failed add.
                            if ( BookmarkSliderVoid( CutFrom.TotalSeconds, "New", sItem, "yy", -1, "" ) == "break" ) { break; }
                        }
                    }
                }
                else
                {
                    for ( int ii = 0; ii < vooo.ProjectSegmentList.Count; ii++ )
                    {
                        if ( vooo.ProjectSegmentList[ ii ].SegmentCheckBoxBool == bbIfCheck )
                        {
                            CutTo = vooo.ProjectSegmentList[ ii ].CutTo;
                            // Only the first segment whose CutTo reaches SourceDuration adds a
                            // bookmark at its end; any later one is counted and skipped.
                            if ( CutTo >= vooo.SourceDuration ) { endCutToCount++; }

                            sItem = vooo.ProjectSegmentList[ ii ].SegmentCommentString;
                            if ( sItem == "   Comment   " ) { sItem = ""; }
                            if ( ( CutTo >= vooo.SourceDuration && endCutToCount > 1 ) == false ) // 가장 마지막에도 CutTo는 있기 때문에 마지막 전까지만 이것이 성립됨          
                            {
                                if ( BookmarkSliderVoid( CutTo.TotalSeconds, "New", sItem, "yy", -1, "" ) == "break" ) { break; }
                            }
                        }
                    }
                }

                // The bookmark button text is refreshed once, after all adds.
                BookmarkButtonJuTextVoid( 0, "yy" );
            }
            catch ( Exception ex )
            {
                CatchVoidEx( "\n\n" + ex.ToString(), "Catch, Make Bookmark From Current Segment" );
            }
        }



        private void Bookmark_MakeSeg_1Boo_1Seg_Click( object sender, RoutedEventArgs e ) { Bookmark_MakeSegmentVoid( "1Seg" ); }
        private void Bookmark_MakeSeg_1Boo_2Seg_Click( object sender, RoutedEventArgs e ) { Bookmark_MakeSegmentVoid( "2Seg" ); }


        /// <summary>
        /// Turns bookmarks into project segments in time order, each segment taking the comment of
        /// the bookmark that opens it. With "1Seg", each bookmark opens a segment ending at the
        /// next, plus an uncommented segment from 0 when the first is at least 1 s in; bookmarks at
        /// 5, 20 and 40 s in a 60 s source give 0–5, 5–20, 20–40 and 40–60. With "2Seg", bookmarks
        /// pair up 1st–2nd, 3rd–4th, so the same bookmarks give 5–20 and 40–60.
        /// </summary>
        private void Bookmark_MakeSegmentVoid( string fromWhere )
        {
            try
            {
                if ( vooo.BooClaList.Count <= 0 ) { return; }
                if ( SourceNullReturnVoid() ) { return; }

                // UndoNotToAdd stays "yy" while segments are added and is reset in finally, even
                // after an exception.
                UndoNotToAdd = "yy";

                int indexOfTime = 0;
                // Unsorted copies of times and comments at matching indexes; an uncommented
                // bookmark contributes "".
                List<double> bppBooListCurTimeDouble = new List<double>( 8 );
                List<string> bppBooListCommentString = new List<string>( 8 ); // Comment        

                for ( int ii = 0; ii < vooo.BooClaList.Count; ii++ )
                {
                    bppBooListCurTimeDouble.Add( vooo.BooClaList[ ii ].CurTimeDouble );

                    if ( vooo.BooClaList[ ii ].IfCommented == 1 )
                    {
                        bppBooListCommentString.Add( vooo.BooClaList[ ii ].BooComment );
                    }
                    else
                    {
                        bppBooListCommentString.Add( "" );
                    }
                }

                double gtmTime = 0.0;
                // nfndL supplies the time order, and each time is looked up in the unsorted copy
                // to find its comment.
                List<double> nfndL = bppBooListCurTimeDouble.ToList(); // == .ToList(); 이거는 Olist가 comming<double> 일때  
                nfndL.Sort();


                int addNullIfOdd = 1;

                int ePSLCount = vooo.ProjectSegmentList.Count;
                TimeSpan newCutFrom = TimeSpan.Zero, dis = TimeSpan.Zero;

                string gfhh = "", cCOD = "";

                if ( fromWhere == "1Seg" )
                {
                    for ( int jj = 0; jj < nfndL.Count; jj++ )
                    {
                        gtmTime = nfndL[ jj ];
                        indexOfTime = bppBooListCurTimeDouble.IndexOf( gtmTime );
                        if ( indexOfTime >= 0 )
                        {
                            dis = TimeSpan.FromSeconds( gtmTime );
                            gfhh = bppBooListCommentString[ indexOfTime ];

                            if ( jj == 0 )
                            {
                                newCutFrom = dis;
                                cCOD = gfhh;

                                if ( dis >= TimeSpan.FromSeconds( 1 ) )
                                {
                                    vooo.SegmentAddVoid( TimeSpan.Zero, dis, "", true );
                                }
                            }
                            else
                            {
                                vooo.SegmentAddVoid( newCutFrom, dis, cCOD, true );

                                newCutFrom = dis;
                                cCOD = gfhh;

                                bppBooListCurTimeDouble.RemoveAt( indexOfTime );
                                bppBooListCommentString.RemoveAt( indexOfTime );
                            }
                        }
                    }
                }
                else
                {
                    for ( int jj = 0; jj < nfndL.Count; jj++ )
                    {
                        gtmTime = nfndL[ jj ];
                        indexOfTime = bppBooListCurTimeDouble.IndexOf( gtmTime );
                        if ( indexOfTime >= 0 )
                        {
                            dis = TimeSpan.FromSeconds( gtmTime );
                            gfhh = bppBooListCommentString[ indexOfTime ];


                            // addNullIfOdd is the remainder of (jj + 1) / 2. It is 1 on the 1st,
                            // 3rd, ... time, which opens a pair, and 0 on the 2nd, 4th, ..., which
                            // closes it with a segment.
                            Math.DivRem( jj + 1, 2, out addNullIfOdd );
                            if ( addNullIfOdd == 1 )
                            {
                                newCutFrom = dis;
                                cCOD = gfhh;
                            }
                            else
                            {
                                vooo.SegmentAddVoid( newCutFrom, dis, cCOD, true );

                                bppBooListCurTimeDouble.RemoveAt( indexOfTime );
                                bppBooListCommentString.RemoveAt( indexOfTime );
                            }
                        }
                    }
                }

                // A value of 1 here means a segment is still open. In "1Seg" that is always the
                // case, since only the "2Seg" branch changes it; in "2Seg" it happens with an odd
                // count. The open segment runs to SourceDuration, except that a single bookmark in
                // "2Seg" yields 0 to that bookmark.
                if ( addNullIfOdd == 1 )
                {
                    if ( vooo.BooClaList.Count == 1 && fromWhere == "2Seg" )
                    {
                        vooo.SegmentAddVoid( TimeSpan.Zero, newCutFrom, cCOD, true );
                    }
                    else
                    {
                        vooo.SegmentAddVoid( newCutFrom, vooo.SourceDuration, cCOD, true );
                    }
                }

                vooo.RemoveAllSegFinishVoid();
                SegCommentWinTextBoxAVoid();
                SegmentCountOfCommented_TextVoid();
            }
            catch ( Exception ex )
            {
                CatchVoidEx( "\n\n" + ex.ToString(), "Catch, Bookmark , Make Segments With" );
            }
            finally
            {
                UndoNotToAdd = "";
            }
        }







        /// <summary>
        /// Records one bookmark for undo and logs its removal, so it must run before the bookmark
        /// leaves BooClaList. An uncommented bookmark is logged with an empty comment.
        /// </summary>
        private void UndoBookmarkLogVoid( int iiIndexA )
        {
            string cmm = vooo.BooClaList[ iiIndexA ].BooComment;
            if ( vooo.BooClaList[ iiIndexA ].IfCommented == 0 )
            {
                cmm = "";
            }

            // A 40-character comment keeps its first 33 characters plus " ~~", and this shortened
            // text, not the full one, is what BooUndoComm stores.
            if ( cmm.Length > 33 )
            {
                cmm = cmm.Substring( 0, 33 ) + " ~~";
            }

            cmm = cmm.Replace( "Bulk_", "bulk " );

            BooUndoCurTime.Add( vooo.BooClaList[ iiIndexA ].CurTimeDouble );
            BooUndoCreaTime.Add( vooo.BooClaList[ iiIndexA ].CreatedTime );
            BooUndoComm.Add( cmm );

            vooo.AppendLog( "Bookmark", "Remove", "   " + cmm );
        }


        private void BookmarkClearAll_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                // UndoIsBulk holds the number of bookmarks removed together while each one is
                // logged; finally resets it to 0.
                UndoIsBulk = vooo.BooClaList.Count;
                for ( int ii = 0; ii < vooo.BooClaList.Count; ii++ )
                {
                    UndoBookmarkLogVoid( ii );
                }

                // All three parallel lists are cleared together.
                vooo.BooClaList.Clear();
                BookmarkListTime.Clear();
                BookmarkListMargin.Clear();
                BookmarkButtonJuTextVoid( 0, "yy" );
            }
            catch ( Exception ex )
            {
                CatchVoidEx( "\n\n" + ex.ToString(), "Catch, " );
            }
            finally
            {
                UndoIsBulk = 0;

            }
        }


        /// <summary>
        /// With no bookmarks it returns at once, leaving bookmark undo and redo entries untouched.
        /// Otherwise it clears the bookmarks and removes every undo and redo entry starting with
        /// "Bookmark".
        /// </summary>
        public void SliderBookmarkResetFull()  // for closed file 등 totally init 를 하고 싶을때 
        {
            if ( vooo.BooClaList.Count <= 0 ) { return; }

            vooo.BooClaList.Clear();
            BookmarkListTime.Clear();
            BookmarkListMargin.Clear();
            BookmarkButtonJuTextVoid( 0, "yy" );

            // undo, redo by bookmark 을 모두 제거            
            BooUndoCurTime.Clear(); BooUndoCreaTime.Clear(); BooUndoComm.Clear();
            BooRedoCurTime.Clear();

            // Walks backwards so each RemoveAt does not shift entries not yet checked.
            for ( int ii = UndoListO.Count - 1; ii >= 0; ii-- )
            {
                if ( UndoListO[ ii ].StartsWith( "Bookmark" ) )
                {
                    UndoListO.RemoveAt( ii );
                }
            }

            for ( int ii = RedoListO.Count - 1; ii >= 0; ii-- )
            {
                if ( RedoListO[ ii ].StartsWith( "Bookmark" ) )
                {
                    RedoListO.RemoveAt( ii );
                }
            }
        }






        private void BookmarkAutoSaveMenu_Click( object sender, RoutedEventArgs e )
        {
            if ( ToggleBookmarkAutoSave.IsOn )
            {
                ToggleBookmarkAutoSave.IsOn = false; return;
            }

            ToggleBookmarkAutoSave.IsOn = true;
        }

        private void BookmarkAutoSaveUsageTip_Click( object sender, RoutedEventArgs e )
        {
            MainWindowVM.MessageBoxMaOKOnly( "Auto-save bookmarks , for each file , whenever closing a video ?", "" );
        }


        private void BookmarkButtonUsageTip_Click( object sender, RoutedEventArgs e )
        {
            // The tooltips on the add and jump buttons are turned off once this tip has been
            // shown.
            BookmarkSliderButton.ToolTip = ""; ToolTipService.SetIsEnabled( BookmarkSliderButton, false );
            ToolTipService.SetIsEnabled( BookmarkButtonJumpO, false );

            MainWindowVM.MessageBoxMaOKOnly( "Use the 1 ~ 7 buttons on this context menu to save or import" +
                                "\n" + "    bookmark list temporarily or as a favorite ." +
                                System.Environment.NewLine + "\t   L :: Import         R :: Save" + "\n" +
                                "\n-------------------------------------------------------------------\n" +
                                "\n<<<  On This Button  >>>" + System.Environment.NewLine +
                                "L :; Put a bookmark" + System.Environment.NewLine + "   = Ctrl + L  on the slider" + System.Environment.NewLine +
                                "Wheel :; Comment window" +
                                "\n\n<<<  On Each Bookmark  >>>" + System.Environment.NewLine +
                                "L :; Jump to its position" + System.Environment.NewLine +
                                "R :; Remove" + System.Environment.NewLine +
                                "Wheel :; Comment window"
                                , "" );
        }



        /// <summary>
        /// Imports favorite list iiWhichFav from the Lists folder under FolderMyDocumentsKLVC, then
        /// shows on the clicked button how many bookmarks were added.
        /// </summary>
        private void BookmarkFavoriteFileOpenVoid( object sender, int iiWhichFav )
        {
            if ( SourceNullReturnVoid() ) { return; }

            if ( vooo.KindCurrentVideo == "Image" ) { MainWindowVM.MessageBoxMaOKOnly( "Unable to import bookmarks if the current media is image .", "" ); return; }

            string asFile = Path.Combine( FolderMyDocumentsKLVC, $"Lists\\" + $"Bookmark_Favorite_for_Quick_Use_{iiWhichFav}_.txt" );
            if ( File.Exists( asFile ) == false )
            {
                // The missing-file message appears only while button 1 still reads " 1 ", before
                // any favorite label has been set; the clicked button then shows 0.
                if ( ( BookmarkFavoriteSaOp_1.Content ).ToString() == " 1 " )
                {
                    MainWindowVM.MessageBoxMaOKOnly( "Unable to import because it has not yet been saved . Right-click me to save it .", "" );
                }
                BookmarkFavoriteBtnTextVoid( sender, 0 ); return;
            }

            // The difference from this count is the number imported, and the finally block shows
            // it even if the import throws.
            int iCount = vooo.BooClaList.Count;
            try
            {
                BookmarkImportVoid( asFile, "", "", "yy", "" );
            }
            catch ( Exception ex )
            {
                CatchVoidEx( "\n\n" + ex.ToString(), "Catch, " );
            }
            finally
            {
                BookmarkFavoriteBtnTextVoid( sender, vooo.BooClaList.Count - iCount );
            }
        }



        /// <summary>
        /// Saves all current bookmarks to favorite file ii and shows their total on the clicked
        /// button.
        /// </summary>
        private void BookmarkFavoriteFileSaveVoid( object sender, int ii )
        {
            if ( SourceNullReturnVoid() ) { return; }

            try
            {
                string asFile = Path.Combine( FolderMyDocumentsKLVC, $"Lists\\" + $"Bookmark_Favorite_for_Quick_Use_{ii}_.txt" );
                BookmarkSaveVoid( "QuickUse", "", asFile );

                BookmarkFavoriteBtnTextVoid( sender, vooo.BooClaList.Count );
            }
            catch ( Exception ex )
            {
                CatchVoidEx( "\n\n" + ex.ToString(), "Catch, Bookmark Favorite File Save Void" );
            }
        }





        /// <summary>
        /// On first use, while button 1 still reads " 1 ", all seven labels become "0". The sender
        /// then shows iCount, with a negative count shown as 0.
        /// </summary>
        private void BookmarkFavoriteBtnTextVoid( object sender, int iCount )
        {
            if ( (string)BookmarkFavoriteSaOp_1.Content == " 1 " )
            {
                BookmarkFavoriteSaOp_1.Content = "0"; BookmarkFavoriteSaOp_2.Content = "0"; BookmarkFavoriteSaOp_3.Content = "0"; BookmarkFavoriteSaOp_4.Content = "0";
                BookmarkFavoriteSaOp_5.Content = "0"; BookmarkFavoriteSaOp_6.Content = "0"; BookmarkFavoriteSaOp_7.Content = "0";
            }

            if ( iCount < 0 ) { iCount = 0; }
            ( sender as Button ).Content = iCount.ToString();
        }




        /// <summary>
        /// A left click imports favorite n and a right click saves to it, for n from 1 to 7.
        /// </summary>
        private void BookmarkFavoriteSaOp_1_Click( object sender, RoutedEventArgs e ) { BookmarkFavoriteFileOpenVoid( sender, 1 ); }
        private void BookmarkFavoriteSaOp_2_Click( object sender, RoutedEventArgs e ) { BookmarkFavoriteFileOpenVoid( sender, 2 ); }
        private void BookmarkFavoriteSaOp_3_Click( object sender, RoutedEventArgs e ) { BookmarkFavoriteFileOpenVoid( sender, 3 ); }
        private void BookmarkFavoriteSaOp_4_Click( object sender, RoutedEventArgs e ) { BookmarkFavoriteFileOpenVoid( sender, 4 ); }
        private void BookmarkFavoriteSaOp_5_Click( object sender, RoutedEventArgs e ) { BookmarkFavoriteFileOpenVoid( sender, 5 ); }
        private void BookmarkFavoriteSaOp_6_Click( object sender, RoutedEventArgs e ) { BookmarkFavoriteFileOpenVoid( sender, 6 ); }
        private void BookmarkFavoriteSaOp_7_Click( object sender, RoutedEventArgs e ) { BookmarkFavoriteFileOpenVoid( sender, 7 ); }


        private void BookmarkFavoriteSaOp_1_MouseRightButtonUp( object sender, MouseButtonEventArgs e ) { BookmarkFavoriteFileSaveVoid( sender, 1 ); }
        private void BookmarkFavoriteSaOp_2_MouseRightButtonUp( object sender, MouseButtonEventArgs e ) { BookmarkFavoriteFileSaveVoid( sender, 2 ); }
        private void BookmarkFavoriteSaOp_3_MouseRightButtonUp( object sender, MouseButtonEventArgs e ) { BookmarkFavoriteFileSaveVoid( sender, 3 ); }
        private void BookmarkFavoriteSaOp_4_MouseRightButtonUp( object sender, MouseButtonEventArgs e ) { BookmarkFavoriteFileSaveVoid( sender, 4 ); }
        private void BookmarkFavoriteSaOp_5_MouseRightButtonUp( object sender, MouseButtonEventArgs e ) { BookmarkFavoriteFileSaveVoid( sender, 5 ); }
        private void BookmarkFavoriteSaOp_6_MouseRightButtonUp( object sender, MouseButtonEventArgs e ) { BookmarkFavoriteFileSaveVoid( sender, 6 ); }
        private void BookmarkFavoriteSaOp_7_MouseRightButtonUp( object sender, MouseButtonEventArgs e ) { BookmarkFavoriteFileSaveVoid( sender, 7 ); }
    }
}
