/*
 * Fills segment comments in bulk, either with running numbers or with random strings whose length
 * and character set come from the random-comment dialog. fromWhere picks the mode, and bbBool
 * matters only in the last one, which fills uncommented segments whose checkbox equals bbBool. The
 * Cancel handler closes the dialog and returns to the comment window when it had been opened from
 * there.
 */
using MahApps.Metro.Controls;
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using Brushes = System.Windows.Media.Brushes;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {

        private void SegCommentRandomlyVoid(string fromWhere, bool bbBool)
        {
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            try
            {
                UndoIsBulk = -11; BulkCountAtLog = 0;
                // Null inputs default to length 5, and reversed bounds are swapped so iFrom is the
                // lower one.
                int iFrom = SegCommRandomWinInputFrom.Value ?? 5;
                int iTo = SegCommRandomWinInputTo.Value ?? 5;
                if (iFrom > iTo) { int iTmp = iFrom; iFrom = iTo; iTo = iTmp; }
                // Random.Next excludes its upper bound, hence the + 1: From 3 To 6 gives Next(3,
                // 7), lengths 3 to 6.
                iTo = iTo + 1; int iNow = 1; string ssEveryRandom = "";
                string strMaterials = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";//SegCommRandomWinTypeAlpha
                // The character set is chosen by which type label has a white Foreground; letters
                // are the default, and since the AlpNum test runs last it takes precedence if both
                // labels are white.
                if (SegCommRandomWinTypeNumber.Foreground == Brushes.White) { strMaterials = "0123456789"; }
                if (SegCommRandomWinTypeAlpNum.Foreground == Brushes.White) { strMaterials = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789"; }

                Random oRandom = new Random();
                // A fromWhere starting with "CommentSequentially" but matching neither full value
                // changes nothing.
                if (fromWhere.StartsWith("CommentSequentially"))
                {
                    if (fromWhere == "CommentSequentially_All")
                    {
                        for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                        {
                            vooo.ProjectSegmentList[i].SegmentCommentString = (i + 1).ToString();
                        }
                    }
                    if (fromWhere == "CommentSequentially_UnCommented")
                    {
                        // j grows only on a match, so numbering skips commented segments:
                        // placeholders at positions 2 and 5 get "1" and "2".
                        int j = 1;
                        for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                        {
                            if (vooo.ProjectSegmentList[i].SegmentCommentString == "   Comment   ") { vooo.ProjectSegmentList[i].SegmentCommentString = (j++).ToString(); }
                        }
                    }
                }
                else if (fromWhere == "All")
                {
                    for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                    {
                        iNow = oRandom.Next(iFrom, iTo);
                        // RandomNumberGenerator.GetString draws iNow characters from strMaterials
                        // with a cryptographic generator, while the length itself comes from
                        // System.Random.
                        ssEveryRandom = RandomNumberGenerator.GetString(strMaterials, iNow);
                        vooo.ProjectSegmentList[i].SegmentCommentString = ssEveryRandom;
                    }
                }
                else
                {
                    for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                    {
                        // A string is generated for every segment, but only uncommented ones with
                        // the matching checkbox state receive it.
                        iNow = oRandom.Next(iFrom, iTo);
                        ssEveryRandom = RandomNumberGenerator.GetString(strMaterials, iNow);
                        if (vooo.ProjectSegmentList[i].SegmentCommentString == "   Comment   " && vooo.ProjectSegmentList[i].SegmentCheckBoxBool == bbBool)
                        {
                            vooo.ProjectSegmentList[i].SegmentCommentString = ssEveryRandom;
                        }
                    }
                }

                SegmentCountOfCommented_TextVoid();
            }
            catch (Exception eX)
            {
                CatchVoidEx("\n\n" + eX.ToString(), "Catch, Segment Comment Comment IfSame Source");
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }


        private void SegCommRandomWinTypeAlpha_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegModifyWinTextBlockVoid("CommentRandomly", SegCommRandomWinTypeAlpha);
        }

        private void SegCommRandomWinTypeNumber_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegModifyWinTextBlockVoid("CommentRandomly", SegCommRandomWinTypeNumber);
        }

        private void SegCommRandomWinTypeAlpNum_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegModifyWinTextBlockVoid("CommentRandomly", SegCommRandomWinTypeAlpNum);
        }

        private void SegCommRandomWinButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            SegCommRandomWinRoot.Visibility = Visibility.Collapsed;

            // IfSegCommWinOpenedBefore is reset when used, so the comment window is reopened only
            // for the visit that set it.
            if (IfSegCommWinOpenedBefore == "yy")
            {
                IfSegCommWinOpenedBefore = "";
                SegmentCommentWindowRoot.Visibility = Visibility.Visible;
            }
            else
            {
                VisibilityVideoRightCenterRoot.Visibility = Visibility.Collapsed;
            }
        }

    }
}
