/*
 * Opens the bookmark comment window on one bookmark and shows that bookmark's frame in a second
 * player, mmcb. BookmarkWindowOpenVoid picks the bookmark in one of two ways: by the given index,
 * or, when that index is out of range, by the bookmark nearest the main player's position. It then
 * fills the comment and time boxes, shows the window and passes the chosen index to mmcbOpenVoid.
 * mmcbOpenVoid loads the opened file only when it differs from the one already in mmcb, seeks to
 * the bookmark, and starts a timer whose first tick pauses playback.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.Generic;
using LibVLCSharp.Shared;
using System.IO;
using Xceed.Wpf.Toolkit;





namespace SelvaTro
{
    public partial class MainWindow
    {
        private void BookmarkSliderButton_MouseWheel( object sender, MouseWheelEventArgs e )
        {
            // -11 is never a valid index, so BookmarkWindowOpenVoid picks the bookmark nearest the
            // current playback position.
            BookmarkWindowOpenVoid( "", -11 );
        }


        private void BookmarkWindowOpenVoid( string ss, int iiIndexCurr )
        {
            try
            {
                if ( vooo.BooClaList.Count > 0 )
                {
                    int ifoo = -11;
                    // ifoo is a position in this sorted copy of the times, while iiIndexCurr stays
                    // an index into BookmarkListTime and BooClaList.
                    List<double> lii = new List<double>( BookmarkListTime );
                    lii.Sort();

                    if ( iiIndexCurr >= 0 && iiIndexCurr < lii.Count )
                    {
                        ifoo = lii.IndexOf( BookmarkListTime[ iiIndexCurr ] );
                    }
                    else
                    {
                        MmkkTimeMaxVoid();
                        double espPia4 = TimeSpan.FromMilliseconds( mmkk.Time, 0L ).TotalSeconds;
                        // Finds the first bookmark more than 0.1 s after the current time, then
                        // steps back one if the previous bookmark is closer. Example: with times
                        // 10, 20 and 30 s at position 12 s, 20 is found, but 12-10 < 20-12, so 10
                        // is chosen; at 18 s, 20 stays.
                        for ( int jj = 0; jj < lii.Count; jj++ )
                        {
                            if ( lii[ jj ] - espPia4 > 0.1 )
                            {
                                ifoo = jj; break;
                            }
                        }

                        // 0.092 ~ 0.1 정도가 지난 후부터 현재 버튼으로 인식    
                        if ( ifoo >= 1 )
                        {
                            if ( espPia4 - lii[ ifoo - 1 ] < lii[ ifoo ] - espPia4 ) ifoo--;
                        }

                        // If ifoo is still -11, no bookmark lies ahead, so the last one is taken.
                        if ( ifoo == -11 ) { ifoo = lii.Count - 1; } // 제일 마지막 버튼 선택                     

                        iiIndexCurr = BookmarkListTime.IndexOf( lii[ ifoo ] );
                        if ( iiIndexCurr < 0 ) { iiIndexCurr = 0; }
                    }



                    BooIndexCurrent = BooIndexVoid( iiIndexCurr );
                    BooWinMoveButtonClicked = "yy";

                    string gjeoo = "";
                    if ( vooo.BooClaList[ iiIndexCurr ].IfCommented == 1 ) { gjeoo = vooo.BooClaList[ iiIndexCurr ].BooComment; }

                    BooCommTextBoxCurr.Text = gjeoo;
                    BookmarkWinTimeBoxNullVoid( "CommentWin", iiIndexCurr );


                    // ifoo + 1 is the bookmark's 1-based place in time order.
                    BookmarkButtonJuTextVoid( ifoo + 1, "" );
                }

                BooCommTextBoxA.Text = "";
                BooWinMoveButtonClicked = "";
                BookmarkTimeModifiedAtInputBox = "";
                BookWinButtonJumpTextA.Text = "⮂";
                BookWinButtonJumpTextA.FontSize = 18;

                VlcCommWinBooView.Visibility = Visibility.Visible; VlcCommWinBooGridM.Visibility = Visibility.Visible;


                // bookmark-comment-window 에 comment box 에서 커서가 항상 위치하도록한다            
                VideoScreenCenterBottomVoidVisible( BookmarkCommentWindowRoot, BooCommTextBoxA );

                // With no bookmarks, iiIndexCurr is still -11 here, so mmcbOpenVoid loads the file
                // but does not seek.
                mmcbOpenVoid( iiIndexCurr );
            }
            catch
            {
                MessageCatchVoid_A( "Catch, Bookmark Window Open Void" );
            }
        }



        private void mmcbOpenVoid( int iIndex )
        {
            // The view's Uid holds the path last loaded into mmcb, so reopening the window on the
            // same file does not reload it.
            string playee = pathOfOpenedFile;
            if ( playee != VlcCommWinBooView.Uid )
            {
                if ( System.IO.File.Exists( playee ) == false ) { return; }

                // Blocks until the dispatcher reaches ApplicationIdle priority, so pending UI work
                // runs before playback starts.
                App.Current.Dispatcher.BeginInvoke( DispatcherPriority.ApplicationIdle, (Action)( () => { } ) ).Wait();

                using ( var media = new Media( libVLC, new Uri( playee ) ) )
                {
                    mmcb.Play( media );
                    VlcCommWinBooView.Uid = playee;
                }
            }

            if ( iIndex >= 0 && iIndex < vooo.BooClaList.Count )
            {
                mmcb.SeekTo( TimeSpan.FromSeconds( vooo.BooClaList[ iIndex ].CurTimeDouble ) );
            }

            // mmcb plays until the first 100 ms tick, when TimerCommWinVoidBoo pauses it on the
            // sought position.
            TimerCommWinPlayPause.Interval = TimeSpan.FromMilliseconds( 100 );
            TimerCommWinPlayPause.Tick += TimerCommWinVoidBoo;
            TimerCommWinPlayPause.Start();
        }

        public void TimerCommWinVoidBoo( object sender, EventArgs e )
        {
            // Detaching the handler and stopping the timer lets it act once per open.
            TimerCommWinPlayPause.Tick -= TimerCommWinVoidBoo;
            TimerCommWinPlayPause.Stop();
            mmcb.SetPause( true );
        }


        private void VlcCommWinBooMenu_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {
            // LibVLCSharp's Pause toggles between playing and paused.
            mmcb.Pause();
        }
    }
}
