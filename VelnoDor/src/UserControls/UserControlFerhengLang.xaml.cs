using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VelnoDor.UserControls
{
    /// <summary>
    /// The dictionary by kind: the kinds are the words' tags (language and word class) and
    /// "bi deng" for the words that have a recording.
    /// </summary>
    public partial class UserControlFerhengLang : UserControl
    {
        private Ferheng Ferheng;
        private IEnumerable<FerhengWord> sortWords;

        public UserControlFerhengLang(Ferheng ferheng, MainWindow mainWindow, Configuration config)
        {
            InitializeComponent();
            Ferheng = ferheng;
            listBoxWords.ItemTemplate = (DataTemplate)FindResource(config.ShowPreview ? "templateWordPreview" : "templateWord");
            listBoxKinds.ItemsSource = Ferheng.Letters.SelectMany(l => l.Words)
                .SelectMany(w => w.Tags.Split(',')).Select(t => t.Trim()).Where(t => t != "")
                .Distinct().Concat(new[] { "bi deng" }).ToList();
        }

        private void listBoxKinds_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            sortWords = Ferheng.FilterbySort(listBoxKinds.SelectedItem as string);
            ShowWords();
        }

        private void textBoxFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            ShowWords();
        }

        /// <summary>
        /// The chosen kind's words that start with the filter box's text.
        /// </summary>
        private void ShowWords()
        {
            if (sortWords == null) return;
            var words = sortWords.Filter(textBoxFilter.Text).ToList();
            listBoxWords.ItemsSource = words;
            listBoxWords.SelectedIndex = 0;
            textBlockMessage.Text = words.Count == 0 ? "Tu peyv nehat dîtin" : "";
        }

        /// <summary>
        /// A link in the entry shows the word that is exactly its text.
        /// </summary>
        public void OnTextLinkClicked(string text)
        {
            var word = UserControlFerheng.FindWord(Ferheng, text);
            if (word == null)
            {
                listBoxWords.ItemsSource = null;
                textBlockMessage.Text = "'" + text.Trim() + "' di ferhengê de tune ye";
                return;
            }
            textBlockMessage.Text = "";
            listBoxWords.ItemsSource = new List<FerhengWord> { word };
            listBoxWords.SelectedIndex = 0;
        }
    }
}
