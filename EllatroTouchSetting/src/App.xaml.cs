using System.Windows;

namespace Ellatro.TouchSetting
{
    /// <summary>
    /// The program's start: App.xaml opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
