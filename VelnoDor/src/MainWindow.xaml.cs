/*
 * Runs the main window of a dictionary viewer and swaps the views shown in uniformgridFerhengs,
 * which holds one view at a time at index 0. The constructor reads Config.xml and Favs.xml, then
 * creates the first dictionary control, which receives the loaded Config. Stored definitions are
 * expanded by Decode, which replaces short codes with the phrases from GetDecoderList;
 * Ferheng.Load calls it for every word. Favourites live in the static FavList and are written back
 * in full to Favs.xml on every add or remove. Static fields such as strdirectory, SelectedFerheng
 * and FavList are shared by the static helpers and by other classes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using VelnoDor.UserControls;

namespace VelnoDor
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static, so the static GetMatchedFavList can search its letters. AddFerhengControl and
        /// ToMainControl set it from the current control, and ToMainControl matches controls
        /// against its Name.
        /// </summary>
        private static Ferheng SelectedFerheng = null;
        /// <summary>
        /// Every control made by AddFerhengControl, kept so ToMainControl can find the one whose
        /// Ferheng name matches SelectedFerheng.
        /// </summary>
        private List<UserControlFerheng> userControlferhengs = new List<UserControlFerheng>();
        /// <summary>
        /// The dictionary control that receives virtual-keyboard letters, configuration updates and
        /// favourite lists, and that ToMainControl puts back into the grid.
        /// </summary>
        private UserControlFerheng userControlFerhengSelected;
        public Configuration Config = new Configuration();
        /// <summary>
        /// Captured once, when the type is first used, from the process working directory.
        /// Config.xml, Favs.xml and each dictionary's "name.xml" are found by appending a backslash
        /// and the file name to it.
        /// </summary>
        public static string strdirectory = Directory.GetCurrentDirectory();
        private bool raiseEvent = false;

        public string TextToFilter { get; set; }
        public IEnumerable<FerhengWord> Words { get; set; }
        /// <summary>
        /// Stays null until GetFavorits finds a Favs.xml with a FavList root, or until the first
        /// AddToFavorits call. Entries loaded from the file carry only Word.
        /// </summary>
        public static List<FerhengWord> FavList { get; private set; }

        /// <summary>
        /// Filled on first use by Decode. Keys are the full phrases and values are the short codes
        /// that stand for them in stored definitions.
        /// </summary>
        public static Dictionary<string, string> encoderList = null, decoderList = null;

        public MainWindow()
        {
            // Must run first, because the named XAML elements such as uniformgridFerhengs and
            // menuItemConfig are created here, and AddFerhengControl adds its control to that
            // grid.
            InitializeComponent();
            // Runs before AddFerhengControl because the new control is built with Config. If this
            // were moved later, the control would start with the default Horizontal orientation
            // and no preview.
            GetConfig();
            GetDecoderList();
            // Favourites are loaded before any view exists, so the favourites menu works from the
            // start.
            GetFavorits();
            AddFerhengControl("VelnoDor");
            // Subscribed last, once userControlFerhengSelected has been set. Letters typed on the
            // on-screen keyboard then go to the current control.
            Keyboard.VirtualKeyPressed += Keyboard_VirtualKeyPressed;
        }

        /// <param name="definition">like "@0"</param>
        public static string Decode(string definition, string word, string normalize)
        {
            // Works in three passes. First, "^@" is replaced by the word and "@^" by its
            // normalized form. Next, every code in the table is replaced by its phrase. Finally,
            // punctuation is spaced out. Because the placeholders are filled before the codes are
            // expanded, the inserted word text also goes through the code pass. A null word or
            // normalize leaves its placeholder untouched.
            if (encoderList == null) encoderList = GetDecoderList();

            var newDef = definition;
            if (word != null)
            {
                newDef = newDef.Replace("^@",word);
            }
            if(normalize != null)
            {
                newDef = newDef.Replace("@^", normalize);
            }
            // Codes are replaced in the dictionary's enumeration order. Once a code has been
            // replaced, none of it remains, so if two entries shared a code only the first one met
            // would ever be used.
            foreach (var item in encoderList)
            {
                newDef = newDef.Replace(item.Value, item.Key);
            }
            
            // For example, "a,b+c:d" becomes "a, b + c: d". Trim then drops spacing that lands at
            // either end, such as a trailing ": ".
            newDef = newDef.Replace(",", ", ").Replace("+", " + ").Replace(":", ": ").Trim();
            return newDef;
        }

        public static Dictionary<string, string> GetDecoderList()
        {
            // Builds a new table on each call, mapping a phrase to its short code, and Decode
            // applies it in the reverse direction. Keys go in through Dictionary.Add, so a
            // duplicated phrase makes this initializer throw ArgumentException on every call. Any
            // change to a code or phrase here alters how every stored definition decodes, because
            // the dictionary files hold only the codes.
            return new Dictionary<string, string>
            {
                { "Înglîzî{}gotina pêşiyan|Wate{}#gotineka pêşiyan a Îngîlîzî|Herwiha{}", "@0" },
{ "|Bi zaravayên kurdî{}Kurdî (Soranî):}Zazakî:}Kurmancî:}Kurdiya", "^0" },
{ "Kurdî{}gotina pêşiyan|Wate{}#gotineka pêşiyan a Kurdî", "~0" },
{ "Înglîzî{}cotepeyv|Wate{}#Cotepeyveka Îngîlîzî|Ji{}", "&0" },
{ "Almanî{}De|Wate{}#forma komparatîvî ji rengdêr ", "$0" },
{ " kirin||Kurdî{}Nav,mê|Wate{}#Binihêre{ ", "<0" },
{ "Înglîzî{}biwêj|Wate{}#biwêjeka Îngîlîzî", ">0" },
{ "Kurdî{}rengdêr|Wate{}#ya/yê ku hatiye ", "!0" },
{ "Kurdî{}lêker,negerguhêz}Nav,mê|Wate{}#", "`0" },
{ " bûn||Kurdî{}Nav,mê|Wate{}#Binihêre{ ", ";0" },
{ "Kurdî{}nifir|Wate{}#nifireka bi Kurdî", "=0" },
{ "Înglîzî{}rengdêr|Wate{}#pêwendîdarê ", "?0" },
{ " kirin||Kurdî{}Nav|Wate{}#Binihêre{ ", "'0" },
{ "Kurdî (Zazakî){}lêker|Wate{}#hatin ", "%0" },
{ "Kurdî{}Nav,nêr}Nav,mê|Wate{}#ya/ê ", "{0" },
{ "Înglîzî{}Nav|Wate{}#navekî jinan e", "@1" },
{ "î{}gotina pêşiyan|Wate{}#gotineka", "^1" },
{ "Kurdî{}rengdêr|Wate{}#Binihêre{ ", "&1" },
{ "|Bi alfabeyên din{}Kurdî-Erebî:", "<1" },
{ "|Bi alfabeyên din{}kurdî-erebî:", ">1" },
{ "Kurdî{}lêker,negerguhêz|Wate{}#", ")1" },
{ "Kurdî{}Nav,mê|Wate{}#Binihêre{", "`1" },
{ "Kurdî{}lêker|Wate{}#Binihêre{ ", "=1" },
{ "|Bi zaravayên kurdî{}Kurmancî:", "?1" },
{ "Înglîzî{}Nav|Wate{}#texlîtek ", "'1" },
{ "Înglîzî{}pêşbendik|Wate{}#pêş", "%1" },
{ "Înglîzî{}Nav}rengdêr|Wate{}#", "@2" },
{ "Înglîzî{}rengdêr}Nav|Wate{}#", "~2" },
{ "Kurdî{}Nav,mê}rengdêr|Wate{}", "&2" },
{ "Kurdî{}Nav,mê|Wate{}#rewşa ", "<2" },
{ "kirin||Kurdî{}kirin|Wate{}#", ">2" },
{ "Kurdî{}lêker}Nav,mê|Wate{}#", "`2" },
{ "Kurdî (Zazakî){}Nav|Wate{}#", "=2" },
{ "Kurdî{}lêker|Wate{}#hatin ", "?2" },
{ "Înglîzî{|Wate{}#Binihêre{ ", "'2" },
{ "Tirkî{}lêker|Wate{}#hatin ", "%2" },
{ "Kurdî{}Nav,mê|Wate{}#karê ", "@3" },
{ "Kurdî (Soranî){|Wate{}#bn ", "_3" },
{ "Înglîzî{}Nav}lêker|Wate{}#", "^3" },
{ "Kurdî{}Nav}rengdêr|Wate{}#", "~3" },
{ "Kurdî{}rengdêr}Nav|Wate{}#", "&3" },
{ "Tirkî{}lêker|Wate{}#kirin ", "<3" },
{ "Înglîzî{}rengdêr|Wate{}#bê", ">3" },
{ "Tirkî{}lêker|Wate{}#ketin ", "!3" },
{ "Înglîzî{|Wate{}#pêşgir e k", ")3" },
{ "Kurdî (Soranî){|Xwendin{}", "`3" },
{ "Înglîzî{}hoker|Wate{}#bi ", "=3" },
{ "Almanî{}Nav,nêtar|Wate{}#", "?3" },
{ "Kurdî{}Serenav,mê|Wate{}#", "'3" },
{ "||Kurdî (Zazakî){|Wate{}#", "%3" },
{ "Almanî{}rengdêr|Wate{}#bi", "@4" },
{ "Kurdî{}Nav}Nav,nêr}Nav,mê", "_4" },
{ "Înglîzî{}rengdêr|Wate{}#", "^4" },
{ "î{}gotina pêşiyan|Wate{}", "~4" },
{ "Kurdî{}rengdêr|Wate{}#bi", "&4" },
{ "Kurdî{}lêker|Wate{}#dan ", "$4" },
{ "Kurdî{|Wate{}#Binihêre{ ", "<4" },
{ "Tirkî{}lêker|Wate{}#bûn ", ">4" },
{ "î{}lêker,gerguhêz}Nav,mê", ")4" },
{ "î{}Nav,mê}Nav,nêr|Wate{}", "`4" },
{ "Kurdî (Soranî){|Wate{}#", "=4" },
{ "Almanî{}Nav,nêr|Wate{}#", "?4" },
{ "Almanî{}rengdêr|Wate{}#", "'4" },
{ "bûn||Kurdî{}bûn|Wate{}#", "+4" },
{ "Kurdî{}biwêj|Wate{}#ji ", "%4" },
{ "Kurdî{}Nav,mê|Wate{}#bi", "@5" },
{ "Înglîzî{}pêşgir|Wate{}#", "_5" },
{ "Tirkî{}lêker|Wate{}#dan", "^5" },
{ "Farisî{}rengdêr|Wate{}#", "~5" },
{ "Kurdî{}biwêj|Wate{}#li ", "&5" },
{ "Kurdî{}biwêj|Wate{}#pir", "$5" },
{ "Tirkî{}biwêj|Wate{}#ji ", "<5" },
{ "|Ji{}Ji erebî,têkildarî", ">5" },
{ "Kurdî{}lêker|Wate{}#ji ", ")5" },
{ "Tirkî{}lêker|Wate{}#jê ", "`5" },
{ "Tirkî{}lêker|Wate{}#xwe", "=5" },
{ "Kurdî{}rengdêr|Wate{}#", "?5" },
{ "Tirkî{}rengdêr|Wate{}#", "'5" },
{ "Almanî{}Nav,mê|Wate{}#", "+5" },
{ "Înglîzî{}lêker|Wate{}#", "%5" },
{ "Kurdî{}Nav,nêr|Wate{}#", "^6" },
{ "}Dîwana Meleyê Cizirî|", "~6" },
{ "Kurdî{}biwêj|Wate{}#bi", "&6" },
{ "Kurdî{}biwêj|Wate{}#di", "$6" },
{ "Tirkî{}lêker|Wate{}#bi", "<6" },
{ "Tirkî{}lêker|Wate{}#li", ">6" },
{ "Portûgalî{}Nav|Wate{}#", ")6" },
{ "Esperanto{}Nav|Wate{}#", "`6" },
{ "Tirkî{}lêker|Wate{}#ji", "=6" },
{ "Danîmarkî{}Nav|Wate{}#", "?6" },
{ "Erebî{|واتە{}#جۆره\u200Cكێ ", "'6" },
{ "Polonyayî{}Nav|Wate{}#", "+6" },
{ "dî{}serenav,nêr|Wate{}", "%6" },
{ "Tirkî{}biwêj|Wate{}#bi", "@7" },
{ "Tirkî{}hoker|Wate{}#bi", "^7" },
{ "Kurdî{}Nav,mê|Wate{}#", "~7" },
{ "Almanî{}lêker|Wate{}#", "&7" },
{ "Fînlandî{}Nav|Wate{}#", "$7" },
{ "Almanî{}hoker|Wate{}#", "<7" },
{ "Spanyolî{}Nav|Wate{}#", "!7" },
{ "}rengdêr}hoker|Wate{}", ")7" },
{ "Îtalyayî{}Nav|Wate{}#", "`7" },
{ "Kurdî{}rengdêr}Nav,mê", "=7" },
{ "Farisî{}lêker|Wate{}#", "?7" },
{ "Wîetnamî{}Nav|Wate{}#", "'7" },
{ "Afrîkanî{}Nav|Wate{}#", "+7" },
{ "Kurdî{}paşgir|Wate{}#", "%7" },
{ "Înglîzî{}Nav|Wate{}#", "@8" },
{ "Tirkî{}lêker|Wate{}#", "_8" },
{ "Kurdî{}biwêj|Wate{}#", "^8" },
{ "Binihêre bo lêkerê{ ", "~8" },
{ "Kurdî{}lêker|Wate{}#", "&8" },
{ "Tirkî{}biwêj|Wate{}#", "$8" },
{ "î{}rengdêr|Xwendin{}", "<8" },
{ "Kurdî{}hoker|Wate{}#", ">8" },
{ "Holendî{}Nav|Wate{}#", ")8" },
{ "Erebî{}lêker|Wate{}#", "`8" },
{ "Hûngarî{}Nav|Wate{}#", "=8" },
{ "Yewnanî{}Nav|Wate{}#", "?8" },
{ "î{}serenav|Xwendin{}", "'8" },
{ "}Nînorskiya Norwecî:", "+8" },
{ "|Bikaranîn{}Navdêr:}", "%8" },
{ "|Bikaranîn{}Lêker:}", "@9" },
{ "}Frîzyanî ya Roava:", "_9" },
{ "|Ji wêjeya klasîk{}", "^9" },
{ "Farisî{}Nav|Wate{}#", "~9" },
{ "|Ji Wêjeya Klasîk{}", "&9" },
{ "|Werger{}Danîmarkî:", "$9" },
{ "Japonî{}Nav|Wate{}#", ">9" },
{ "Frensî{}Nav|Wate{}#", "!9" },
{ "Kurdî (şêxbizinî){}", ")9" },
{ "Îbranî{}Nav|Wate{}#", "`9" },
{ "Erebî{|واتە{}#تشتێ ", ";9" },
{ "Romanî{}Nav|Wate{}#", "=9" },
{ "Almanî{}Nav|Wate{}#", "?9" },
{ "Frîzyanî ya Roava{}", "'9" },
{ "Latînî{}Nav|Wate{}#", "+9" },
{ "Telûgû{}Nav|Wate{}#", "%9" },
{ "Elbanî{}Nav|Wate{}#", "^a" },
{ "Kurdî (kirmaşanî){}", "=a" },
{ "Tirkî{}Nav|Wate{}#", "%a" },
{ "Kurdî{}Nav|Wate{}#", "@b" },
{ "|Wergerr{}Înglîzî:", "^b" },
{ "|Werger{}Fînlandî:", "$b" },
{ "Înglîzî{|Wate{}#bi", "=b" },
{ "Erebî{|واتە{}#ئه\u200Cو", "%b" },
{ "|Ji{}Ji erebî|Jê{}", "@c" },
{ "Kurdî{|Wate{}#kesê", "~c" },
{ "Kurdî{|Wate{}#wek ", "$c" },
{ "î{}Nav,nêr|Gotin{}", ">c" },
{ "|Werger{}Afrîkanî:", "=c" },
{ "î{}rengdêr|Gotin{}", "%c" },
{ "Almanî{}p2|Wate{}#", "@d" },
{ "||Kurdî (Soranî){}", "~d" },
{ "î{}hoker|Xwendin{}", "$d" },
{ "Erebî{|واتە{}#جهێ ", ">d" },
{ "Înglîzî{|Wate{}#ji", "=d" },
{ "Swêdî{}Nav|Wate{}#", "%d" },
{ "Înglîzî{|Xwendin{}", "@e" },
{ "î{}kurtenav|Wate{}", "=e" },
{ "Înglîzî{|Wate{}#li", "%e" },
{ "}Nav,nêtar|Gotin{}", "@f" },
{ "Erebî{}Nav|Wate{}#", "^f" },
{ "Înglîzî{|Wate{}#ya", "~f" },
{ "||Kurdî (Zazakî){}", "$f" },
{ "|Ji{}ne-+|Werger{}", "=f" },
{ "{}Nav,mê|Xwendin{}", "%f" },
{ "Hîndî{}Nav|Wate{}#", "@g" },
{ "î{}rengdêr|Wate{}", "^g" },
{ "|Werger{}Înglîzî:", "$g" },
{ "Erebî{|واتە{}#یێ ", "=g" },
{ "î{}Nav,nêr}Nav,mê", "?g" },
{ "}Nav,nêtar|Wate{}", "%g" },
{ "|Wergerr{}Farisî:", "@h" },
{ "Proto-hindûewropî", "^h" },
{ "î{}Nav,mê|Gotin{}", "=h" },
{ "|Werger{}Bûlgarî:", "%h" },
{ "|Wergerr{}Almanî:", "@i" },
{ "Rûsî{}Nav|Wate{}#", "^i" },
{ "Çînî{}Nav|Wate{}#", ";i" },
{ "|Binêre herwiha{}", "=i" },
{ "Çekî{}Nav|Wate{}#", "%i" },
{ "|Binere herwiha{}", "@j" },
{ "Pali{}Nav|Wate{}#", "^j" },
{ "bêwate}Binihêre{ ", "~j" },
{ "î{}Nav,mê|Wate{}", "&j" },
{ "Înglîzî{|Wate{}#", "$j" },
{ "|Werger{}Almanî:", "<j" },
{ "|Werger{}Farisî:", "=j" },
{ "{}Nav,nêr|Wate{}", "'j" },
{ "î{}Nav|Xwendin{}", "%j" },
{ "|Wergerr{}Tirkî:", "@k" },
{ "Kurdî (Zazakî){}", "^k" },
{ "}lêker|Xwendin{}", "~k" },
{ "î{}hejmar|Wate{}", "&k" },
{ "}İnglîziya kevn:", "<k" },
{ "||Erebî{|واتە{}#", ">k" },
{ "î{}lêker|Gotin{}", "=k" },
{ "Erebî{|واتە{}#خۆ", "%k" },
{ "|Wergerr{}Erebî:", "@l" },
{ " tê bikaranîn}#!", "^l" },
{ "}Middle Persian:", "$l" },
{ "Kurdî{|Wate{}#bi", "<l" },
{ "Taî{}Nav|Wate{}#", "%l" },
{ "}Almaniya Jêrîn:", "@m" },
{ "î{}lêker|Wate{}", "~m" },
{ "|Werger{}Tirkî:", "&m" },
{ "î{}biwêj|Wate{}", "$m" },
{ "Farisî{|Wate{}#", "<m" },
{ "Kurdî (Soranî){", "=m" },
{ "Almanî{|Wate{}#", "%m" },
{ "Kurdî (Zazakî){", "@n" },
{ "|Werger{}Erebî:", "^n" },
{ "Erebî{|واتە{}#ب", "=n" },
{ "}serenav|Wate{}", "%n" },
{ "}Kurdiya başûr:", "@o" },
{ "|Navê zanistî{}", "^o" },
{ "|Ji wêjeyê{}Li ", "~o" },
{ "Erebî{|واتە{}#ل", "$o" },
{ "|Werger{}Bosnî:", "<o" },
{ "Erebî{|واتە{}#ژ", ">o" },
{ "|Werger{}Baskî:", "`o" },
{ "Erebî{|واتە{}#", ";o" },
{ "Kurdî{|Wate{}#", "=o" },
{ "Tirkî{|Wate{}#", "%o" },
{ "{}hoker|Wate{}", "@p" },
{ "}Papyamentoyî:", "^p" },
{ "}Galiya Skotî:", "~p" },
{ "Erebî{|Wate{}#", "$p" },
{ "|Werger{}Çekî:", "<p" },
{ "|Tewîn{}Lêker:", "=p" },
{ "|Werger{}Çînî:", "%p" },
{ "{}Cînav|Wate{}", "@q" },
{ "|Bi kurmancî{}", "_q" },
{ "î{}Nav|Gotin{}", "^q" },
{ "}Samiya Bakur:", "$q" },
{ "|Ji wêjeyê{}Di", "<q" },
{ "î{}Nav|Wate{}", ">q" },
{ "Kurdî{|Wate{}", "=q" },
{ "}Înterlîngûa:", "%q" },
{ "}Îbriya kevn:", "@r" },
{ "}Înterlîngue:", "^r" },
{ "}Lûksembûrgî:", "$r" },
{ "}daçek|Wate{}", "=r" },
{ "}Azerbaycanî:", "%r" },
{ "}Serbî-Krotî:", "@s" },
{ "|Ji wêjeyê{}", "^s" },
{ "|Bikaranîn{}", "$s" },
{ "|Bi soranî{}", "=s" },
{ "|Bide ber{}", "@t" },
{ "}Portûgalî:", "=t" },
{ "}Esperanto:", "%t" },
{ "}Polonyayî:", "@u" },
{ "}Danîmarkî:", "^u" },
{ "|Têkildar{}", "~u" },
{ "Binihêre{bi", "$u" },
{ " Kurdistanê", "<u" },
{ "||Înglîzî{}", ">u" },
{ "Binihêre{ji", "!u" },
{ "wek termeka", ";u" },
{ "}Sanskrîtî:", "=u" },
{ "Binihêre{li", "?u" },
{ " serekaniya", "%u" },
{ " د ناڤبه\u200Cرا", "@v" },
{ "Binihêre{di", "^v" },
{ "|Bide Ber{}", "$v" },
{ "}Sîcîlyanî:", "<v" },
{ " (rêzimanî)", "=v" },
{ "}Bambarayî:", "%v" },
{ "}Aragonezî:", "@w" },
{ "kirin,kirin", "<w" },
{ "{}lêker}Nav", ">w" },
{ " دكه\u200Cڤیته\u200C ", "=w" },
{ "î{}rengdêr", "%w" },
{ "n||Kurdî{}", "@x" },
{ "|Herwiha{}", "_x" },
{ "|Xwendin{}", "&x" },
{ "}Fînlandî:", "$x" },
{ "|Wergerr{}", "<x" },
{ "}Spanyolî:", ">x" },
{ "}Îtalyayî:", "=x" },
{ "}Katalanî:", "%x" },
{ "}Nav,nêtar", "@y" },
{ "|Hevwate{}", "^y" },
{ "}Îndonezî:", "$y" },
{ "bi awayekî", "=y" },
{ "|Dijwate{}", "%y" },
{ "}Wîetnamî:", "@z" },
{ "}Sirananî:", "~z" },
{ "}Latvîanî:", "$z" },
{ "|Têkildar{", "?z" },
{ "}Makedonî:", "%z" },
{ "}Oksîtanî:", "@A" },
{ " (tiştekî)", "^A" },
{ "Binihêre{}", "~A" },
{ "}Belarûsî:", "$A" },
{ " bikaranîn", ">A" },
{ "Kurmancî{}", "=A" },
{ "}p2|Wate{}", "?A" },
{ "}Mandarîn:", "%A" },
{ " tiştekê/î", "^B" },
{ " Tirkiyeyê", "~B" },
{ "}Gûjiratî:", "&B" },
{ "}Lîmbûrgî:", "<B" },
{ " derdikeve", ">B" },
{ "||Latînî{}", "=B" },
{ "î{}Nav,mê", "?B" },
{ "|Werger{}", "'B" },
{ "Înglîzî{}", "%B" },
{ "î{|واتە{}", "^C" },
{ "|Gotin{}Ⓓ", "~C" },
{ "}Înglîzî:", "$C" },
{ "Binihêre{", "<C" },
{ "{}Nav,nêr", ">C" },
{ "}Holendî:", ")C" },
{ "Erebî;1. ", "`C" },
{ "}Hûngarî:", ";C" },
{ "}Yewnanî:", "=C" },
{ "}Norwecî:", "?C" },
{ "}Îzlandî:", "%C" },
{ "}Slowenî:", "@D" },
{ "|Herwiha{", "^D" },
{ "}Slowakî:", "~D" },
{ "}Tagalog:", "$D" },
{ "Kurdî;1. ", "<D" },
{ "}Ûkraynî:", ")D" },
{ "}Lîtvanî:", ";D" },
{ "}Swahîlî:", "=D" },
{ "}Ermenkî:", "?D" },
{ " gotin}#!", "'D" },
{ "}Îrlandî:", "%D" },
{ " zimanên ", "@E" },
{ "|Hevwate{", "^E" },
{ "}Hewramî:", "~E" },
{ "}Maltayî:", "$E" },
{ "}Friyolî:", "<E" },
{ " rewşeke ", ">E" },
{ " mirovekî", "=E" },
{ "derxistin", "?E" },
{ " zimanekî", "%E" },
{ "}Volapük:", "^F" },
{ "}Reşwanî:", "~F" },
{ "}Mongolî:", "$F" },
{ "|Navdêr{}", "<F" },
{ "gelemperî", ">F" },
{ "}Bengalî:", ")F" },
{ ",hevreha ", "`F" },
{ "}Pûnjabî:", "=F" },
{ "pêşbendik", "'F" },
{ "|Dijwate{", "%F" },
{ "kirin,xwe", "~G" },
{ "}Gûaranî:", "&G" },
{ " dikevîte", "$G" },
{ "}Sonxayî:", "<G" },
{ "kirin]}#!", ")G" },
{ " nehatiye", ";G" },
{ "|واتە{}#", "=G" },
{ "Înglîzî{", "?G" },
{ "î{}biwêj", "'G" },
{ "Almanî{}", "%G" },
{ "}Farisî:", "@H" },
{ "}Almanî:", "^H" },
{ "}Frensî:", "~H" },
{ "Farisî{}", "&H" },
{ "}Japonî:", "$H" },
{ "}Latînî:", "<H" },
{ "}Romanî:", ")H" },
{ "}Koreyî:", ";H" },
{ "}Îbranî:", "=H" },
{ "}Faroeî:", "'H" },
{ "kirin}#!", "%H" },
{ " taybetî", "@I" },
{ "}Elbanî:", "^I" },
{ "}Estonî:", "~I" },
{ " navbera", "$I" },
{ "}Breton:", "<I" },
{ "}Telûgû:", ">I" },
{ "}Galîkî:", ")I" },
{ " mirovan", "`I" },
{ "}Zûlûyî:", "=I" },
{ "}Mayayî:", "?I" },
{ "}Kirîlî:", "%I" },
{ " dinyayê", "@J" },
{ "}Ûrdûyî:", "^J" },
{ " zarokan", "~J" },
{ "|Nêzîk{}", "&J" },
{ " zelaman", "<J" },
{ "girêdayî", ">J" },
{ "çêkirina", "`J" },
{ "kirin,bi", ";J" },
{ "kişandin", "=J" },
{ "tişta/ê ", "'J" },
{ "}Tamîlî:", "%J" },
{ "berdewam", "@K" },
{ " dewletê", "^K" },
{ "}Yidişî:", "&K" },
{ "}Astûrî:", "<K" },
{ "derketin", ">K" },
{ " dikarin", "?K" },
{ "}Walonî:", "'K" },
{ "yekjimar", "%K" },
{ "daxwaza ", "@L" },
{ "|Wate{}#", "^L" },
{ "kirin,ji", "~L" },
{ "kirin,li", "&L" },
{ "}Tatarî:", ">L" },
{ "}Qereçî:", ")L" },
{ "destpêka", "=L" },
{ " deryayê", "?L" },
{ "alfabeya", "'L" },
{ "}Maratî:", "%L" },
{ "kirin,lê", "^M" },
{ "Kurdî{}", "~M" },
{ "Tirkî{}", "$M" },
{ "}Tirkî:", "<M" },
{ "Farisî{", "=M" },
{ "}Erebî:", "?M" },
{ " hatiye", "'M" },
{ "}Swêdî:", "%M" },
{ "Almanî{", "^N" },
{ "tiştekî", "~N" },
{ "}Îdoyî:", "&N" },
{ "Erebî{}", "$N" },
{ " kesekî", "=N" },
{ "}Krotî:", "?N" },
{ "}Malay:", "'N" },
{ "گه\u200Cله\u200Cك", "%N" },
{ " dihête", "@O" },
{ " دهێته\u200C", "^O" },
{ " dibîte", "~O" },
{ " دبیته\u200C", "&O" },
{ "}Sirbî:", "$O" },
{ " dikare", "<O" },
{ "}Welşî:", ")O" },
{ " (tiştê", "`O" },
{ "}Hîndî:", ";O" },
{ "}Kurdî:", "=O" },
{ "inglîzî", "?O" },
{ "kirina ", "%O" },
{ "}Gurcî:", "@P" },
{ " tiştan", "^P" },
{ " kurdan", "~P" },
{ " maneya", "&P" },
{ "dibêjin", "$P" },
{ "xwarinê", "<P" },
{ "gotinên", ">P" },
{ "zêdetir", "=P" },
{ "hemberî", "?P" },
{ "zarokên", "'P" },
{ "mirovên", "%P" },
{ "}Skotî:", "@Q" },
{ "tewandî", "_Q" },
{ "xwarina", "^Q" },
{ "dixwaze", "~Q" },
{ " عه\u200Cردی", "&Q" },
{ "nekirin", "$Q" },
{ "hevreha", "<Q" },
{ "vekirin", ">Q" },
{ "}Kornî:", ")Q" },
{ " jiyanê", "`Q" },
{ "pehlewî", ";Q" },
{ " dibêjî", "=Q" },
{ "nivîsîn", "'Q" },
{ " (gava ", "%Q" },
{ " derekê", "@R" },
{ "}Osetî:", "^R" },
{ " peyvan", "~R" },
{ "bandora", "$R" },
{ "dikevin", "<R" },
{ "bûn]}#!", ">R" },
{ "|wate{}", ")R" },
{ "dewleta", "=R" },
{ "}Maorî:", "?R" },
{ "}Haîtî:", "'R" },
{ "leşkerî", "%R" },
{ "}Qûçûa:", "@S" },
{ "xwediyê", "^S" },
{ "deverên", "~S" },
{ "Erebî{", "$S" },
{ "Kurdî{", "<S" },
{ "Tirkî{", ")S" },
{ "}hoker", ";S" },
{ "(yekî)", "=S" },
{ "}Rûsî:", "?S" },
{ "bûn}#!", "%S" },
{ "}Çekî:", "@T" },
{ "}Çînî:", "^T" },
{ " (mec)", "~T" },
{ "tiştên", "&T" },
{ "girtin", "$T" },
{ " (kesê", "<T" },
{ " tiştî", ">T" },
{ "mirovî", "`T" },
{ "bilind", "=T" },
{ "farisî", "?T" },
{ "avêtin", "'T" },
{ "hatine", "%T" },
{ "frensî", "@U" },
{ "derbas", "^U" },
{ "wateya", "~U" },
{ "ketiye", "&U" },
{ "karekî", "$U" },
{ "dijwar", "<U" },
{ "hatîye", ">U" },
{ "latînî", ")U" },
{ "peyvên", "`U" },
{ "cihekî", ";U" },
{ "nikare", "=U" },
{ "(argo)", "?U" },
{ " ئانكو", "%U" },
{ "welatê", "@V" },
{ "}Lekî:", "_V" },
{ "هاتیه\u200C", "^V" },
{ "kirin)", "~V" },
{ "dibêje", "&V" },
{ "kiriye", "$V" },
{ " dike.", "<V" },
{ "lêkera", ">V" },
{ "gelekî", ")V" },
{ " sofya", "`V" },
{ " سۆفیا", "=V" },
{ " مرۆڤی", "?V" },
{ "dawiyê", "'V" },
{ "jiyana", "+V" },
{ "kirin.", "%V" },
{ "destan", "@W" },
{ " bike.", "^W" },
{ "dan}#!", "~W" },
{ "nexweş", "&W" },
{ "mirinê", "<W" },
{ " peyvê", ">W" },
{ " wê/wî", ")W" },
{ "berdan", "`W" },
{ "vermek", "=W" },
{ "taybet", "?W" },
{ "baranê", "'W" },
{ "girîng", "%W" },
{ "carekê", "@Y" },
{ "nêzîkî", "^Y" },
{ "kesa/ê", "~Y" },
{ "hinekî", "&Y" },
{ "dizane", "$Y" },
{ " xelkî", "<Y" },
{ " هه\u200Cتا", ">Y" },
{ "vekirî", ")Y" },
{ "siyasî", "=Y" },
{ "dawiya", "?Y" },
{ "zehmet", "%Y" },
{ "yapmak", "@Z" },
{ " Iraqê", "^Z" },
{ " (cihê", "~Z" },
{ "derman", "&Z" },
{ "hevalê", "$Z" },
{ "têkilî", "<Z" },
{ "zazakî", ">Z" },
{ "kirine", ")Z" },
{ "xweşik", ";Z" },
{ "zimanî", "=Z" },
{ "hindik", "?Z" },
{ "herêma", "'Z" },
{ "serekî", "%Z" },
{ "gotin)", "@X" },
{ "nimûne", "_X" },
{ "çekmek", "^X" },
{ "civakî", "~X" },
{ "lêker", "&X" },
{ "|Ji{}", "<X" },
{ "kirin", ")X" },
{ "Kurdî", ";X" },
{ "|Jê{}", "=X" },
{ "mirov", "?X" },
{ "gelek", "'X" },
{ "hatin", "%X" },
{ "mezin", "@ç" },
{ "kurdî", "^ç" },
{ "kesên", "&ç" },
{ "nifir", "$ç" },
{ "destê", ">ç" },
{ "ketin", "=ç" },
{ "kesek", "?ç" },
{ "etmek", "%ç" },
{ "dirêj", "@Ç" },
{ "biçûk", "_Ç" },
{ "dikin", "^Ç" },
{ "rewşa", "~Ç" },
{ "Erebî", "&Ç" },
{ "piştî", "$Ç" },
{ "tirkî", "<Ç" },
{ "وه\u200Cكی", "=Ç" },
{ "}Taî:", "?Ç" },
{ "dengê", "'Ç" },
{ "xelkê", "%Ç" },
{ "çavên", "@ö" },
{ "aliyê", "_ö" },
{ "xwedê", "^ö" },
{ "diyar", "~ö" },
{ "peyda", "&ö" },
{ "pişta", "$ö" },
{ "olmak", "<ö" },
{ "giran", ">ö" },
{ "nîşan", "!ö" },
{ "heman", "`ö" },
{ "bawer", ";ö" },
{ "dîtin", "=ö" },
{ "digel", "-ö" },
{ "diket", "?ö" },
{ "Xwedê", "'ö" },
{ "xwedî", "+ö" },
{ "danîn", ".ö" },
{ "îranî", "/ö" },
{ "belav", "%ö" },
{ "dibin", "@Ö" },
{ "caran", "_Ö" },
{ "birin", "^Ö" },
{ "rastî", "~Ö" },
{ "ده\u200Cمێ", "&Ö" },
{ "çavan", "$Ö" },
{ "xerab", "<Ö" },
{ "xirab", ">Ö" },
{ "zirav", "!Ö" },
{ "kesan", ")Ö" },
{ "didin", "`Ö" },
{ "awayî", ";Ö" },
{ "yekem", "=Ö" },
{ "herdu", "-Ö" },
{ "bikin", "?Ö" },
{ "bêhed", "'Ö" },
{ "rengê", ".Ö" },
{ "giştî", "/Ö" },
{ "winda", "%Ö" },
{ "aramî", "{Ö" },
{ "zanîn", "}Ö" },
{ "awayê", "@ğ" },
{ "sivik", "_ğ" },
{ "xelas", "^ğ" },
{ "karên", "~ğ" },
{ "xwînê", "&ğ" },
{ "amade", "$ğ" },
{ "pîroz", "<ğ" },
{ "xeber", ">ğ" },
{ "de,di", "!ğ" },
{ "mijûl", ")ğ" },
{ "zarok", "`ğ" },
{ "piştê", ";ğ" },
{ "salan", "=ğ" },
{ "piyan", "?ğ" },
{ "stûyê", "'ğ" },
{ "سه\u200Cرێ", "+ğ" },
{ "hezar", ".ğ" },
{ "derve", "/ğ" },
{ "qebûl", "%ğ" },
{ "dibe.", "@Ğ" },
{ "daran", "_Ğ" },
{ "mêran", "^Ğ" },
{ "alîyê", "~Ğ" },
{ "paqij", "&Ğ" },
{ "fireh", "$Ğ" },
{ "به\u200Cرێ", "<Ğ" },
{ "دگه\u200Cل", ">Ğ" },
{ "destî", "!Ğ" },
{ "ciwan", ")Ğ" },
{ "bibin", "`Ğ" },
{ "êvarê", ";Ğ" },
{ "dibit", "=Ğ" },
{ "Aramî", "-Ğ" },
{ "bidin", "(Ğ" },
            };
        }

        /// <summary>
        /// Returns a Kurdish status message for the caller to show; it does not throw for a null
        /// word. Matching is by Word text only, and only the first match is removed. A word that
        /// is not in the list is reported and nothing is written. Otherwise the file is then
        /// rewritten from the in-memory list, so the list, not the file, decides what is saved.
        /// </summary>
        internal static string RemoveFromFavorits(FerhengWord ferhengWord)
        {
            if (ferhengWord == null) return "Ji kerema xwe re peyveke hilbijêrin";
            // FavList is null only when no favourites file was loaded and nothing has been added
            // yet in this run.
            if (FavList == null) return "Lîsteya favoriyan vala ye";
            // Word is compared with string equality, which is exact and case-sensitive, so "Av"
            // does not match "av".
            var ferhengFind = FavList.Where(w => w.Word == ferhengWord.Word).FirstOrDefault();
            if(ferhengFind==null)
                return "'" + ferhengWord.Word + "' di lîsteya favoriyan de tune ye";
            FavList.Remove(ferhengFind);

            // The path is built the same way as in AddToFavorits and GetFavorits, so all three
            // read and write the same file.
            var path = strdirectory + "\\Favs.xml";
            XDocument xDoc = null;
            XElement element = null;
            // When the file does not exist yet, a document with an empty FavList root is created
            // in memory so the rewrite below has a parent element.
            if (!File.Exists(path))
            {
                xDoc = new XDocument();
                element = new XElement("FavList");
                xDoc.Add(element);
            }
            else
            {
                // Element("FavList") finds the element only when it is the document's root, so an
                // existing file must have FavList as its root.
                xDoc = XDocument.Load(path);
                element = xDoc.Element("FavList");

            }

            if (FavList == null)
            {
                FavList = new List<FerhengWord>();
            }

            // Clears the root's children and attributes, and then rebuilds them from FavList. For
            // example, with the list [a, b, c] and b removed, the file ends up holding Word
            // elements named "a" and "c".
            element.RemoveAll();

            foreach (var f in FavList)
            {
                var e = new XElement("Word");
                // Only the Word text is written. Definition, Normalize and Tags are dropped, so
                // after a reload a favourite is matched by text alone.
                e.Add(new XAttribute("Name", f.Word));
                element.Add(e);
            }

            // Overwrites the whole file. An I/O error is not caught here and reaches the caller.
            xDoc.Save(path);

            return "'" + ferhengWord.Word + "' ji lîsteya favoriyan hat birin";
        }

        /// <summary>
        /// Returns a status message, just as RemoveFromFavorits does. A null word is rejected, and
        /// a word already in the list is reported without writing anything.
        /// </summary>
        internal static string AddToFavorits(FerhengWord ferhengWord)
        {
            if (ferhengWord == null) return "Ji kerema xwe re peyveke hilbijêrin";
            // The first add of a run without a favourites file creates the list, so later calls
            // and GetMatchedFavList see it as non-null.
            if (FavList == null)
            {
                FavList = new List<FerhengWord>();
            }
            // Duplicates are checked by Word text only. Entries from another dictionary that share
            // the same spelling count as the same favourite.
            if (FavList.Where(w => w.Word == ferhengWord.Word).FirstOrDefault() == null)
            {
                // The list is updated before the file, so if the save below throws, the in-memory
                // list already holds the word.
                FavList.Add(ferhengWord);
            }
            else
            {
                return "'" + ferhengWord.Word + "' jixwe ji berê de di lîsteyê de heye";
            }

            var path = strdirectory + "\\Favs.xml";
            XDocument xDoc = null;
            XElement element = null;
            // Same missing-file handling as in RemoveFromFavorits: a fresh document with a FavList
            // root is created in memory.
            if (!File.Exists(path))
            {
                xDoc = new XDocument();
                element = new XElement("FavList");
                xDoc.Add(element);
            }
            else
            {
                xDoc = XDocument.Load(path);
                element = xDoc.Element("FavList");

            }
            // The list is rewritten in full rather than appended to. The file therefore mirrors
            // FavList in its current order, with the new word last.
            element.RemoveAll();

            foreach (var f in FavList)
            {
                var e = new XElement("Word");
                e.Add(new XAttribute("Name", f.Word));
                element.Add(e);
            }

            xDoc.Save(path);

            return "'" + ferhengWord.Word + "' li lîsteyê hat zêde kirin";
        }

        /// <summary>
        /// Replaces FavList with the words from Favs.xml. When the file or its FavList root is
        /// missing, FavList keeps its earlier value, which at startup is null.
        /// </summary>
        internal static void GetFavorits()
        {
            var path = strdirectory + "\\Favs.xml";
            if (!File.Exists(path)) return;
            var xDoc = XDocument.Load(path);
            // XDocument.Load throws rather than returning null for a malformed file, and that
            // exception is not caught here.
            if (xDoc == null) return;
            var xFavList = xDoc.Element("FavList");
            if (xFavList == null) return;
            // A Word element without a Name attribute becomes an entry whose Word is the empty
            // string, and it still counts as a favourite.
            FavList = xFavList.Elements("Word").Select(w =>

            new FerhengWord()
            {
                Word = w.Attribute("Name") != null ? w.Attribute("Name").Value : ""
            }
            ).ToList();
        }

        /// <summary>
        /// Forwards each letter to whichever dictionary control is current at the time of the key
        /// press, not to the first one created.
        /// </summary>
        private void Keyboard_VirtualKeyPressed(string letter)
        {
            // If AddFerhengControl failed, userControlFerhengSelected is never set, so this call
            // needs the startup control to exist.
            userControlFerhengSelected.SendKeyPress(letter);
        }

        /// <summary>
        /// Every error is swallowed. A missing Config.xml leaves the defaults (Horizontal, no
        /// preview), and an error part-way through keeps the values already read.
        /// </summary>
        private void GetConfig()
        {
            try
            {
                var path = strdirectory + "\\Config.xml";
                var xDoc = XDocument.Load(path);
                var xConfig = xDoc.Element("Config");
                if (xConfig != null)
                {
                    var configElements = from w in xConfig.Elements("ConfigElement") select w;
                    foreach (var w in configElements)
                    {
                        // A ConfigElement without a Name or Value attribute throws
                        // NullReferenceException, which ends the loop. Elements after it are not
                        // read.
                        if (w.Attribute("Name").Value == "Orientation")
                        {
                            // The match is case-sensitive: only "Vertical" gives a vertical
                            // layout, and any other value, including "vertical", gives Horizontal.
                            if (w.Attribute("Value").Value == "Vertical")
                                Config.Orientation = Orientation.Vertical;
                            else
                                Config.Orientation = Orientation.Horizontal;
                        }
                        if (w.Attribute("Name").Value == "ShowPreview")
                        {
                            // ToLower makes this case-insensitive, so "True" and "TRUE" both turn
                            // the preview on, and anything else turns it off.
                            if (w.Attribute("Value").Value.ToLower() == "true")
                                Config.ShowPreview = true;
                            else
                                Config.ShowPreview = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every dictionary control is registered in userControlferhengs so ToMainControl() can
        /// find it by name later. The newest one becomes current. A failure in the constructor is
        /// shown and the program shuts down, since without a dictionary control nothing can work.
        /// </summary>
        private void AddFerhengControl(string name)
        {
            try
            {
                var uc = new UserControlFerheng(name, Config);
                // Configuration changes made inside the control come back through this event to
                // refresh the orientation menu item.
                uc.ConfigurationChanged += usercontrolferheng_ConfigurationChanged;
                userControlFerhengSelected = uc;
                SelectedFerheng = uc.Ferheng;
                userControlferhengs.Add(uc);
                // The new control becomes the visible view. No existing child is removed here,
                // which fits its use from the constructor, when the grid is still empty.
                uniformgridFerhengs.Children.Add(uc);
            }
            catch (Exception ex)
            {
                // Shutdown is requested after the message box closes, because MessageBox.Show
                // blocks until the user dismisses it.
                MessageBox.Show(ex.Message, "VelnoDor");
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Whatever changed inside the control, the icon and header are recomputed from the shared
        /// Config.
        /// </summary>
        private void usercontrolferheng_ConfigurationChanged(UserControlFerheng ucontrol)
        {
            UpdateOrientationImage();
        }

        private void menuItemClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void menuItemRestart_Click(object sender, RoutedEventArgs e)
        {
            // Starts a new instance from the application's own assembly file, then shuts this one
            // down. The new process rereads Config.xml and Favs.xml.
            Process.Start(Application.ResourceAssembly.Location);
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Order matters here. The orientation is toggled first, so that the XML save and the
        /// control both get the new value. Then the control recomputes its height and column widths
        /// for that layout.
        /// </summary>
        private void menuItemConfig_Click(object sender, RoutedEventArgs e)
        {
            UpdateOrientation();
            UpDateConfigXML();
            userControlFerhengSelected.UpdateConfig(Config);
            userControlFerhengSelected.UpdateMaxHeight();
            userControlFerhengSelected.ResetColumnWidths();
        }

        /// <summary>
        /// Toggles between the two orientations, so two clicks restore the original layout.
        /// </summary>
        private void UpdateOrientation()
        {
            if (Config.Orientation == Orientation.Horizontal)
            {
                Config.Orientation = Orientation.Vertical;
            }
            else
            {
                Config.Orientation = Orientation.Horizontal;
            }
        }

        /// <summary>
        /// The icon and header reflect the current Config.Orientation. The image paths are pack
        /// URIs into this assembly's Images folder.
        /// </summary>
        private void UpdateOrientationImage()
        {
            if (Config.Orientation == Orientation.Horizontal)
            {
                menuItemConfig.Icon = new Image() { Source = new BitmapImage(new Uri("pack://application:,,,/VelnoDor;component/Images/horizontal.png", UriKind.Absolute)) };
                menuItemConfig.Header = "RasteÇep";
            }
            else
            {
                menuItemConfig.Icon = new Image() { Source = new BitmapImage(new Uri("pack://application:,,,/VelnoDor;component/Images/vertical.png", UriKind.Absolute)) };
                menuItemConfig.Header = "Jorejêr";
            }
        }

        private void menuItemLangList_Click(object sender, RoutedEventArgs e)
        {
            // Only child 0 is removed, which relies on the grid showing a single view. The
            // dictionary control stays in userControlferhengs, so ToMainControl can restore it
            // later.
            if (uniformgridFerhengs.Children.Count > 0) uniformgridFerhengs.Children.Remove(uniformgridFerhengs.Children[0]);

            // The language list is built with SelectedFerheng, the window and the shared Config.
            // It is created anew on each click, not cached.
            UserControlFerhengLang ucFerhengList =
                new UserControlFerhengLang(SelectedFerheng, this, Config);

            uniformgridFerhengs.Children.Add(ucFerhengList);
        }

        /// <summary>
        /// Only ConfigElement entries already present in Config.xml are updated, and missing ones
        /// are not added. If the file is absent, Load throws, the error is swallowed and nothing is
        /// written.
        /// </summary>
        private void UpDateConfigXML()
        {
            try
            {
                var path = strdirectory + "\\Config.xml";
                var xDoc = XDocument.Load(path);
                var xConfig = xDoc.Element("Config");
                if (xConfig != null)
                {
                    var configElements = from w in xConfig.Elements("ConfigElement") select w;
                    foreach (var w in configElements)
                    {
                        if (w.Attribute("Name").Value == "Orientation")
                        {
                            if (Config.Orientation == Orientation.Vertical)
                                w.Attribute("Value").Value = "Vertical";
                            else
                                w.Attribute("Value").Value = "Horizontal";
                        }
                        if (w.Attribute("Name").Value == "ShowPreview")
                        {
                            if (Config.ShowPreview)
                                w.Attribute("Value").Value = "true";
                            else
                                w.Attribute("Value").Value = "false";
                        }
                    }
                }
                // Saving rewrites Config.xml even when no ConfigElement matched, so a file with no
                // matching entries is saved unchanged.
                xDoc.Save(path);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Puts the current dictionary control back without running its filter again, so the
        /// results it showed before are kept.
        /// </summary>
        internal void ToMainControl(UserControl userControlConfigElement)
        {
            if (uniformgridFerhengs.Children.Count > 0) uniformgridFerhengs.Children.Remove(uniformgridFerhengs.Children[0]);
            uniformgridFerhengs.Children.Add(userControlFerhengSelected);
        }

        /// <summary>
        /// Unlike the overload above, this one finds the control for SelectedFerheng and runs its
        /// filter again, so the result list is rebuilt. Any exception is shown and the grid may
        /// then be left empty.
        /// </summary>
        internal void ToMainControl()
        {
            try
            {
                if (uniformgridFerhengs.Children.Count > 0)
                {
                    uniformgridFerhengs.Children.Remove(uniformgridFerhengs.Children[0]);
                }

                // Controls are matched by Ferheng.Name with exact string equality, and the first
                // match is used.
                userControlFerhengSelected = userControlferhengs.Where(f => f.Ferheng.Name==SelectedFerheng.Name).FirstOrDefault();
                // When no control matches, a fresh "VelnoDor" control is built. It is not added to
                // userControlferhengs or subscribed to ConfigurationChanged, so a later miss
                // builds another one.
                if (userControlFerhengSelected == null) userControlFerhengSelected = new UserControlFerheng("VelnoDor", Config);
                SelectedFerheng = userControlFerhengSelected.Ferheng;
                uniformgridFerhengs.Children.Add(userControlFerhengSelected);
                // Filtering runs after the control is back in the grid.
                userControlFerhengSelected.Filter();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "VelnoDor");
            }
        }

        /// <summary>
        /// The whole Config reference is replaced by the one passed in, then saved to disk and
        /// pushed into the current control before the main view returns.
        /// </summary>
        internal void UpDateConfig(UserControl userControlConfigElement, Configuration config)
        {

            Config = config;
            UpDateConfigXML();

            userControlFerhengSelected.UpdateConfig(Config);
            
            ToMainControl(userControlConfigElement);

        }

        /// <summary>
        /// Like the language list, a new help control replaces child 0 on each click, and it
        /// receives the window so it can call back into it.
        /// </summary>
        private void menuItemHElp_Click(object sender, RoutedEventArgs e)
        {
            if (uniformgridFerhengs.Children.Count > 0) uniformgridFerhengs.Children.Remove(uniformgridFerhengs.Children[0]);
            var uc = new UserControlHelp(this, Config);
            uniformgridFerhengs.Children.Add(uc);
        }

        private void menuItemKeyBoard_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the on-screen keyboard. Focus then returns to the search box, so typed and
            // virtual letters go to the search.
            Keyboard.IsOpen = !Keyboard.IsOpen;
            userControlFerhengSelected.FocusToSearchBox();
        }

        private void menuItemHome_Click(object sender, RoutedEventArgs e)
        {
            ToMainControl();
        }

        private void menuItemFavlist_Click(object sender, RoutedEventArgs e)
        {
            // The language list is swapped back to the dictionary view first, so that ShowFavList
            // below acts on a control that is visible.
            if (uniformgridFerhengs.Children.Count > 0 
                && uniformgridFerhengs.Children[0] is UserControlFerhengLang)
            {
                uniformgridFerhengs.Children.Remove(uniformgridFerhengs.Children[0]);
                ToMainControl();
            }
            // Null only when FavList is null. A favourites file with no words gives an empty list,
            // which goes to ShowFavList rather than to the empty-list message.
            List<FerhengWord> favOut = GetMatchedFavList();
            if (favOut!=null)
                userControlFerhengSelected.ShowFavList(favOut);
            else
                userControlFerhengSelected.PutNotFoundMesage("Lîsteya favoriyan vala ye");
        }

        /// <summary>
        /// For each letter and each word of the selected dictionary, keeps the words whose text
        /// equals some favourite's Word. The order follows the dictionary, not the order in which
        /// favourites were added. For example, favourites [b, a] against letters a:[a] and b:[b]
        /// give [a, b]. Favourites not in this dictionary are left out. The cost grows with
        /// dictionary size times favourite count.
        /// </summary>
        public static List<FerhengWord> GetMatchedFavList()
        {
            if (FavList != null)
                return
                    SelectedFerheng.Letters.SelectMany(l => l.Words.Where(x => FavList.Any(f => f.Word == x.Word))).ToList();
            else
                return null;
        }
    }
}
