/*
 * Adds to the main window a lookup of the track part inside the second position slider's template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MahApps.Metro.Controls;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Yields null if the template has no element named PART_Track or that element is not a
        /// Track.
        /// </summary>
        private Track TimeLineTrack => PositionSlider2.Template.FindName("PART_Track", PositionSlider2) as Track;
    }
}
