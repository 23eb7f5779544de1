using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace VelnoDor
{
    public class Ferheng
    {
        public string Name { get; set; }
        public List<FerhengLetter> Letters { get; set; }
        public FerhengLetter SelectedLetter { get; set; }
        /// <summary>
        /// Filled by MyExtensions.Filter, keyed by the lower-case search text.
        /// </summary>
        public Dictionary<string, IEnumerable<FerhengWord>> SavedSearches { get; } = new Dictionary<string, IEnumerable<FerhengWord>>();

        /// <summary>
        /// Reads "name.xml" from MainWindow.strdirectory, as Config.xml and Favs.xml are read:
        /// &lt;Ferheng Name&gt; holds one &lt;Letter Name&gt; per letter, which holds one
        /// &lt;Word Name Normalize Tags&gt; per word with its stored definition as text. Each
        /// definition is decoded here, once, and its line marks "{}", "{" and "}" become "\n",
        /// the line breaks that SectionConverter splits on.
        /// </summary>
        public static Ferheng Load(string name)
        {
            var xDoc = XDocument.Load(MainWindow.strdirectory + "\\" + name + ".xml");
            var xFerheng = xDoc.Element("Ferheng");
            return new Ferheng
            {
                Name = xFerheng.Attribute("Name").Value,
                Letters = xFerheng.Elements("Letter").Select(l => new FerhengLetter
                {
                    Letter = l.Attribute("Name").Value,
                    Words = l.Elements("Word").Select(w => new FerhengWord
                    {
                        Word = w.Attribute("Name").Value,
                        Normalize = w.Attribute("Normalize").Value,
                        Tags = w.Attribute("Tags").Value,
                        Definition = MainWindow.Decode(w.Value, w.Attribute("Name").Value, w.Attribute("Normalize").Value)
                            .Replace("{}", "\n").Replace("{", "\n").Replace("}", "\n")
                    }).ToList()
                }).ToList()
            };
        }
    }

    public class FerhengLetter
    {
        /// <summary>
        /// One lower-case character.
        /// </summary>
        public string Letter { get; set; }
        public List<FerhengWord> Words { get; set; }
    }

    public class FerhengWord
    {
        public string Word { get; set; }
        public string Normalize { get; set; }
        public string Definition { get; set; }
        public string Tags { get; set; } = "";

        /// <summary>
        /// The definition on one line, shown under the word in the list when ShowPreview is set.
        /// </summary>
        public string Preview { get { return Definition == null ? "" : Definition.Replace("\n", " ").Replace("|", " "); } }
    }

    public class Configuration
    {
        public Orientation Orientation { get; set; } = Orientation.Horizontal;
        public bool ShowPreview { get; set; }
    }
}
