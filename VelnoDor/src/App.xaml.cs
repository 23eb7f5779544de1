using System.Windows;
using VelnoDor.Utilities;

namespace VelnoDor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
