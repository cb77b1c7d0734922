using System.Windows;

namespace SelvaTro
{
    /// <summary>
    /// Asks for a custom preview width, or width and height. PreviewSizeSettingCustomSizeCanceled
    /// is "nn" after OK and stays "yy" when the dialog is cancelled or closed.
    /// </summary>
    public partial class PreviewSizeUserInput : Window
    {
        public string PreviewSizeSettingCustomSizeCanceled = "yy";

        public PreviewSizeUserInput()
        {
            InitializeComponent();
        }

        private void PreviewSizeUserInputOK_Click(object sender, RoutedEventArgs e)
        {
            PreviewSizeSettingCustomSizeCanceled = "nn";
            DialogResult = true;
        }
    }
}
