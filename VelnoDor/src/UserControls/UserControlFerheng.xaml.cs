using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace VelnoDor.UserControls
{
    /// <summary>
    /// The dictionary view: a search box, the list of found words and the selected word's entry.
    /// </summary>
    public partial class UserControlFerheng : UserControl
    {
        public Ferheng Ferheng { get; private set; }
        private Configuration Config;

        public event Action<UserControlFerheng> ConfigurationChanged;

        public UserControlFerheng(string name, Configuration config)
        {
            InitializeComponent();
            Ferheng = Ferheng.Load(name);
            UpdateConfig(config);
            ResetColumnWidths();
            Filter();
        }

        /// <summary>
        /// Lays the view out by the configuration: Horizontal puts the entry beside the list,
        /// Vertical under it. ShowPreview picks the list's item template.
        /// </summary>
        public void UpdateConfig(Configuration config)
        {
            Config = config;
            var horizontal = Config.Orientation == Orientation.Horizontal;
            Grid.SetRow(gridSplitter, horizontal ? 0 : 1);
            Grid.SetColumn(gridSplitter, horizontal ? 1 : 0);
            Grid.SetRow(scrollViewerEntry, horizontal ? 0 : 2);
            Grid.SetColumn(scrollViewerEntry, horizontal ? 2 : 0);
            gridSplitter.ResizeDirection = horizontal ? GridResizeDirection.Columns : GridResizeDirection.Rows;
            gridSplitter.Width = horizontal ? 5 : double.NaN;
            gridSplitter.Height = horizontal ? double.NaN : 5;
            listBoxWords.ItemTemplate = (DataTemplate)FindResource(Config.ShowPreview ? "templateWordPreview" : "templateWord");
            ConfigurationChanged?.Invoke(this);
        }

        /// <summary>
        /// The entry gets the height of the content area, less the list's share in the Vertical
        /// layout, and scrolls within it. Measured after the pending layout, so that a layout or
        /// split changed after this call is taken into account.
        /// </summary>
        public void UpdateMaxHeight()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                var room = gridContent.ActualHeight;
                if (Config.Orientation == Orientation.Vertical) room -= rowList.ActualHeight + gridSplitter.ActualHeight;
                scrollViewerEntry.MaxHeight = Math.Max(room, 0);
            }));
        }

        /// <summary>
        /// Puts the split between list and entry back to its default for the current layout.
        /// </summary>
        public void ResetColumnWidths()
        {
            var horizontal = Config.Orientation == Orientation.Horizontal;
            columnList.Width = horizontal ? new GridLength(250) : new GridLength(1, GridUnitType.Star);
            columnEntry.Width = horizontal ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
            rowList.Height = horizontal ? new GridLength(1, GridUnitType.Star) : new GridLength(200);
            rowEntry.Height = horizontal ? GridLength.Auto : new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// Runs the search box's text through the search chosen beside it. A text already
        /// searched from the start of the word is taken from Ferheng.SavedSearches.
        /// </summary>
        public void Filter()
        {
            var text = textBoxSearch.Text;
            IEnumerable<FerhengWord> words;
            if (comboBoxSearchKind.SelectedIndex == 1)
                words = Ferheng.FilterLetters(text);
            else if (comboBoxSearchKind.SelectedIndex == 2)
                words = Ferheng.FilterbyWordAndDef(text);
            else if (Ferheng.SavedSearches.ContainsKey(text.ToLower()))
                words = Ferheng.SavedSearches[text.ToLower()];
            else
                words = Ferheng.Filter(text);
            // ShowFavList shows any list of words. FilterbyWordAndDef has nothing to search for in
            // an empty text.
            ShowFavList((words ?? Ferheng.Filter(text)).ToList());
        }

        public void FocusToSearchBox()
        {
            textBoxSearch.Focus();
            textBoxSearch.CaretIndex = textBoxSearch.Text.Length;
        }

        /// <summary>
        /// Puts the on-screen keyboard's letter at the caret, over any selection; the changed
        /// text runs the search.
        /// </summary>
        public void SendKeyPress(string letter)
        {
            var caret = textBoxSearch.SelectionStart;
            textBoxSearch.SelectedText = letter;
            textBoxSearch.CaretIndex = caret + letter.Length;
        }

        public void ShowFavList(List<FerhengWord> words)
        {
            if (words.Count == 0)
            {
                PutNotFoundMesage("Tu peyv nehat dîtin");
                return;
            }
            textBlockMessage.Text = "";
            listBoxWords.ItemsSource = words;
            listBoxWords.SelectedIndex = 0;
        }

        public void PutNotFoundMesage(string message)
        {
            listBoxWords.ItemsSource = null;
            textBlockMessage.Text = message;
        }

        /// <summary>
        /// A link in the entry searches for its text and selects the word that is exactly it.
        /// </summary>
        public void OnTextLinkClicked(string text)
        {
            textBoxSearch.Text = text.Trim();
            var word = FindWord(Ferheng, text);
            if (word == null)
                PutNotFoundMesage("'" + text.Trim() + "' di ferhengê de tune ye");
            else
                listBoxWords.SelectedItem = word;
        }

        /// <summary>
        /// The word that is exactly the text, looked up in the letter of its first character.
        /// </summary>
        internal static FerhengWord FindWord(Ferheng ferheng, string text)
        {
            var lower = text.Trim().ToLower();
            var words = ferheng.SelectLetter(lower.FirstOrDefault().ToString()).FilterExact(lower);
            return words == null ? null : words.FirstOrDefault(w => w.Word.ToLower() == lower);
        }

        private void textBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            Filter();
        }

        private void comboBoxSearchKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Raised once while the XAML sets SelectedIndex, before the dictionary is loaded.
            if (Ferheng != null) Filter();
        }

        private void buttonAddFav_Click(object sender, RoutedEventArgs e)
        {
            textBlockMessage.Text = MainWindow.AddToFavorits(listBoxWords.SelectedItem as FerhengWord);
        }

        private void buttonRemoveFav_Click(object sender, RoutedEventArgs e)
        {
            textBlockMessage.Text = MainWindow.RemoveFromFavorits(listBoxWords.SelectedItem as FerhengWord);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each time the view is shown, MainWindow's menu icon is brought in step with it.
            UpdateConfig(Config);
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateMaxHeight();
        }

        private void gridSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            UpdateMaxHeight();
        }
    }
}
