/*
 * Extension methods that query a Ferheng's words in several ways: a substring search across every
 * letter, a prefix search inside the letter matching the filter's first character, a search by tag
 * or audio definition, and a search over both word and definition. Most return lazy LINQ queries
 * that run only when enumerated. Filter is the only method that changes the Ferheng: it updates
 * SelectedLetter through SelectLetter and caches its query in SavedSearches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelnoDor
{
    public static class MyExtensions
    {
        public static IEnumerable<FerhengWord> FilterLetters(this Ferheng ferheng, string textToFilter)
        {
            IEnumerable<FerhengWord> words;
            if (ferheng == null) return null;
            if (ferheng.Letters == null) return null;
            if (textToFilter == null) return null;
            var textToFilterLower = textToFilter.Trim().ToLower();
            // A filter of only whitespace counts as empty and yields every word of every letter.
            if (textToFilterLower == "")
            {
                words = ferheng.Letters.SelectMany(l => l.Words);
                return words;
            }
            // Word and filter are both compared lowercased.
            words = ferheng.Letters.SelectMany(l => l.Words).Where(w => w.Word.ToLower().Contains(textToFilterLower));
            return words;
        }
        internal static IEnumerable<FerhengWord> Filter(this Ferheng ferheng, string filter)
        {
            if (filter == null) return new List<FerhengWord>();
            if (ferheng == null) return new List<FerhengWord>();
            if (ferheng.Letters == null || ferheng.Letters.Count()==0) return new List<FerhengWord>();
            // Only a truly empty string takes this branch; whitespace-only input goes on, and ch
            // becomes the '\0' character as a string.
            if (filter == "") return ferheng.Letters.FirstOrDefault().Words;
            filter = filter.ToLower();
            // The bucket comes from the trimmed first character, but the prefix match uses the
            // untrimmed filter: "Ab " picks letter "a" and matches words starting with "ab ".
            string ch = filter.Trim().FirstOrDefault().ToString();
            // This assignment also sets SelectedLetter to null when no letter matches, which
            // SelectLetter alone would not do.
            ferheng.SelectedLetter = ferheng.SelectLetter(ch);
            if (ferheng.SelectedLetter == null) return new List<FerhengWord>();
            if (ferheng.SelectedLetter.Words == null) return new List<FerhengWord>();
            var items = ferheng.SelectedLetter.Words.Where(a => a.Word.ToLower().StartsWith(filter));
            // Where never returns null, so each new lowercased filter caches its query; a repeated
            // filter keeps the first entry.
            if (items!=null && !ferheng.SavedSearches.ContainsKey(filter))
                ferheng.SavedSearches.Add(filter, items);
            return items;
        }
        internal static IEnumerable<FerhengWord> FilterbySort(this Ferheng ferheng, string filter)
        {
            if (string.IsNullOrEmpty(filter)) return null;
            if (ferheng == null) return null;
            if (ferheng.Letters == null) return null;
            var filterwlower = filter.ToLower();
            IEnumerable<FerhengWord> items= null;
            // Any filter containing "bi deng" ignores tags and selects words whose definition
            // mentions ".ogg".
            if (filterwlower.Contains("bi deng"))
            {
                items = ferheng.Letters.SelectMany(l => l.Words)
                .Where(w => w.Definition != null && w.Definition.ToLower().Contains(".ogg"));
            }
                else
            {
                items = ferheng.Letters.SelectMany(l => l.Words)
                .Where(w => w.Tags.ToLower().Contains(filterwlower));

            }
            return items;
        }
        internal static IEnumerable<FerhengWord> FilterbyWordAndDef(this Ferheng ferheng, string filter)
        {
            if (string.IsNullOrEmpty(filter)) return null;
            if (ferheng == null) return null;
            if (ferheng.Letters == null) return null;
            var filterwlower = filter.ToLower();
            var items = ferheng.Letters.SelectMany(l => l.Words)
                .Where(w => w.Word.ToLower().Contains(filterwlower)||(w.Definition!=null && w.Definition.ToLower().Contains(filterwlower)));
            return items;
        }
        public static IEnumerable<FerhengWord> FilterExact(this FerhengLetter ferhengletter, string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            if (ferhengletter == null) return null;
            if (ferhengletter.Words == null) return null;
            // Only the word is lowercased, so text with capitals matches nothing.
            var items = ferhengletter.Words.Where(a => a.Word.ToLower().StartsWith(text));
            return items;
        }
        public static IEnumerable<FerhengWord> Filter(this IEnumerable<FerhengWord> Words, string text)
        {
            // Unlike the other filters, this prefix match is case-sensitive.
            var items = Words.Where(a => a.Word.StartsWith(text));
            return items;
        }
        public static FerhengLetter SelectLetter(this Ferheng ferheng, string letter)
        {
            if (ferheng == null) return null;
            // The letter must equal the string exactly; the first match wins.
            var ret = ferheng.Letters.Where(fl=>fl.Letter==letter).FirstOrDefault();
            // When nothing matches, SelectedLetter keeps its previous value.
            if (ret != null) ferheng.SelectedLetter = ret;
            return ret;
        }

    }
}
