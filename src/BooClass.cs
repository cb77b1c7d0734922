/*
 * Holds the bindable state of one displayed item: timing values, a comment text with an integer
 * flag, and layout values for size, margin, font size, background and border. Each property setter
 * goes through ObservableObject.Set, which stores the new value and raises PropertyChanged only
 * when it differs from the current one, so bound views refresh without repeated notifications. The
 * constructor keeps the MainWindow it receives.
 */
using System;
using System.Windows;
using Visibility = System.Windows.Visibility;
using System.Windows.Controls;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Xceed.Wpf.Toolkit;


namespace SelvaTro
{
    public class BooClass : ObservableObject
    {
        public string ssForTest = "Test";
        private readonly MainWindow host;

        /// <summary>
        /// Takes the owning window; the field is readonly, so an instance stays tied to the same
        /// window for its whole lifetime.
        /// </summary>
        public BooClass(MainWindow window)
        {
            host = window;
        }

        private int __IndexInc;
        private TimeSpan __CurTimeSpan = new TimeSpan();
        private double __CurTimeDouble;
	    private string __CreatedTime = "";
        private string __BooComment = "";
        private int __IfCommented;
        /// <summary>
        /// Width 52 and height 20 are the starting size until a binding or caller assigns new
        /// values.
        /// </summary>
        private double __BooWidth = 52;
        private double __BooHeight = 20;
        private Thickness __MarginO = new Thickness { Left = 0, Top = 0, Right = 0, Bottom = 0 };
        private double __MarginLeft;
        private double __BooFontSize = 14;
        /// <summary>
        /// The hex ARGB string is parsed by the field initializer, so every instance gets its own
        /// brush object.
        /// </summary>
        private Brush __BooBackground = (SolidColorBrush)new BrushConverter().ConvertFromString("#FFFFC90E");
        /// <summary>
        /// The default border is 2 units on the left edge only, with the other three sides zero.
        /// </summary>
        private Thickness __BooBorder = new Thickness { Left = 2, Top = 0, Right = 0, Bottom = 0 };


        public int IndexInc
        {
            get { return __IndexInc; }
            // The lambda form of Set takes the property name from the expression, so the
            // notification name follows the property if it is renamed.
            set { Set(() => IndexInc, ref __IndexInc, value); }
        }
        public TimeSpan CurTimeSpan
        {
            get { return __CurTimeSpan; }
            set { Set(() => CurTimeSpan, ref __CurTimeSpan, value); }
        }
        public double CurTimeDouble
        {
            get { return __CurTimeDouble; }
            set { Set(() => CurTimeDouble, ref __CurTimeDouble, value); }
        }
        public string CreatedTime
        {
            get { return __CreatedTime; }
            set { Set(() => CreatedTime, ref __CreatedTime, value); }
        }
        public string BooComment
        {
            get { return __BooComment; }
            set { Set(() => BooComment, ref __BooComment, value); }
        }
        public int IfCommented
        {
            get { return __IfCommented; }
            set { Set(() => IfCommented, ref __IfCommented, value); }
        }
        public double BooWidth
        {
            get { return __BooWidth; }
            set { Set(() => BooWidth, ref __BooWidth, value); }
        }
        public double BooHeight
        {
            get { return __BooHeight; }
            set { Set(() => BooHeight, ref __BooHeight, value); }
        }
        public Thickness MarginO
        {
            get { return __MarginO; }
            set { Set(() => MarginO, ref __MarginO, value); }
        }
        public double MarginLeft
        {
            get { return __MarginLeft; }
            set { Set(() => MarginLeft, ref __MarginLeft, value); }
        }
        public double BooFontSize
        {
            get { return __BooFontSize; }
            set { Set(() => BooFontSize, ref __BooFontSize, value); }
        }
        public Brush BooBackground
        {
            get { return __BooBackground; }
            set { Set(() => BooBackground, ref __BooBackground, value); }
        }
        public Thickness BooBorder
        {
            get { return __BooBorder; }
            set { Set(() => BooBorder, ref __BooBorder, value); }
        }


















    }
}
