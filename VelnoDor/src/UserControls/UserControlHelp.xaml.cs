using System.Windows;
using System.Windows.Controls;

namespace VelnoDor.UserControls
{
    /// <summary>
    /// A short help text and the one setting no menu sets: ShowPreview.
    /// </summary>
    public partial class UserControlHelp : UserControl
    {
        private MainWindow mainWindow;
        private Configuration Config;

        public UserControlHelp(MainWindow mainWindow, Configuration config)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;
            Config = config;
            checkBoxShowPreview.IsChecked = Config.ShowPreview;
        }

        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            mainWindow.UpDateConfig(this, new Configuration() { Orientation = Config.Orientation, ShowPreview = checkBoxShowPreview.IsChecked == true });
        }

        private void buttonBack_Click(object sender, RoutedEventArgs e)
        {
            mainWindow.ToMainControl(this);
        }
    }
}
