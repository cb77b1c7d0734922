/*
 * Builds and shows the application's message dialogs, each by creating a new
 * CustomMaterialMessageBox, setting its title and message, relabelling or hiding its buttons, and
 * applying a white look with a DeepSkyBlue border, sized to content between 350 and 850 wide. The
 * methods that return a MessageBoxResult open the box modally with ShowDialog and read its Result
 * once it closes. The void ones use Show, return at once and leave the box open. Every dialog
 * method wraps its work in a catch-all, and the result-returning ones report Cancel when they
 * fail. The rest of the file holds string replacement helpers, file deletion that swallows errors,
 * and factories for child processes with no window.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Path = System.IO.Path;
using System.Linq;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows;
using System.Windows.Media;
using Color = System.Drawing.Color;
using System.Text.Json;
using System.Net.Http;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Media.TextFormatting;
using BespokeFusion;
using static LibVLCSharp.Shared.Media;

namespace SelvaTro
{
	sealed partial class MainWindowVM : ViewModelBase
	{
		#region MessageBox

		/// <summary>
		/// Modal two-button box whose Cancel button, not OK, is the default. Returns the box's
		/// Result after it closes, or Cancel if building or showing it threw.
		/// </summary>
		public static MessageBoxResult MessageBoxMaDefaultIsCancelA(string ssText, string ssTitle)
		{
			try
			{
				var messageBox = new CustomMaterialMessageBox();

				messageBox.TxtTitle.Text = ssTitle;
				messageBox.TxtTitle.FontSize = 14;
				messageBox.TxtTitle.TextAlignment = TextAlignment.Center;

				messageBox.TxtMessage.Text = ssText;
				messageBox.TxtMessage.Foreground = Brushes.Black;
				messageBox.TxtMessage.FontSize = 14;

				messageBox.ButtonOkTextBlock.Text = "OK";
				messageBox.ButtonOkTextBlock.FontSize = 14;
				messageBox.ButtonOkTextBlock.FontWeight = FontWeights.Normal;

				messageBox.ButtonCancelTextBlock.Text = "Cancel";
				messageBox.ButtonCancelTextBlock.FontSize = 14;
				messageBox.ButtonCancelTextBlock.FontWeight = FontWeights.Normal;

				messageBox.BtnCopyMessage.Visibility = Visibility.Collapsed;

				// Swapping IsDefault moves the Enter key from OK to Cancel, so pressing Enter
				// answers Cancel.
				messageBox.BtnOk.IsDefault = false;
				messageBox.BtnCancel.IsDefault = true;

				// Cancel is kept in the tab order at index 1, and ForceCursor makes it show its
				// own cursor while the pointer is over it.
				messageBox.BtnCancel.ForceCursor = true;
				messageBox.BtnCancel.IsTabStop = true;
				messageBox.BtnCancel.TabIndex = 1; 

				messageBox.MainContentControl.Background = Brushes.White;
				messageBox.TitleBackgroundPanel.Background = Brushes.White;
				messageBox.BorderBrush = Brushes.DeepSkyBlue;

				// SizeToContent lets the box grow with the message text, held between MinWidth 350
				// and MaxWidth 850 and at most 750 high, while ResizeMode still lets the user
				// resize it.
				messageBox.ResizeMode = ResizeMode.CanResize;
				messageBox.SizeToContent = SizeToContent.WidthAndHeight;
				messageBox.MinWidth = 350;
				messageBox.MaxWidth = 850;
				messageBox.MaxHeight = 750;

				messageBox.BtnCancel.Focus(); //https://stackoverflow.com/questions/41074856/calling-focus-within-tab-selectionchanged-leads-to-error-2147418111-0x80010001
				
				// The result is read only after ShowDialog returns, which blocks until a button
				// closes the box.
				messageBox.ShowDialog();

				return messageBox.Result;
			}
			catch
			{
				// A failure is reported through messageVoidAutoProcessFailed with a tag naming
				// this dialog and yields Cancel, so a caller that acts only on OK does nothing.
				messageVoidAutoProcessFailed(3000, "YesCancel FocusAtCancel");
				return MessageBoxResult.Cancel;
			}
		}


		/// <summary>
		/// Modal two-button box with labels from the caller: ssButtonA goes on the OK button and
		/// ssButtonB on the Cancel button. The returned result identifies which underlying button
		/// was pressed, so the caller must map it back to its own labels.
		/// </summary>
		public static MessageBoxResult MessageBoxMaYesCancelO(string ssText, string ssTitle, string ssButtonA, string ssButtonB)
		{
			try
			{
				var messageBox = new CustomMaterialMessageBox();

				messageBox.TxtTitle.Text = ssTitle;
				messageBox.TxtTitle.FontSize = 14;
				messageBox.TxtTitle.TextAlignment = TextAlignment.Center;

				messageBox.TxtMessage.Text = ssText;
				messageBox.TxtMessage.Foreground = Brushes.Black;
				messageBox.TxtMessage.FontSize = 14;

				messageBox.ButtonOkTextBlock.Text = ssButtonA;
				messageBox.ButtonOkTextBlock.FontSize = 14;
				messageBox.ButtonOkTextBlock.FontWeight = FontWeights.Normal;

				messageBox.ButtonCancelTextBlock.Text = ssButtonB;
				messageBox.ButtonCancelTextBlock.FontSize = 14;
				messageBox.ButtonCancelTextBlock.FontWeight = FontWeights.Normal;

				messageBox.MainContentControl.Background = Brushes.White;
				messageBox.TitleBackgroundPanel.Background = Brushes.White;
				messageBox.BorderBrush = Brushes.DeepSkyBlue;

				messageBox.ResizeMode = ResizeMode.CanResize;
				messageBox.SizeToContent = SizeToContent.WidthAndHeight;
				messageBox.MinWidth = 350;
				messageBox.MaxWidth = 850;
				messageBox.MaxHeight = 750;

				// Initial focus goes to OK, the opposite of MessageBoxMaDefaultIsCancelA.
				messageBox.BtnOk.Focus();
				messageBox.ShowDialog();

				return messageBox.Result;
			}
			catch
			{
				messageVoidAutoProcessFailed(3000, "YesNoO");
				return MessageBoxResult.Cancel;
			}
		}


		/// <summary>
		/// Modal three-button box whose parameters put the labels first and the message after them,
		/// with the title optional. ssButtonA labels OK, ssButtonB labels the No button made
		/// visible here, and ssButtonC labels Cancel.
		/// </summary>
		public static MessageBoxResult MessageBoxMaYesNoCancel(string ssButtonA, string ssButtonB, string ssButtonC, string ssText, string ssTitle = "")
		{
			try
			{
				var messageBox = new CustomMaterialMessageBox();

				messageBox.TxtTitle.Text = ssTitle;
				messageBox.TxtTitle.FontSize = 14;
				messageBox.TxtTitle.TextAlignment = TextAlignment.Center;

				messageBox.TxtMessage.Text = ssText;
				messageBox.TxtMessage.Foreground = Brushes.Black;
				messageBox.TxtMessage.FontSize = 14;

				// OK and Cancel are fixed at 133 wide, while No keeps the width the box gives it.
				messageBox.BtnOk.Width = 133;
				messageBox.BtnCancel.Width = 133;

				messageBox.BtnNo.Visibility = Visibility.Visible;
				messageBox.BtnCopyMessage.Visibility = Visibility.Collapsed;

				messageBox.ButtonOkTextBlock.Text = ssButtonA;
				messageBox.ButtonOkTextBlock.FontSize = 14;
				messageBox.ButtonOkTextBlock.FontWeight = FontWeights.Normal;

				messageBox.ButtonNoTextBlock.Text = ssButtonB;
				messageBox.ButtonNoTextBlock.FontSize = 14;
				messageBox.ButtonNoTextBlock.FontWeight = FontWeights.Normal;

				messageBox.ButtonCancelTextBlock.Text = ssButtonC;
				messageBox.ButtonCancelTextBlock.FontSize = 14;
				messageBox.ButtonCancelTextBlock.FontWeight = FontWeights.Normal;

				messageBox.MainContentControl.Background = Brushes.White;
				messageBox.TitleBackgroundPanel.Background = Brushes.White;
				messageBox.BorderBrush = Brushes.DeepSkyBlue;

				messageBox.ResizeMode = ResizeMode.CanResize;
				messageBox.SizeToContent = SizeToContent.WidthAndHeight;
				messageBox.MinWidth = 350;
				messageBox.MaxWidth = 850;
				messageBox.MaxHeight = 750;

				messageBox.BtnOk.Focus();
				messageBox.ShowDialog();

				return messageBox.Result;
			}
			catch
			{
				// A failure returns Cancel, the same value a caller may receive when the third
				// button is pressed.
				messageVoidAutoProcessFailed(3000, "YesNoCancel");
				return MessageBoxResult.Cancel;
			}
		}


		/// <summary>
		/// Modal box that hides the standard OK, Cancel, No and copy buttons and shows the four
		/// ResultButtonAa buttons instead. They carry the three result texts and ButtonCloseText,
		/// and the returned value is whatever Result the box holds when it closes.
		/// </summary>
		public static MessageBoxResult MessageBoxMa_ResultAndNoClose_Result_3p(string ssText, string ssTitle, string ResultButton1Text, string ResultButton2Text, string ResultButton3Text, string ButtonCloseText)
		{
			try
			{
				var messageBox = new CustomMaterialMessageBox();

				messageBox.TxtTitle.Text = ssTitle;
				messageBox.TxtTitle.FontSize = 14;
				messageBox.TxtTitle.TextAlignment = TextAlignment.Center;

				messageBox.TxtMessage.Text = ssText;
				messageBox.TxtMessage.Foreground = Brushes.Black;
				messageBox.TxtMessage.FontSize = 14;

				messageBox.BtnOk.Visibility = Visibility.Collapsed;
				messageBox.BtnCancel.Visibility = Visibility.Collapsed;
				messageBox.BtnNo.Visibility = Visibility.Collapsed;
				messageBox.BtnCopyMessage.Visibility = Visibility.Collapsed;

				// The three result buttons take widths 100, 100 and 80, and the close button also
				// takes 80.
				messageBox.ResultButtonAaYes.Visibility = Visibility.Visible;
				messageBox.ResultButtonAaYes.Width = 100;
				messageBox.ResultButtonAaNo.Visibility = Visibility.Visible;
				messageBox.ResultButtonAaNo.Width = 100;
				messageBox.ResultButtonAaCancel.Visibility = Visibility.Visible;
				messageBox.ResultButtonAaCancel.Width = 80;
				messageBox.ResultButtonAaClose.Visibility = Visibility.Visible;
				messageBox.ResultButtonAaClose.Width = 80;


				messageBox.ResultButtonAaYesTextBlock.Text = ResultButton1Text;
				messageBox.ResultButtonAaYesTextBlock.FontSize = 14;
				messageBox.ResultButtonAaYesTextBlock.FontWeight = FontWeights.Normal;

				messageBox.ResultButtonAaNoTextBlock.Text = ResultButton2Text;
				messageBox.ResultButtonAaNoTextBlock.FontSize = 14;
				messageBox.ResultButtonAaNoTextBlock.FontWeight = FontWeights.Normal;

				messageBox.ResultButtonAaCancelTextBlock.Text = ResultButton3Text;
				messageBox.ResultButtonAaCancelTextBlock.FontSize = 14;
				messageBox.ResultButtonAaCancelTextBlock.FontWeight = FontWeights.Normal;

				// Only the text is set for the close label, so its font size and weight stay as
				// the box defines them.
				messageBox.ResultButtonAaCloseTextBlock.Text = ButtonCloseText;


				messageBox.MainContentControl.Background = Brushes.White;
				messageBox.TitleBackgroundPanel.Background = Brushes.White;
				messageBox.BorderBrush = Brushes.DeepSkyBlue;

				messageBox.ResizeMode = ResizeMode.CanResize;
				messageBox.SizeToContent = SizeToContent.WidthAndHeight;
				messageBox.MinWidth = 350;
				messageBox.MaxWidth = 850;
				messageBox.MaxHeight = 750;

				messageBox.BtnOk.Focus();
				messageBox.ShowDialog();

				return messageBox.Result;
			}
			catch
			{
				messageVoidAutoProcessFailed(3000, "Result_3p");
				return MessageBoxResult.Cancel;
			}
		}


		/// <summary>
		/// Non-modal OK box: Show returns immediately and nothing waits for the user, so there is
		/// no result. Unlike the static variant below, its catch writes into this view model's
		/// StringForLibVlcEventErrorMessage and MeStringForErrorMessage properties instead of
		/// calling messageVoidAutoProcessFailed.
		/// </summary>
		public void MessageBoxMaOKAndClip(string ssText, string ssTitle = "")
		{
			try
			{
				var messageBox = new CustomMaterialMessageBox();

				messageBox.TxtTitle.Text = ssTitle;
				messageBox.TxtTitle.FontSize = 14;
				messageBox.TxtTitle.TextAlignment = TextAlignment.Center;

				messageBox.TxtMessage.Text = ssText;
				messageBox.TxtMessage.Foreground = Brushes.Black;
				messageBox.TxtMessage.FontSize = 14;

				// OK is widened to 200 and Cancel is hidden.
				messageBox.BtnOk.Width = 200;
				messageBox.BtnCancel.Visibility = Visibility.Collapsed;

				messageBox.ButtonOkTextBlock.Text = "OK";
				messageBox.ButtonOkTextBlock.FontSize = 14;
				messageBox.ButtonOkTextBlock.FontWeight = FontWeights.Normal;

				messageBox.MainContentControl.Background = Brushes.White;
				messageBox.TitleBackgroundPanel.Background = Brushes.White;
				messageBox.BorderBrush = Brushes.DeepSkyBlue;

				messageBox.ResizeMode = ResizeMode.CanResize;
				messageBox.SizeToContent = SizeToContent.WidthAndHeight;
				messageBox.MinWidth = 350;
				messageBox.MaxWidth = 850;
				messageBox.MaxHeight = 750;

				messageBox.BtnOk.Focus();
				messageBox.Show();
			}
			catch (Exception e)
			{
				// The message that could not be shown is kept with a source tag, and the second
				// property gets the exception's ToString text, which includes the stack trace.
				StringForLibVlcEventErrorMessage = ssText + "\n\nFrom MessageBox MaOKAndClip";
				MeStringForErrorMessage = "Catch, MessageBox Ma OKAndClip" + "\n\n" + e.ToString();
			}
		}

		/// <summary>
		/// Static counterpart of MessageBoxMaOKAndClip with the same layout, callable without a
		/// view model instance. Failures go to messageVoidAutoProcessFailed instead of the error
		/// properties.
		/// </summary>
		public static void MessageBoxMaOKAndCliStatic(string ssText, string ssTitle = "")
		{
			try
			{
				var messageBox = new CustomMaterialMessageBox();

				messageBox.TxtTitle.Text = ssTitle;
				messageBox.TxtTitle.FontSize = 14;
				messageBox.TxtTitle.TextAlignment = TextAlignment.Center;

				messageBox.TxtMessage.Text = ssText;
				messageBox.TxtMessage.Foreground = Brushes.Black;
				messageBox.TxtMessage.FontSize = 14;

				messageBox.BtnOk.Width = 200;
				messageBox.BtnCancel.Visibility = Visibility.Collapsed;

				messageBox.ButtonOkTextBlock.Text = "OK";
				messageBox.ButtonOkTextBlock.FontSize = 14;
				messageBox.ButtonOkTextBlock.FontWeight = FontWeights.Normal;

				messageBox.MainContentControl.Background = Brushes.White;
				messageBox.TitleBackgroundPanel.Background = Brushes.White;
				messageBox.BorderBrush = Brushes.DeepSkyBlue;

				messageBox.ResizeMode = ResizeMode.CanResize;
				messageBox.SizeToContent = SizeToContent.WidthAndHeight;
				messageBox.MinWidth = 350;
				messageBox.MaxWidth = 850;
				messageBox.MaxHeight = 750;

				messageBox.BtnOk.Focus();
				messageBox.Show();
			}
			catch
			{
				messageVoidAutoProcessFailed(3000, "OKAndCli");
			}	
		}

		/// <summary>
		/// Non-modal box whose OK button is labelled X, with BtnRunProcess shown beside it. The
		/// process path and arguments are only placed into the box's TbProcessPath and
		/// TbProcessArgu text boxes, and this method starts no process itself.
		/// </summary>
		public static void MessageBoxMaOKAndProcess(string ssText, string ssTitle, string ssProcessPath, string ssArgu)
		{
			try
			{
				var messageBox = new CustomMaterialMessageBox();

				messageBox.TxtTitle.Text = ssTitle;
				messageBox.TxtTitle.FontSize = 14;
				messageBox.TxtTitle.TextAlignment = TextAlignment.Center;

				messageBox.TxtMessage.Text = ssText;
				messageBox.TxtMessage.Foreground = Brushes.Black;
				messageBox.TxtMessage.FontSize = 14;

				messageBox.BtnOk.Width = 200;
				// The X label uses size 16, against 14 for every other label in this file.
				messageBox.ButtonOkTextBlock.Text = "X";
				messageBox.ButtonOkTextBlock.FontSize = 16;
				messageBox.ButtonOkTextBlock.FontWeight = FontWeights.Normal;

				messageBox.BtnCopyMessage.Visibility = Visibility.Collapsed;
				messageBox.BtnCancel.Visibility = Visibility.Collapsed;
				messageBox.BtnRunProcess.Visibility = Visibility.Visible;

				messageBox.TbProcessPath.Text = ssProcessPath;
				messageBox.TbProcessArgu.Text = ssArgu;

				messageBox.MainContentControl.Background = Brushes.White;
				messageBox.TitleBackgroundPanel.Background = Brushes.White;
				messageBox.BorderBrush = Brushes.DeepSkyBlue;

				messageBox.ResizeMode = ResizeMode.CanResize;
				messageBox.SizeToContent = SizeToContent.WidthAndHeight;
				messageBox.MinWidth = 350;
				messageBox.MaxWidth = 850;
				messageBox.MaxHeight = 750;

				messageBox.BtnOk.Focus();
				messageBox.Show();
			}
			catch
			{
				messageVoidAutoProcessFailed(3000, "OKAndProcess");
			}
		}

		/// <summary>
		/// Non-modal box with a single enlarged OK button, 300 by 55 with zero margin, and Cancel
		/// and the copy button hidden.
		/// </summary>
		public static void MessageBoxMaOKOnly(string ssText, string ssTitle = "")
		{
			try
			{
				var messageBox = new CustomMaterialMessageBox();

				messageBox.TxtTitle.Text = ssTitle;
				messageBox.TxtTitle.FontSize = 14;
				messageBox.TxtTitle.TextAlignment = TextAlignment.Center;

				messageBox.TxtMessage.Text = ssText;
				messageBox.TxtMessage.Foreground = Brushes.Black;
				messageBox.TxtMessage.FontSize = 14;
				messageBox.BtnOk.Width = 300;
				messageBox.BtnOk.Height = 55;
				messageBox.BtnOk.Margin = new Thickness(0, 0, 0, 0);

				messageBox.BtnCancel.Visibility = Visibility.Collapsed;
				messageBox.BtnCopyMessage.Visibility = Visibility.Collapsed;
				messageBox.ButtonOkTextBlock.Text = "OK";
				messageBox.ButtonOkTextBlock.FontSize = 14;
				messageBox.ButtonOkTextBlock.FontWeight = FontWeights.Normal;

				messageBox.MainContentControl.Background = Brushes.White;
				messageBox.TitleBackgroundPanel.Background = Brushes.White;
				messageBox.BorderBrush = Brushes.DeepSkyBlue;

				messageBox.ResizeMode = ResizeMode.CanResize;
				messageBox.SizeToContent = SizeToContent.WidthAndHeight;
				messageBox.MinWidth = 350;
				messageBox.MaxWidth = 850;
				messageBox.MaxHeight = 750;

				messageBox.BtnOk.Focus();
				messageBox.Show();
			}
			catch
			{
				messageVoidAutoProcessFailed(3000, "OKOnly");
			}
		}

		#endregion


		//2023/04/30
		public static string ColorToHex(System.Drawing.Color inputColor)
		{
			// ColorTranslator.ToHtml returns "#RRGGBB" for a color built from raw values, for
			// example FromArgb(255, 18, 52, 86) gives "#123456". A known color such as Red comes
			// back as its name, and alpha is dropped in both cases.
			return System.Drawing.ColorTranslator.ToHtml(inputColor);
		}

		//2022/10/08, https://stackoverflow.com/questions/6275980/string-replace-it-only-changes-first-character-what-is-wrong
		public static string ReplaceFirstOne(string ssText, string oldValue, string newValue)
		{
			// IndexOf with a string argument compares using the current culture. An empty oldValue
			// is found at position 0, so newValue is then prepended.
			int pos = ssText.IndexOf(oldValue);
			if (pos == -1)
			{
				return ssText;
			}

			// Example: "a-b-c" with "-" replaced by "+" finds position 1, removes the dash to get
			// "ab-c", then inserts to give "a+b-c". Later matches are left untouched.
			return ssText.Remove(pos, oldValue.Length).Insert(pos, newValue);
		}

		//StackOverflow "c# replace first occurences of a string"
		public static string ReplaceFirstNumberOfOccurences(string ssText, int number, string oldValue, string newValue)
		{
			// Splitting on oldValue gives one more piece than there are occurrences. Joining the
			// first number + 1 pieces with newValue therefore replaces exactly the first number
			// occurrences.
			var founds = ssText.Split(new[] { oldValue }, StringSplitOptions.None).ToList();

			// Example: "a,b,c,d" with number 2, "," to ";" splits into a, b, c, d. Take(3) joins
			// to "a;b;c" and Skip(3) leaves "d".
			var replaced_founds = founds.Take(number + 1);
			var rest_of_founds = founds.Skip(number + 1);

			string replaced_result = string.Join(newValue, replaced_founds);
			string rest_results = string.Join(oldValue, rest_of_founds);
			// Restores the one separator between the last replaced piece and the first kept piece,
			// so the example ends as "a;b;c,d". With number 0 the text comes back unchanged, and
			// when there are fewer occurrences than number, every one is replaced and nothing is
			// appended.
			if (rest_of_founds.Any()) replaced_result += oldValue;

			return replaced_result + rest_results;
		}

		//2022/08/06
		public void SegmentNullVoid()
		{
			// When nothing is selected the cut marker is left as it is.
			if (SelectedSegment == null) { return; }  //2022/08/06

			SelectedSegment = null;

			// Setting both X1 and X2 to 0 collapses the marker to zero length at the left edge.
			host.CutMarker.X1 = 0;
			host.CutMarker.X2 = 0;
		}

		//2022/08/06
		public void FileDeleteVoid(string ssPath)
		{
			try
			{
				// File.Delete does not throw for a file that does not exist. Other failures, such
				// as a file in use, access denied or a bad path, are swallowed, so the caller
				// cannot tell whether the file is gone.
				File.Delete(ssPath);
			}
			catch { return; }
		}

		//2022/11/03, 2022/11/04 revised
		public void FileDeleteVoid_Merge_SepExact(List<string> fileList, string ssIfToDeleteSeparator)
		{
			// Each file is deleted inside its own try block so that one locked file does not stop
			// the rest of the list being deleted. The separator stays unless ssIfToDeleteSeparator
			// is "yy", as later groups' lists still name it.
			for (int i = 0; i < fileList.Count; i++)
			{
				// The check is exact, case-sensitive string equality, so "YY" or null both keep
				// separator files.
				if (ssIfToDeleteSeparator != "yy" && SeparatorSegmentListZ.Contains(fileList[i])) { continue; }
				try
				{
					File.Delete(fileList[i]);
				}
				catch { continue; }
			}
		}

		//2022/09/03
		public static Process NewProcess(string fileName, string arg)
		{
			// Redirecting both streams requires UseShellExecute to be false. The caller must read
			// stdout and stderr, or the child can block once a pipe buffer fills. The process is
			// returned without being started.
			return new Process
			{
				StartInfo = new ProcessStartInfo
				{
					UseShellExecute = false,
					RedirectStandardOutput = true,
					RedirectStandardError = true,
					FileName = fileName,
					Arguments = arg,

					//External terminal window is suppressed
					//This do not usually effects ffmpeg process, 
					//but when an error is happening from using software on different GPU
					//then disabling this makes error code appear on a terminal window
					//which looks as if ffmpeg process is stopped.
					//https://stackoverflow.com/questions/7173641/c-sharp-hide-command-prompt-and-run-as-a-process
					CreateNoWindow = true
				}
			};
		}

		//2022/08/24
		public static Process NewProcesUTF8(string fileName, string arg)
		{
			// Only standard output is decoded as UTF-8; standard error keeps the default encoding.
			// Like NewProcess, it returns the process without starting it.
			return new Process
			{
				StartInfo = new ProcessStartInfo
				{
					UseShellExecute = false,
					RedirectStandardOutput = true,
					StandardOutputEncoding = Encoding.UTF8,
					RedirectStandardError = true,
					FileName = fileName,
					Arguments = arg,
					CreateNoWindow = true
				}
			};
		}

		//2023/05/23, //2023/05/26 revising due to exception as mpv console is opened, "import Environment"
		public void CmdExecuteCommand(string command)
		{
			try
			{
				// cmd /c runs the command and exits. WaitForExit blocks the calling thread until
				// it does, and the using block releases the process handle afterwards. Output is
				// not redirected, so nothing is captured.
				using (Process process = new Process())
				{
					var pss = new ProcessStartInfo();
					pss.FileName = "cmd.exe";
					// The command follows /c unquoted, so cmd applies its own parsing, including
					// operators such as & and |.
					pss.Arguments = "/c " + command;
					pss.UseShellExecute = false;
					pss.CreateNoWindow = true;
					process.StartInfo = pss;

					process.Start();
					process.WaitForExit();
				}
			}
			catch (Exception e)
			{
				// Any exception, for example cmd.exe failing to start, goes to host.CatchVoidEx
				// with its full text.
				host.CatchVoidEx("\n\n" + e.ToString(), "Catch, Cmd Execute Command");
			}	
		}
	}
}
