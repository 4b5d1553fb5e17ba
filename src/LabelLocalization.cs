/*
 * Supplies localized UI strings: each string key maps to a set of texts per SystemLanguage, held
 * in one static table that is filled on first use. A component instance, attached to an object
 * with a UI Text, writes the text for its Key into that Text at Start. Static accessors let other
 * code fetch specific entries by key without an instance. Every lookup goes through GetText, which
 * first makes sure the table exists, then asks MessageDictionary for the current language, falls
 * back to English when that language has no entry, and returns an empty string for an unknown key.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Quest1
{
    namespace GUI
    {
        
        public class LabelLocalization : MonoBehaviour {

	        /// <summary>
	        /// Key looked up in the static table when the label starts, set per object in the
	        /// Inspector. It must match a table key exactly, since the dictionary uses the default
	        /// case-sensitive string comparison; a key with no entry leaves the label showing an
	        /// empty string.
	        /// </summary>
	        public string Key;

            void Awake()
            {
                // Fills the table before any Start runs. GetText also calls the initializer, so
                // the static accessors work even when no instance of this component has woken yet;
                // the null check there makes the second call a no-op.
                InitializeDictionary();
            }

	        // Use this for initialization
	        void Start () {
		        // Needs a UI Text component on the same GameObject; without one, GetComponent
		        // returns null and setting text throws. The text is written only once, so a
		        // language change after Start does not update the label.
		        gameObject.GetComponent<Text>().text = GetText(Key);
	        }

	        /// <summary>
	        /// Resolves a key in two steps: outer dictionary by key, then inner dictionary by
	        /// language. For example, "Score" with German gives "Ergebnis"; "Score" with Spanish
	        /// has no Spanish entry and falls back to the English "Score"; "Points" is not a key
	        /// and gives string.Empty.
	        /// </summary>
	        static string GetText(string key)
	        {
		        InitializeDictionary();
                // The language is queried on every call rather than cached here, so each lookup
                // follows whatever MessageDictionary reports at that moment.
                SystemLanguage systemLanguage = MessageDictionary.GetApplicationSystemLanguage();
		        // A null key makes ContainsKey throw ArgumentNullException instead of returning
		        // the empty-string result.
		        if(dictionary.ContainsKey(key))
		        {
			        Dictionary<SystemLanguage,string> langDict = dictionary[key];
			        // The English fallback indexes without checking, so every entry must include
			        // an English text or a lookup in a missing language throws
			        // KeyNotFoundException.
			        if(langDict.ContainsKey(systemLanguage))
				        return langDict[systemLanguage];
			        else
				        return langDict[SystemLanguage.English];
		        }
		        else
			        return string.Empty;
	        }

            /// <summary>
            /// Fixed-key accessors are thin wrappers over GetText; each string passed must equal a
            /// key added in InitializeDictionary, or the caller gets an empty string. "priceload"
            /// resolves to "loading.." in English.
            /// </summary>
            public static string GetPriceLoadingText()
            {
               return GetText("priceload");
            }

            /// <summary>
            /// Uses the "Time" entry, whose English text is the key itself.
            /// </summary>
            public static string GetTextTime()
            {
               return GetText("Time");
            }

            /// <summary>
            /// Uses the "Score" entry.
            /// </summary>
            public static string GetTextScore()
            {
               return GetText("Score");
            }


	        /// <summary>
	        /// Uses the "Doyoulike" entry, a full question rather than the key as text.
	        /// </summary>
	        public static string GetTextDoyoulike()
	        {
		        return GetText("Doyoulike");
	        }
	
	        /// <summary>
	        /// Uses the "Rate" entry.
	        /// </summary>
	        public static string GetTextRate()
	        {
		        return GetText("Rate");
	        }
	
	        /// <summary>
	        /// Uses the "Maildev" entry, distinct from the "Mail" button entry.
	        /// </summary>
	        public static string GetTextMaildev()
	        {
		        return GetText("Maildev");
	        }

            /// <summary>
            /// Forwards a level ID unchanged as the key. IDs such as "1_5" or "3_7" have entries
            /// and return a name; an ID with no entry, for example "1_1", returns an empty string.
            /// </summary>
            public static string GetTextByLevelId(string id)
            {
                return GetText(id);
            }

	        #region Dictionary
	        /// <summary>
	        /// Shared by all instances and all static calls; stays null until the first
	        /// InitializeDictionary call and is never rebuilt afterwards.
	        /// </summary>
	        static Dictionary<string,Dictionary<SystemLanguage,string>> dictionary = null;
	        /// <summary>
	        /// Builds the whole table once. Each block creates an inner language-to-text dictionary
	        /// and adds it under its key. Dictionary.Add throws ArgumentException on a duplicate,
	        /// so reusing a key or adding the same language twice within one block would make the
	        /// first lookup fail.
	        /// </summary>
	        static void InitializeDictionary()
	        {
		        if(dictionary != null)
			        return;
		        // The field is assigned before any entries are added, so an exception partway
		        // through would leave a partly filled table that later calls treat as complete.
		        dictionary = new Dictionary<string, Dictionary<SystemLanguage,string>>();


		        // For several entries the key string doubles as the English text, so renaming such
		        // a key also changes what English users see.
		        string buttonKey_Music = "Music";
		        Dictionary<SystemLanguage,string> texts_Musicbutton = new Dictionary<SystemLanguage, string>();
		        texts_Musicbutton.Add(SystemLanguage.English,buttonKey_Music);
		        texts_Musicbutton.Add(SystemLanguage.Russian, "Музыка");
		        texts_Musicbutton.Add(SystemLanguage.German, "Musik");
		        texts_Musicbutton.Add(SystemLanguage.French, "Musique");
		        texts_Musicbutton.Add(SystemLanguage.Italian, "Musica");
		        dictionary.Add(buttonKey_Music,texts_Musicbutton);

		        string buttonKey_Sound = "Sound";
		        Dictionary<SystemLanguage,string> texts_Soundbutton = new Dictionary<SystemLanguage, string>();
		        texts_Soundbutton.Add(SystemLanguage.English,buttonKey_Sound);
		        texts_Soundbutton.Add(SystemLanguage.Russian, "Звуки");
		        texts_Soundbutton.Add(SystemLanguage.German, "Sound");
		        texts_Soundbutton.Add(SystemLanguage.French, "Son");
		        texts_Soundbutton.Add(SystemLanguage.Italian, "Suono");
		        dictionary.Add(buttonKey_Sound,texts_Soundbutton);
		
		        // Here the English text differs from the key: "Mail" displays as "Write to us".
		        string buttonKeyMail = "Mail";
		        Dictionary<SystemLanguage,string> textsMail = new Dictionary<SystemLanguage, string>();
		        textsMail.Add(SystemLanguage.English,"Write to us");
		        textsMail.Add(SystemLanguage.Russian, "Написать нам");
		        textsMail.Add(SystemLanguage.German, "Schreibe den Entwicklern?");
		        textsMail.Add(SystemLanguage.French, "Écrire aux développeurs?");
		        textsMail.Add(SystemLanguage.Italian, "Scrivi a sviluppatori?");
		        dictionary.Add(buttonKeyMail,textsMail);
		
		        // Key and English text are the same string, as with "Music" and "Sound".
		        string buttonKey_Repeat = "Repeat";
		        Dictionary<SystemLanguage,string> texts_RepeatButton = new Dictionary<SystemLanguage, string>();
		        texts_RepeatButton.Add(SystemLanguage.English,buttonKey_Repeat);
		        texts_RepeatButton.Add(SystemLanguage.Russian, "Повторить");
		        texts_RepeatButton.Add(SystemLanguage.German, "Wiederholen");
		        texts_RepeatButton.Add(SystemLanguage.French, "Recommencer");
		        texts_RepeatButton.Add(SystemLanguage.Italian, "Ripeti");
		        dictionary.Add(buttonKey_Repeat,texts_RepeatButton);
		
		        // The key "Next" displays as "Play" in English, so callers must look up "Next" to
		        // get that label.
		        string nextButtonKey = "Next";
		        Dictionary<SystemLanguage,string> textsNextButton = new Dictionary<SystemLanguage, string>();
		        textsNextButton.Add(SystemLanguage.English,"Play");
		        textsNextButton.Add(SystemLanguage.Russian, "Играть");
		        textsNextButton.Add(SystemLanguage.German, "Spielen");
		        textsNextButton.Add(SystemLanguage.French, "Jouer");
		        textsNextButton.Add(SystemLanguage.Italian, "Giocare");
		        dictionary.Add(nextButtonKey,textsNextButton);
		
		        string menuButtonKey = "Menu";
		        Dictionary<SystemLanguage,string> textsMenuButton = new Dictionary<SystemLanguage, string>();
		        textsMenuButton.Add(SystemLanguage.English,menuButtonKey);
		        textsMenuButton.Add(SystemLanguage.Russian, "Меню");
		        textsMenuButton.Add(SystemLanguage.German, "Menü");
		        textsMenuButton.Add(SystemLanguage.French, "Menu");
		        textsMenuButton.Add(SystemLanguage.Italian, "Menù");
		        dictionary.Add(menuButtonKey,textsMenuButton);
		
		        // Some translations here match the English text, which still counts as a distinct
		        // entry for that language.
		        string buttonKey_Leaderboard = "Leaderboard";
		        Dictionary<SystemLanguage,string> texts_Leaderboardbutton = new Dictionary<SystemLanguage, string>();
		        texts_Leaderboardbutton.Add(SystemLanguage.English,buttonKey_Leaderboard);
		        texts_Leaderboardbutton.Add(SystemLanguage.Russian, "Доска почета");
		        texts_Leaderboardbutton.Add(SystemLanguage.German, "Leader");
		        texts_Leaderboardbutton.Add(SystemLanguage.French, "Leaderboard");
		        texts_Leaderboardbutton.Add(SystemLanguage.Italian, "Classifica");
		        dictionary.Add(buttonKey_Leaderboard,texts_Leaderboardbutton);

            // From this block on the indentation changes, but the statements still belong to the
            // same initializer body.
            string buttonKey_Cancel = "Cancel";
            Dictionary<SystemLanguage, string> texts_Cancelbutton = new Dictionary<SystemLanguage, string>();
            texts_Cancelbutton.Add(SystemLanguage.English, buttonKey_Cancel);
            texts_Cancelbutton.Add(SystemLanguage.Russian, "Отмена");
            texts_Cancelbutton.Add(SystemLanguage.German, "Stornieren");
            texts_Cancelbutton.Add(SystemLanguage.French, "Annuler");
            texts_Cancelbutton.Add(SystemLanguage.Italian, "Annulla");
            dictionary.Add(buttonKey_Cancel, texts_Cancelbutton);

            // Read through GetTextTime.
            string keyTextTime = "Time";
            Dictionary<SystemLanguage, string> textsTime = new Dictionary<SystemLanguage, string>();
            textsTime.Add(SystemLanguage.English, keyTextTime);
            textsTime.Add(SystemLanguage.Russian, "Время");
            textsTime.Add(SystemLanguage.German, "Zeit");
            textsTime.Add(SystemLanguage.French, "Temps");
            textsTime.Add(SystemLanguage.Italian, "Tempo");
            dictionary.Add(keyTextTime, textsTime);


            // Read through GetTextScore.
            string keyTextScore = "Score";
            Dictionary<SystemLanguage, string> textsScore = new Dictionary<SystemLanguage, string>();
            textsScore.Add(SystemLanguage.English, keyTextScore);
            textsScore.Add(SystemLanguage.Russian, "Звезд");
            textsScore.Add(SystemLanguage.German, "Ergebnis");
            textsScore.Add(SystemLanguage.French, "But");
            textsScore.Add(SystemLanguage.Italian, "Punto");
            dictionary.Add(keyTextScore, textsScore);

            // Read through GetTextDoyoulike.
            string keyTextDoyoulike = "Doyoulike";
            Dictionary<SystemLanguage, string> textsDoyoulike = new Dictionary<SystemLanguage, string>();
            textsDoyoulike.Add(SystemLanguage.English, "Do you like this game?");
            textsDoyoulike.Add(SystemLanguage.Russian, "Вам нравится эта игра?");
            textsDoyoulike.Add(SystemLanguage.German, "Mögen Sie die Anwendung?");
            textsDoyoulike.Add(SystemLanguage.French, "Aimez-vous l'application?");
            textsDoyoulike.Add(SystemLanguage.Italian, "Le piace l'applicazione?");
            dictionary.Add(keyTextDoyoulike, textsDoyoulike);

            // Read through GetTextRate.
            string keyTextRate = "Rate";
            Dictionary<SystemLanguage, string> textsRate = new Dictionary<SystemLanguage, string>();
            textsRate.Add(SystemLanguage.English, "Would you rate this game?");
            textsRate.Add(SystemLanguage.Russian, "Хотите оценить игру?");
            textsRate.Add(SystemLanguage.German, "Bewerte die Applikation?");
            textsRate.Add(SystemLanguage.French, "Noter cette application?");
            textsRate.Add(SystemLanguage.Italian, "Valutare l'applicazione?");
            dictionary.Add(keyTextRate, textsRate);

            // Read through GetTextMaildev.
            string keyTextMaildev = "Maildev";
            Dictionary<SystemLanguage, string> textsMaildev = new Dictionary<SystemLanguage, string>();
            textsMaildev.Add(SystemLanguage.English, "Would you write to developers?");
            textsMaildev.Add(SystemLanguage.Russian, "Хотите написать разработчикам?");
            textsMaildev.Add(SystemLanguage.German, "Willst du Entwicklern schreiben?");
            textsMaildev.Add(SystemLanguage.French, "Vous voulez écrire aux développeurs?");
            textsMaildev.Add(SystemLanguage.Italian, "Scriverai agli sviluppatori?");
            dictionary.Add(keyTextMaildev, textsMaildev);


            // "No" and "Yes" use their keys as English text.
            string keyTextNo = "No";
            Dictionary<SystemLanguage, string> textsNo = new Dictionary<SystemLanguage, string>();
            textsNo.Add(SystemLanguage.English, keyTextNo);
            textsNo.Add(SystemLanguage.Russian, "Нет");
            textsNo.Add(SystemLanguage.German, "Nein");
            textsNo.Add(SystemLanguage.French, "Non");
            textsNo.Add(SystemLanguage.Italian, "No");
            dictionary.Add(keyTextNo, textsNo);

            string keyTextYes = "Yes";
            Dictionary<SystemLanguage, string> textsYes = new Dictionary<SystemLanguage, string>();
            textsYes.Add(SystemLanguage.English, keyTextYes);
            textsYes.Add(SystemLanguage.Russian, "Да");
            textsYes.Add(SystemLanguage.German, "Ja");
            textsYes.Add(SystemLanguage.French, "Oui");
            textsYes.Add(SystemLanguage.Italian, "Sì");
            dictionary.Add(keyTextYes, textsYes);

            // "Buy" uses its key as the English text.
            string keyTextBuy = "Buy";
            Dictionary<SystemLanguage, string> textsBuy = new Dictionary<SystemLanguage, string>();
            textsBuy.Add(SystemLanguage.English, keyTextBuy);
            textsBuy.Add(SystemLanguage.Russian, "Купить");
            textsBuy.Add(SystemLanguage.German, "Kaufen");
            textsBuy.Add(SystemLanguage.French, "Acheter");
            textsBuy.Add(SystemLanguage.Italian, "Acquista");
            dictionary.Add(keyTextBuy, textsBuy);

            string keyTextSelect = "Select";
            Dictionary<SystemLanguage, string> textsSelect = new Dictionary<SystemLanguage, string>();
            textsSelect.Add(SystemLanguage.English, keyTextSelect);
            textsSelect.Add(SystemLanguage.Russian, "Выбрать");
            textsSelect.Add(SystemLanguage.German, "Wählen");
            textsSelect.Add(SystemLanguage.French, "Sélectionner");
            textsSelect.Add(SystemLanguage.Italian, "Selezionare");
            dictionary.Add(keyTextSelect, textsSelect);

            // Key used as it stands; the English text is "Select character".
            string keyTextSlctChrctr = "SlctChrctr";
            Dictionary<SystemLanguage, string> textsSlctChrctr = new Dictionary<SystemLanguage, string>();
            textsSlctChrctr.Add(SystemLanguage.English, "Select character");
            textsSlctChrctr.Add(SystemLanguage.Russian, "Выбрать персонажа");
            textsSlctChrctr.Add(SystemLanguage.German, "Wählen Charakter");
            textsSlctChrctr.Add(SystemLanguage.French, "Sélectionnez caractère");
            textsSlctChrctr.Add(SystemLanguage.Italian, "Seleziona carattere");
            dictionary.Add(keyTextSlctChrctr, textsSlctChrctr);

            string keyTextChOpened = "ChOpened";
            Dictionary<SystemLanguage, string> textsChOpened = new Dictionary<SystemLanguage, string>();
            // Texts contain "\n" to break the label across lines; the French text breaks into
            // three lines, the others into two.
            textsChOpened.Add(SystemLanguage.English, "You opened\nnew chapter!");
            textsChOpened.Add(SystemLanguage.Russian, "Вы открыли\nновую главу!");
            textsChOpened.Add(SystemLanguage.German, "Sie eröffnet\nneues Kapitel!");
            textsChOpened.Add(SystemLanguage.French, "Vous avez\nouvert nouveau\nchapitre!");
            textsChOpened.Add(SystemLanguage.Italian, "Hai aperto\nnuovo capitolo!");
            dictionary.Add(keyTextChOpened, textsChOpened);

            string keyTextUnlimJQ = "UnlimJQ";
            Dictionary<SystemLanguage, string> textsUnlimJQ = new Dictionary<SystemLanguage, string>();
            textsUnlimJQ.Add(SystemLanguage.English, "Would you like to use jetpack?");
            textsUnlimJQ.Add(SystemLanguage.Russian, "Хотите использовать реактивный ранец?");
            textsUnlimJQ.Add(SystemLanguage.German, "Möchten Sie Jetpack zu benutzen?");
            textsUnlimJQ.Add(SystemLanguage.French, "Voulez-vous utiliser jetpack?");
            textsUnlimJQ.Add(SystemLanguage.Italian, "Volete usare jetpack?");
            dictionary.Add(keyTextUnlimJQ, textsUnlimJQ);

            // Lower-case key "jt" holds a plural noun only, with no surrounding sentence.
            string keyTextjt = "jt";
            Dictionary<SystemLanguage, string> textsjt = new Dictionary<SystemLanguage, string>();
            textsjt.Add(SystemLanguage.English, "jetpacks");
            textsjt.Add(SystemLanguage.Russian, "реактивных ранцев");
            textsjt.Add(SystemLanguage.German, "jetpacks");
            textsjt.Add(SystemLanguage.French, "jetpacks");
            textsjt.Add(SystemLanguage.Italian, "jetpack");
            dictionary.Add(keyTextjt, textsjt);

            // Read through GetPriceLoadingText.
            string keyTextpriceload = "priceload";
            Dictionary<SystemLanguage, string> textsPriceload = new Dictionary<SystemLanguage, string>();
            textsPriceload.Add(SystemLanguage.English, "loading..");
            textsPriceload.Add(SystemLanguage.Russian, "загрузка..");
            textsPriceload.Add(SystemLanguage.German, "lädt..");
            textsPriceload.Add(SystemLanguage.French, "chargement..");
            textsPriceload.Add(SystemLanguage.Italian, "caricamento..");
            dictionary.Add(keyTextpriceload, textsPriceload);

            string keyTextDayLvl = "DayLvl";
            Dictionary<SystemLanguage, string> textsDayLvl = new Dictionary<SystemLanguage, string>();
            textsDayLvl.Add(SystemLanguage.English, "Gift levels");
            textsDayLvl.Add(SystemLanguage.Russian, "Подарочные уровни");
            textsDayLvl.Add(SystemLanguage.German, "Geschenk Ebenen");
            textsDayLvl.Add(SystemLanguage.French, "Niveaux de cadeaux");
            textsDayLvl.Add(SystemLanguage.Italian, "Livelli regalo");
            dictionary.Add(keyTextDayLvl, textsDayLvl);

            // This entry has only English and Russian, so German, French or Italian fall back to
            // English: with German, GetText("noads") returns "Ads".
            string keyTextNoAds = "noads";
            Dictionary<SystemLanguage, string> textsNoAds = new Dictionary<SystemLanguage, string>();
            textsNoAds.Add(SystemLanguage.English, "Ads");
            textsNoAds.Add(SystemLanguage.Russian, "Рекл");
            dictionary.Add(keyTextNoAds, textsNoAds);

            // Lower-case key "get"; lookups are case-sensitive, so "Get" would not match.
            string keyTextGet = "get";
            Dictionary<SystemLanguage, string> textsGet = new Dictionary<SystemLanguage, string>();
            textsGet.Add(SystemLanguage.English, "Get!");
            textsGet.Add(SystemLanguage.Russian, "Получить!");
            textsGet.Add(SystemLanguage.German, "Erhalten!");
            textsGet.Add(SystemLanguage.French, "Obtenir!");
            textsGet.Add(SystemLanguage.Italian, "Ottenere!");
            dictionary.Add(keyTextGet, textsGet);

            // Entries from here on are keyed by level ID and are normally reached through
            // GetTextByLevelId; for example "1_5" with French returns "Scie circulaire".
            string keyText1_5 = "1_5";
            Dictionary<SystemLanguage, string> texts1_5 = new Dictionary<SystemLanguage, string>();
            texts1_5.Add(SystemLanguage.English, "Circular saw");
            texts1_5.Add(SystemLanguage.Russian, "Циркулярная пила");
            texts1_5.Add(SystemLanguage.German, "Kreissäge");
            texts1_5.Add(SystemLanguage.French, "Scie circulaire");
            texts1_5.Add(SystemLanguage.Italian, "Sega circolare");
            dictionary.Add(keyText1_5, texts1_5);

            string keyText1_6 = "1_6";
            Dictionary<SystemLanguage, string> texts1_6 = new Dictionary<SystemLanguage, string>();
            texts1_6.Add(SystemLanguage.English, "Jackhammer");
            texts1_6.Add(SystemLanguage.Russian, "Ударная колонна");
            texts1_6.Add(SystemLanguage.German, "Presslufthammer");
            texts1_6.Add(SystemLanguage.French, "Jackhammer");
            texts1_6.Add(SystemLanguage.Italian, "martello pneumatico");
            dictionary.Add(keyText1_6, texts1_6);

            string keyText1_8 = "1_8";
            Dictionary<SystemLanguage, string> texts1_8 = new Dictionary<SystemLanguage, string>();
            texts1_8.Add(SystemLanguage.English, "Knock ball");
            texts1_8.Add(SystemLanguage.Russian, "Шарик-вышибатель");
            texts1_8.Add(SystemLanguage.German, "Klopfen Ball");
            texts1_8.Add(SystemLanguage.French, "Frapper la balle");
            texts1_8.Add(SystemLanguage.Italian, "Knock palla");
            dictionary.Add(keyText1_8, texts1_8);

            // "1_7" is added after "1_8"; insertion order has no effect on lookup.
            string keyText1_7 = "1_7";
            Dictionary<SystemLanguage, string> texts1_7 = new Dictionary<SystemLanguage, string>();
            texts1_7.Add(SystemLanguage.English, "Hellfire");
            texts1_7.Add(SystemLanguage.Russian, "Адский огонь");
            texts1_7.Add(SystemLanguage.German, "Höllenfeuer");
            texts1_7.Add(SystemLanguage.French, "Hellfire");
            texts1_7.Add(SystemLanguage.Italian, "Hellfire");
            dictionary.Add(keyText1_7, texts1_7);

            // Key "2_1" holds a sentence rather than a level name, yet it is reached the same way
            // as the other ID keys.
            string keyText2_1 = "2_1";
            Dictionary<SystemLanguage, string> texts2_1 = new Dictionary<SystemLanguage, string>();
            texts2_1.Add(SystemLanguage.English, "Star to open the following chapters");
            texts2_1.Add(SystemLanguage.Russian, "Звезды для открытия следующих глав");
            texts2_1.Add(SystemLanguage.German, "Star Das folgende Kapitel zu öffnen");
            texts2_1.Add(SystemLanguage.French, "Star pour ouvrir les chapitres suivants");
            texts2_1.Add(SystemLanguage.Italian, "Stella per aprire i seguenti capitoli");
            dictionary.Add(keyText2_1, texts2_1);

            string keyText2_5 = "2_5";
            Dictionary<SystemLanguage, string> texts2_5 = new Dictionary<SystemLanguage, string>();
            texts2_5.Add(SystemLanguage.English, "Horizontal jackhammer");
            texts2_5.Add(SystemLanguage.Russian, "Ударная колонна горизонтальная");
            texts2_5.Add(SystemLanguage.German, "Horizontal Presslufthammer");
            texts2_5.Add(SystemLanguage.French, "Marteau-piqueur horizontale");
            texts2_5.Add(SystemLanguage.Italian, "Martello pneumatico orizzontale");
            dictionary.Add(keyText2_5, texts2_5);

            string keyText3_1 = "3_1";
            Dictionary<SystemLanguage, string> texts3_1 = new Dictionary<SystemLanguage, string>();
            texts3_1.Add(SystemLanguage.English, "Signaling lasers");
            texts3_1.Add(SystemLanguage.Russian, "Лазеры сигнализации");
            texts3_1.Add(SystemLanguage.German, "Signaling-Laser");
            texts3_1.Add(SystemLanguage.French, "Signalisation lasers");
            texts3_1.Add(SystemLanguage.Italian, "Segnalazione laser");
            dictionary.Add(keyText3_1, texts3_1);

            // Several languages reuse the English "Millwheel" text; each still needs its own Add
            // to be found without fallback.
            string keyText3_5 = "3_5";
            Dictionary<SystemLanguage, string> texts3_5 = new Dictionary<SystemLanguage, string>();
            texts3_5.Add(SystemLanguage.English, "Millwheel");
            texts3_5.Add(SystemLanguage.Russian, "Мельничное колесо");
            texts3_5.Add(SystemLanguage.German, "Mühlrad");
            texts3_5.Add(SystemLanguage.French, "Millwheel");
            texts3_5.Add(SystemLanguage.Italian, "Millwheel");
            dictionary.Add(keyText3_5, texts3_5);

            string keyText3_7 = "3_7";
            Dictionary<SystemLanguage, string> texts3_7 = new Dictionary<SystemLanguage, string>();
            texts3_7.Add(SystemLanguage.English, "Island");
            texts3_7.Add(SystemLanguage.Russian, "Остров");
            texts3_7.Add(SystemLanguage.German, "Insel");
            texts3_7.Add(SystemLanguage.French, "Île");
            texts3_7.Add(SystemLanguage.Italian, "Isola");
            dictionary.Add(keyText3_7, texts3_7);

            string keyText4_5 = "4_5";
            Dictionary<SystemLanguage, string> texts4_5 = new Dictionary<SystemLanguage, string>();
            texts4_5.Add(SystemLanguage.English, "Observer");
            texts4_5.Add(SystemLanguage.Russian, "Наблюдатель");
            texts4_5.Add(SystemLanguage.German, "Beobachter");
            texts4_5.Add(SystemLanguage.French, "Observateur");
            texts4_5.Add(SystemLanguage.Italian, "Osservatore");
            dictionary.Add(keyText4_5, texts4_5);

            string keyText4_8 = "4_8";
            Dictionary<SystemLanguage, string> texts4_8 = new Dictionary<SystemLanguage, string>();
            texts4_8.Add(SystemLanguage.English, "Brave road");
            texts4_8.Add(SystemLanguage.Russian, "Дорога храбрых");
            texts4_8.Add(SystemLanguage.German, "Brave Straße");
            texts4_8.Add(SystemLanguage.French, "Route Brave");
            texts4_8.Add(SystemLanguage.Italian, "Srada coraggiosa");
            dictionary.Add(keyText4_8, texts4_8);

            string keyText5_1 = "5_1";
            Dictionary<SystemLanguage, string> texts5_1 = new Dictionary<SystemLanguage, string>();
            texts5_1.Add(SystemLanguage.English, "Glass box");
            texts5_1.Add(SystemLanguage.Russian, "Стеклянный кубик");
            texts5_1.Add(SystemLanguage.German, "Glaskasten");
            texts5_1.Add(SystemLanguage.French, "Boîte de verre");
            texts5_1.Add(SystemLanguage.Italian, "Scatola di vetro");
            dictionary.Add(keyText5_1, texts5_1);

            // Last entry; a new key goes in a block like this one, with an English text included
            // so the fallback in GetText never fails.
            string keyText5_4 = "5_4";
            Dictionary<SystemLanguage, string> texts5_4 = new Dictionary<SystemLanguage, string>();
            texts5_4.Add(SystemLanguage.English, "Teleport");
            texts5_4.Add(SystemLanguage.Russian, "Телепорт");
            texts5_4.Add(SystemLanguage.German, "Teleportieren");
            texts5_4.Add(SystemLanguage.French, "Teleport");
            texts5_4.Add(SystemLanguage.Italian, "Teleport");
            dictionary.Add(keyText5_4, texts5_4);

            
		}
        #endregion
        }

    }
}
