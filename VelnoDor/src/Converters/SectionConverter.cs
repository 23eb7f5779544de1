/*
 * Turns a dictionary entry's text into a list of read-only RichTextBox controls for a WPF
 * multi-binding, one control per "|"-separated section. The first line of each section is a
 * caption, and it decides how the lines after it render: as plain runs, as numbered lines split
 * into word hyperlinks, as pronunciation rows with play buttons, or as whole-line links. Hyperlink
 * clicks go to whichever user control arrived as the second binding value. That control is kept in
 * instance fields, so every later conversion on the same converter instance shares it. A play
 * button downloads an Ogg file on a background STA thread, decodes and plays it, and then restores
 * its play icon through the application dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;
using VelnoDor.Utilities;
using System.ComponentModel;
using System.Windows.Threading;
using System.IO;
using System.Net;
using OggDecoder;
using System.Threading;
using System.Media;


namespace VelnoDor.Converters
{
    /// <summary>
    /// Binding converter between dictionary entry text and rich text controls
    /// </summary>
    [ValueConversion(typeof(object), typeof(System.Windows.Media.Color))]
    public class SectionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Set from values[1] during Convert and never cleared in this class. Links from every
        /// conversion read these fields only when clicked, so a click goes to the control stored
        /// most recently, and ferheng wins whenever it is non-null.
        /// </summary>
        UserControls.UserControlFerheng ferheng;
        UserControls.UserControlFerhengLang ferhenglang;
        /// <summary>
        /// This is not the IMultiValueConverter member, which is the Type[] overload at the end.
        /// Like that overload, it refuses to convert controls back into text.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
           object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack not supported");
        }
        /// <summary>
        /// values[0] is the entry text, values[1] the control that receives link clicks, and
        /// values[2] a tag string. Any exception, such as from fewer than three values or a null
        /// text, returns null for the whole conversion instead of a partial list.
        /// </summary>
        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                string content = values[0] as string;
                // Only the empty string is caught here. A null text fails later at Split and ends
                // in the catch.
                if (content == "")
                    return null;
                // Each call updates at most one of the two fields, and the other keeps its earlier
                // value.
                if (values.Count() > 1 &&  (values[1] is UserControls.UserControlFerheng))
                    ferheng = values[1] as UserControls.UserControlFerheng;
                else if (values.Count() > 1 && (values[1] is UserControls.UserControlFerhengLang))
                    ferhenglang = values[1] as UserControls.UserControlFerhengLang;
                    
                string tags = values[2] as string;
                // StringSplitOptions.None keeps empty pieces. For example, "a||b" gives three
                // pieces, and the blank middle one is skipped below.
                string[] Sections = content.Split(new[] { "|" }, StringSplitOptions.None);

                List<System.Windows.Controls.RichTextBox> richTextBoxList = new List<System.Windows.Controls.RichTextBox>();
                foreach (string inSection in Sections)
                {
                    if (inSection.Trim() == "")
                        continue;
                    // Each section gets its own box. IsDocumentEnabled lets the hyperlinks and
                    // buttons inside the read-only document respond to clicks.
                    RichTextBox richTextBox = new RichTextBox { FontSize = 15, Margin = new Thickness(0, 0, 0, 3), Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#dfdfdf"), IsReadOnly = true, IsDocumentEnabled = true };
                    // This implicit Paragraph style removes the default paragraph margin, so the
                    // entry lines sit tight together.
                    Style paragraphStyle = new Style(typeof(Paragraph));
                    paragraphStyle.Setters.Add(new Setter(Block.MarginProperty, new Thickness(0)));
                    richTextBox.Resources.Add(typeof(Paragraph), paragraphStyle);
                    FlowDocument fd = new FlowDocument() ;
                    string section = inSection;
                    // Leading newlines after a "|" are stripped so that item 0 is the caption and
                    // not an empty line.
                    while (section.StartsWith("\n"))
                    {
                        section = section.Substring(1);
                    }
                    string[] itemsPerSection = section.Split(new[] { "\n" }, StringSplitOptions.None);
                    // count numbers the "#" lines. prevCap holds the last non-blank line seen in
                    // this section and drives the "binihêre" rule below.
                    int count = 1;
                    string caption = "";
                    bool isLinkableSection=false;
                    string prevCap = "";
                    for (int itemindex = 0; itemindex < itemsPerSection.Count(); itemindex++)
                    {
                        Paragraph paragraph = new Paragraph();
                        if (itemindex == 0)
                        {
                            caption = itemsPerSection[itemindex];
                            // If the tag string contains "bin" in any case, the caption itself
                            // becomes a clickable link. Otherwise it is a bold, underlined
                            // heading.
                            if (tags.ToLower().Contains("bin"))
                            {
                                Hyperlink link = GetHyperLink(caption);
                                paragraph.Inlines.Add(link);
                            }
                            else
                            {
                                Run newRun = new Run(caption) { FontWeight = FontWeights.ExtraBold, FontSize = 15.0 };
                                paragraph.Inlines.Add(new Underline(newRun));
                            }
                            // Chosen once per section from the caption. It decides, for every
                            // following line, between the plain/pronunciation branch and the
                            // word-splitting branch.
                            isLinkableSection = IsLinkableSection(caption);
                            count = 1;
                        }
                        else if (prevCap.ToLower().Contains("binihêre"))
                        {
                            // Checked before the section kind, so the next non-blank line after
                            // one containing "binihêre" in any case becomes a single link, even in
                            // a linkable section. Blank lines in between don't move prevCap, so
                            // they become empty links.
                            Hyperlink link = GetHyperLink(itemsPerSection[itemindex].Trim());
                            paragraph.Inlines.Add(link);
                        }
                        else if (!isLinkableSection)
                        {
                            // Pronunciation rows appear only when the lowercased caption contains
                            // "gotin" or "xwendin". Other lines in those sections stay plain text.
                            if (caption.ToLower().Contains("gotin") || caption.ToLower().Contains("xwendin"))
                            {
                                if (itemsPerSection[itemindex].Contains(".ogg") || itemsPerSection[itemindex].Contains(".ogc") || itemsPerSection[itemindex].Contains(".ogx"))
                                {
                                    // Split always returns at least one piece, so link takes the
                                    // first part and pronounce the second. For example,
                                    // "Ku-av.ogg: av" gives link "Ku-av.ogg" and text " av".
                                    // Anything after a second ":" is dropped.
                                    var itemParts = itemsPerSection[itemindex].Trim().Split(new[] { ":" }, StringSplitOptions.None);
                                    var link = itemsPerSection[itemindex].Trim();
                                    var pronounce = "";
                                    if (itemParts.Length > 0)
                                    {
                                        link = itemParts[0].Trim();
                                    }
                                    if (itemParts.Length > 1)
                                    {
                                        pronounce = itemParts[1];
                                    }
                                    StackPanel spanel = new StackPanel() { Orientation = Orientation.Horizontal };
                                    Button buttonSound = new Button() { Width = 40, Height = 40, Content = new Image() { Stretch = System.Windows.Media.Stretch.Fill, Source = new BitmapImage(new Uri("pack://application:,,,/VelnoDor;component/Images/play.png")), VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment=HorizontalAlignment.Stretch }, Margin = new Thickness(0, 0, 0, 3) };
                                    // Soundbutton_Click reads this file path from the Tag and
                                    // appends it to the media host base URL.
                                    buttonSound.Tag = link;
                                    buttonSound.Click += Soundbutton_Click;
                                    TextBlock txtBlk = new TextBlock() { Text = pronounce ?? "", VerticalAlignment = VerticalAlignment.Bottom };

                                    spanel.Children.Add(buttonSound);
                                    spanel.Children.Add(txtBlk);
                                    paragraph.Inlines.Add(spanel);
                                }
                                else
                                {
                                    Run run = new Run(itemsPerSection[itemindex].Trim());
                                    paragraph.Inlines.Add(run);
                                }
                            }
                            else
                            {
                                Run run = new Run(itemsPerSection[itemindex].Trim());
                                paragraph.Inlines.Add(run);
                            }
                        }
                        else
                        {
                            // Every "#!!", "#!" and "#" is removed anywhere in the line, not just
                            // at its start. A line made only of markers hits continue, so it adds
                            // no paragraph and leaves prevCap unchanged.
                            string hashString = itemsPerSection[itemindex].Replace("#!!", "").Replace("#!", "").Replace("#", "").Trim();
                            if (hashString == "")
                                continue;
                            // "#!" lines, which also covers "#!!", get an oblique tab indent and
                            // no number. Plain "#" lines take the next number, so "#a", "#!x",
                            // "#b" display as "1. a", "\tx", "2. b".
                            if (itemsPerSection[itemindex].StartsWith("#!"))
                            {
                                // The marker is also removed from the stored line, so prevCap
                                // later holds the line without "#!".
                                itemsPerSection[itemindex] = itemsPerSection[itemindex].Replace("#!", "");
                                Run run = new Run("\t") { FontStyle = FontStyles.Oblique };
                                paragraph.Inlines.Add(run);
                            }
                            else if (itemsPerSection[itemindex].StartsWith("#"))
                            {
                                Run run = new Run(count + ". ");
                                count++;
                                paragraph.Inlines.Add(run);
                            }

                            // The capturing group keeps each delimiter as its own item. For
                            // example, "av, ax (kevn)" splits into "av", ",", " ax ", "(", "kevn",
                            // ")", "", with the trailing empty item coming from the final ")".
                            List<string> words = Regex.Split(hashString, @"(\,|\:|/|\)|\(|\+)").ToList();
                            int semicolonIndex = -1;
                            bool blGotSemicolon = false;
                            string languageKind = "";
                            // For captions containing "werger" or "zara", the first token is taken
                            // as a language label that ends at the first ":". If there is no ":",
                            // semicolonIndex stays -1 and nothing is bolded, but blGotSemicolon is
                            // still true.
                            if (caption.ToLower().Contains("werger") || caption.ToLower().Contains("zara"))
                            {
                                semicolonIndex = words.IndexOf(":");
                                blGotSemicolon = true;
                                languageKind = words[0].ToLower().Trim();
                            }
                            for (int i = 0; i < words.Count(); i++)
                            {
                                string word = words[i];
                                if (word == "")
                                {
                                    // Empty items come from adjacent delimiters or from a
                                    // delimiter at either end. They add an empty inline and are
                                    // never turned into links.
                                    paragraph.Inlines.Add("");
                                    continue;
                                }
                                // Tokens before the ":" are bold. For example, "Almanî: av" gives
                                // "Almanî", ":", " av", and only "Almanî" is bold.
                                if ((blGotSemicolon ==true) && (i < semicolonIndex)) // voor :
                                {
                                    Run newRun = new Run(word) { FontWeight = FontWeights.Bold };
                                    paragraph.Inlines.Add(newRun);
                                    continue;
                                }
                                // && binds tighter than ||. Single punctuation marks stay plain,
                                // and so does "+", because Char.IsPunctuation treats it as a math
                                // symbol. In werger/zara sections every word stays plain unless
                                // languageKind is one of the five listed values. In the "Almanî:
                                // av" case, " av" therefore falls through to IsLinkable.
                                if (word.Length == 1 && Char.IsPunctuation(word[0]) || word == "+" || (i < semicolonIndex || (blGotSemicolon == true  && !(languageKind == "almanî" || languageKind == "îngîlîzî" || languageKind == "înglîzî" || languageKind == "farisî" || languageKind == "tirkî"))))
                                {
                                    Run newRun = new Run(word);
                                    paragraph.Inlines.Add(newRun);
                                }
                                else if (IsLinkable(word.Trim()))
                                {
                                    // IsLinkable checked the trimmed text, but the link keeps the
                                    // original spacing and passes it on unchanged when clicked.
                                    Hyperlink link = GetHyperLink(word);
                                    paragraph.Inlines.Add(link);
                                }
                                else if (Regex.IsMatch(word, @"\[.*?\]"))
                                {
                                    // Reached only when IsLinkable rejects the piece, i.e. for
                                    // phrases of two or more words. For example, "li ser [mal] e"
                                    // gives pieces "li ser " and " e" and the match "[mal]", so it
                                    // renders as text, a link "mal", then text. The lazy .*? pairs
                                    // each "[" with the nearest "]".
                                    var matches = Regex.Matches(word, @"\[.*?\]");
                                    var notLinkables = Regex.Split(word, @"\[.*?\]");
                                    int countnotlink = 0;
                                    foreach (var w in notLinkables)
                                    {
                                        Run newRun1 = new Run(w);
                                        paragraph.Inlines.Add(newRun1);
                                        // Split yields one more piece than there are matches, so a
                                        // link follows every piece except the last.
                                        if (countnotlink != notLinkables.Count() - 1)
                                        {
                                            var pattern = matches[countnotlink];
                                            Hyperlink link = GetHyperLink(pattern.Value.Replace("[", "").Replace("]", ""));
                                            paragraph.Inlines.Add(link);
                                        }
                                        countnotlink++;
                                    }
                                }
                                else
                                {
                                    Run newRun = new Run(word);
                                    paragraph.Inlines.Add(newRun);
                                }

                            }
                        }

                        // Blank lines don't replace prevCap.
                        if (itemsPerSection[itemindex].Trim() != "")
                            prevCap = itemsPerSection[itemindex];
                        fd.Blocks.Add(paragraph);
                    }
                    richTextBox.Document = fd;
                    richTextBoxList.Add(richTextBox);
                }

                // Text that contains only blank sections gives an empty list, not null.
                return richTextBoxList;
            }
            catch (Exception)
            {
                // On any failure the binding target gets null and not a partially built list.
                return null;
            }
        }


        private void Soundbutton_Click(object sender, RoutedEventArgs e)
        {
            // The Tag was set to the file path when Convert built this button.
            Button button = sender as Button;
            var link = button.Tag.ToString();
            // The click handler runs on the UI thread, so CurrentDispatcher is that thread's
            // dispatcher. Invoke therefore swaps in the pause icon synchronously, before the
            // download thread starts.
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
           {
               button.Content = new Image() { Stretch = System.Windows.Media.Stretch.Fill, Source = new BitmapImage(new Uri("pack://application:,,,/VelnoDor;component/Images/pause.png")), VerticalAlignment=VerticalAlignment.Center };
           }
                               ));
            // Download, decoding and PlaySync all run on this separate thread, so the UI thread
            // isn't blocked during the request or the playback.
            Thread runner = new Thread(delegate()
            {
                try
                {
                    // "Ⓓ" is removed and "ç" is replaced with "%" before the path is appended to
                    // the Wikimedia Commons upload base. For example, "a/ab/X.ogg" becomes
                    // ".../wikipedia/commons/a/ab/X.ogg".
                    string uri = "https://upload.wikimedia.org/wikipedia/commons/" + link.Replace("Ⓓ", "").Replace("ç", "%").Trim();
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
                    SoundPlayer player;
                    // OggDecodeStream decodes the whole HTTP response stream at once, so the
                    // response is closed before its decoded audio is handed to SoundPlayer.
                    using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                    using (Stream stream = resp.GetResponseStream())
                        player = new System.Media.SoundPlayer(new OggDecodeStream(stream));
                    // The button travels in Tag so the completion handler can restore its icon.
                    player.LoadCompleted += Player_LoadCompleted1;
                    player.Tag = button;
                    player.LoadAsync();

                }
                catch (Exception err)
                {
                    // Ends as a failed load does: the play icon comes back and the error is shown.
                    Player_LoadCompleted1(new SoundPlayer() { Tag = button }, new AsyncCompletedEventArgs(err, false, null));
                }
            });
            // The thread is not joined, so the click handler returns at once and the play icon
            // comes back from Player_LoadCompleted1.
            runner.SetApartmentState(ApartmentState.STA);
            runner.Start();
        }

        /// <summary>
        /// PlaySync blocks until playback ends. Only after that is the play icon restored,
        /// marshalled to the UI thread because the button belongs to it. A failed load is not
        /// played; its error, or one from PlaySync, is shown there instead of ending the program.
        /// </summary>
        private void Player_LoadCompleted1(object sender, AsyncCompletedEventArgs e)
        {
            SoundPlayer player = sender as SoundPlayer;
            Exception error = e.Error;
            try
            {
                // Playback happens only if the load reported no error.
                if (error == null) player.PlaySync();
            }
            catch (Exception err)
            {
                error = err;
            }

            // Invoke waits for the UI work to finish, so the Tag is read before the player is
            // disposed below.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Button button = player.Tag as Button;
                button.Content = new Image() { Stretch = System.Windows.Media.Stretch.Fill, Source = new BitmapImage(new Uri("pack://application:,,,/VelnoDor;component/Images/play.png")), VerticalAlignment=VerticalAlignment.Center };
                if (error != null) MessageBox.Show(error.Message, "VelnoDor");
            }));
            // Disposed after playback and the UI update. This also covers the player created in
            // the catch of Soundbutton_Click.
            player.Dispose();
        }

        private void Player_StreamChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Test");
        }

        private void Player_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            SoundPlayer player = sender as SoundPlayer;
                player.PlaySync();
        }

        private Hyperlink GetHyperLink(string itemf)
        {
            // itemf is both the visible text and the value handed to OnTextLinkClicked.
            Hyperlink link = new Hyperlink(new Run(itemf));
            link.Foreground = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#0000cc");
            // The fields are read when the link is clicked, not when it is built. If neither field
            // is set, the click does nothing.
            link.Click += delegate(object sender, RoutedEventArgs e)
            {
                if (ferheng!=null)
                {
                    ferheng.OnTextLinkClicked(itemf);
                }
                else if (ferhenglang != null)
                {
                    ferhenglang.OnTextLinkClicked(itemf);
                }
                   
            };
            return link;
        }

        /// <summary>
        /// A single token without spaces is always linkable, even an empty string. Two or three
        /// words are linkable only when the last word is in the list below, so "xwe dan" is true
        /// and "ji bo min" is false. Four or more words never are. Splitting is on single spaces,
        /// so "a  b" counts as three words.
        /// </summary>
        private bool IsLinkable(string strsubspan)
        {
            string[] words = strsubspan.Split(new[] { " " }, StringSplitOptions.None);
            bool linkable = false;
            if (words.Length == 1)
            {
                linkable = true;
            }
            else if (words.Length > 1 && words.Length <= 3)
            {
                var last = words[words.Length - 1];
                if (last == "kirin" || last == "bûn" || last == "hebûn" || last == "xwestin" || last == "xistin"
                     || last == "dan" || last == "çûn" || last == "kişandin" || last == "birin" || last == "man"
                     || last == "hîştin" || last == "ketin" || last == "danîn" || last == "girtin" || last == "vedan"
                     || last == "wergirtin" || last == "berdan" || last == "vegirtin" || last == "anîn" || last == "nan"
                      || last == "pirsîn" || last == "derxistin" || last == "vedan" || last == "hatin" || last == "vegerandin"
                     || last == "dîtin" || last == "spartin" || last == "êşîn" || last == "peyivîn" || last == "axaftin"
                     || last == "sekinîn" || last == "vexwarin" || last == "derketin" || last == "xwarin" || last == "çûn"
                     || last == "danîn" || last == "danan" || last == "çandin" || last == "şewitîn" || last == "birin"
                     || last == "radan" || last == "dadan" || last == "çandin" || last == "gihandin" || last == "ragihandin"
                     || last == "kişandin" || last == "çêkirin" || last == "hilhatin" || last == "lêdan" || last == "lêxistin"
                     || last == "gerrîn"
                    
                    || last=="ve" || last=="re" || last=="va" || last=="ra" || last=="de" || last=="da")
                {
                    linkable = true;
                }
            }



            return linkable;
        }

        private bool IsLinkableSection(string header)
        {
            // These are case-sensitive StartsWith checks on the untrimmed caption, so a leading
            // space prevents a match. Short prefixes such as "Ji" and "Jê" match any caption that
            // begins with them.
            if (header.StartsWith("Bide ber") || header.StartsWith("Binihêre") || header.StartsWith("Binere")
                || header.StartsWith("Dijwate") || header.StartsWith("Nêzîk") || header.StartsWith("Hevwate")
                || header.StartsWith("tewîn") || header.StartsWith("Têkildar") || header.StartsWith("Bibîne")
                || header.StartsWith("Jê") || header.StartsWith("Ji") || header.StartsWith("bi kar anîn")
                || header.StartsWith("Bi alfabeyên din") || header.StartsWith("Bi soranî")
                || header.StartsWith("Bi tîpên kurdî-erebî") || header.StartsWith("Wate") || header.StartsWith("Herwiha")
                || header.StartsWith("Tewîn") || header.StartsWith("Bi zaravayên kurdî")
                || header.StartsWith("Peyvên têkildar") || header.StartsWith("Têkilî"))
            {
                return true;
            }
            else if (header.StartsWith("Werger") || header.StartsWith("Wergerr") || header.StartsWith("Bi zaravayên kurdî") || header.StartsWith("Bikaranîn"))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// This is the IMultiValueConverter member, so bindings that use this converter can only
        /// flow from source to target.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack not supported");
        }
    }
    
}
