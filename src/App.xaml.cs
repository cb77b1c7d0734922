using System.Windows;

namespace SelvaTro
{
    using YaUnd;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }

}
