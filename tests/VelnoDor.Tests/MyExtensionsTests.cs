using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace VelnoDor.Tests
{
    public class MyExtensionsTests
    {
        private static FerhengWord Word(string word, string tags, string definition)
        {
            return new FerhengWord { Word = word, Tags = tags, Definition = definition };
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so the selected letter and saved searches set
        /// by one test never reach another.
        /// </summary>
        private readonly Ferheng ferheng = new Ferheng
        {
            Name = "VelnoDor",
            Letters = new List<FerhengLetter>
            {
                new FerhengLetter { Letter = "a", Words = new List<FerhengWord>
                {
                    Word("av", "Kurdî,Nav", "Kurdî\nNav|Xwendin\na/a1/Ku-av.ogg: [av]"),
                    Word("agir", "Kurdî,Nav", "Kurdî\nNav|Wate\n#germahî"),
                    Word("avêtin", "Kurdî,Lêker", "Kurdî\nlêker|Wate\n#tiştek bi dûr xistin"),
                } },
                new FerhengLetter { Letter = "b", Words = new List<FerhengWord>
                {
                    Word("bav", "Kurdî,Nav", "Kurdî\nNav|Wate\n#zilamê ku zarok jê bûye"),
                } },
                new FerhengLetter { Letter = "ç", Words = new List<FerhengWord>
                {
                    Word("çav", "Kurdî,Nav", "Kurdî\nNav|Wate\n#endamê ku mirov pê dibîne"),
                    Word("çavkanî", "Kurdî,Nav", "Kurdî\nNav|Wate\n#cihê ku av jê derdikeve"),
                } },
            }
        };

        private static string[] Words(IEnumerable<FerhengWord> words)
        {
            return words.Select(w => w.Word).ToArray();
        }

        [Fact]
        public void FilterTakesThePrefixInTheBucketOfItsFirstLetterAndSavesTheSearch()
        {
            // The match is a case-insensitive prefix within the "a" bucket, so "agir" is left out,
            // and the search is saved under the lowercased key.
            Assert.Equal(new[] { "av", "avêtin" }, Words(ferheng.Filter("Av")));
            Assert.Equal("a", ferheng.SelectedLetter.Letter);
            Assert.Equal(new[] { "av", "avêtin" }, Words(ferheng.SavedSearches["av"]));

            // An empty query yields the whole "a" bucket, which is both the first letter and the
            // one selected above.
            Assert.Equal(new[] { "av", "agir", "avêtin" }, Words(ferheng.Filter("")));
            Assert.Empty(ferheng.Filter("x"));
            // A query with no matching letter clears the selection.
            Assert.Null(ferheng.SelectedLetter);
        }

        [Fact]
        public void FilterLettersFindsTheTextAnywhereInTheWordOverAllLetters()
        {
            // The query is trimmed and matched anywhere in a word, case-insensitively, keeping
            // letter order.
            Assert.Equal(new[] { "av", "avêtin", "bav", "çav", "çavkanî" }, Words(ferheng.FilterLetters(" AV ")));
            Assert.Equal(6, ferheng.FilterLetters("").Count());
        }

        [Fact]
        public void FilterbySortTakesATagOrTheRecordedWordsAndFilterNarrowsThem()
        {
            Assert.Equal(new[] { "avêtin" }, Words(ferheng.FilterbySort("lêker")));
            Assert.Equal(new[] { "av" }, Words(ferheng.FilterbySort("bi deng")));
            Assert.Equal(new[] { "çav", "çavkanî" }, Words(ferheng.FilterbySort("Nav").Filter("ç")));
            // An empty query gives null, not an empty sequence.
            Assert.Null(ferheng.FilterbySort(""));
        }

        [Fact]
        public void FilterbyWordAndDefSearchesTheWordAndItsDefinition()
        {
            Assert.Equal(new[] { "agir" }, Words(ferheng.FilterbyWordAndDef("AGIR")));
            Assert.Equal(new[] { "bav" }, Words(ferheng.FilterbyWordAndDef("Zarok")));
            Assert.Null(ferheng.FilterbyWordAndDef(""));
        }

        [Fact]
        public void SelectLetterAndFilterExactFindAWordInItsLetter()
        {
            var letter = ferheng.SelectLetter("ç");
            Assert.Same(letter, ferheng.SelectedLetter);
            Assert.Equal(new[] { "çav", "çavkanî" }, Words(letter.FilterExact("çav")));
            Assert.Null(ferheng.SelectLetter("x"));
            // A failed SelectLetter keeps the earlier selection, unlike Filter.
            Assert.Same(letter, ferheng.SelectedLetter);
        }
    }
}
