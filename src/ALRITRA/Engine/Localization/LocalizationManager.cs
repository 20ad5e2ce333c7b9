/*
 * Loads per-language UI text and bitmap-font glyph data from Unity Resources and serves them
 * through one lazily created instance. The first access to Instance runs the constructor, which
 * reads three glyph tables and their textures once. Strings stay empty until ChangeLanguage reads
 * a language file line by line into a map keyed by StringNames. It then raises
 * ChangedLanguageEvent so subscribers can fetch the new text, and GetActiveFont picks the glyph
 * table that matches the current language. Glyph metrics are stored divided by a fixed scale
 * rather than as the file's raw numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using ALRITRA.Engine.Gfx;
using System.IO;

namespace ALRITRA.Engine.Localization
{
    public class LocalizationManager
    {
        /// <summary>
        /// Created on the first read of Instance and never replaced or cleared afterwards in this
        /// class.
        /// </summary>
        private static LocalizationManager instance;

        public delegate void LanguageWasChanged();
        /// <summary>
        /// Raised at the end of each ChangeLanguage call that actually switches language, after the
        /// new strings are in place, so handlers can read them immediately.
        /// </summary>
        public event LanguageWasChanged ChangedLanguageEvent;

        #region Private Variables
        /// <summary>
        /// Prefix for texture resource paths; each FontTypes name is appended to it when loading,
        /// e.g. "Textures/UI/Fonts/English".
        /// </summary>
        private string fontTexturePath = "Textures/UI/Fonts/";

        /// <summary>
        /// Starts at the enum's default value, not at a loaded language.
        /// </summary>
        private Languages currentLanguage;
        /// <summary>
        /// Filled only by ChangeLanguage; it is empty until the first call that gets past the early
        /// return.
        /// </summary>
        private Dictionary<StringNames, string> theStrings;
        /// <summary>
        /// One glyph table per font, keyed by the integer read from each record's first line.
        /// </summary>
        private Dictionary<FontTypes, Dictionary<int, FontLetter>> fonts;
        private Dictionary<FontTypes, Texture2D> fontTextures;
        #endregion

        #region Class-wide methods
        private LocalizationManager()
        {
            theStrings = new Dictionary<StringNames, string>();
            fonts = new Dictionary<FontTypes, Dictionary<int, FontLetter>>();
            fontTextures = new Dictionary<FontTypes, Texture2D>();

            // Fonts are loaded here, so these Resources reads happen on the first Instance access
            // rather than on a language change.
            LoadFonts();
        }

        /// <summary>
        /// Gets the instance of the language manager
        /// </summary>
        /// <returns>Instance of this class</returns>
        public static LocalizationManager Instance
        {
            get
            {
                // The instance is built on demand the first time any caller asks for it.
                if (instance == null)
                {
                    instance = new LocalizationManager();
                }
                
                return instance;
            }
        }
        
         public Languages CurrentLanguage
        {
    		get
    		{
    			return currentLanguage;
    		}
    	}

        /// <summary>
        /// Gets a localized string from the current language
        /// </summary>
        /// <param name="stringName">String to get</param>
        /// <returns>Localized version of this string</returns>
        public string GetLocalizedString(StringNames stringName)
        {
            // Only keys added by ChangeLanguage are present; a null entry, such as when the file
            // ran out of lines and ReadLine gave null, is returned as an empty string.
            if (theStrings[stringName] == null)
            {
                return string.Empty;
            }
            return theStrings[stringName];
        }

        /// <summary>
        /// Called by ChangeLanguage after the new strings are loaded; it does nothing when there
        /// are no subscribers.
        /// </summary>
        public virtual void OnLanguageChange()
    	{
    		// If there are any observers, update those observers with the new language
    		if (ChangedLanguageEvent != null)
    		{
    			ChangedLanguageEvent();
    		}
    	}
    	#endregion


        #region Methods to handle language selection
        /// <summary>
        /// Changes the game's language
        /// </summary>
        /// <param name="language">The language to change to</param>
        public void ChangeLanguage(Languages language)
        {
            // Selecting the language that is already current keeps the existing strings and raises
            // no event. Because currentLanguage starts at the enum's default value, a first call
            // with that value also returns here.
            if (currentLanguage == language)
            {
                return;
            }

            // Set before loading, so CurrentLanguage already reports the new value while the
            // strings are being read.
            currentLanguage = language;

            //Clear out the old strings and reload new ones...

            theStrings.Clear();

            //Read in all text for given Language
            TextAsset lanText = Resources.Load("Text_Assets/Languages/" + language) as TextAsset;
            // The language resource is looked up by the enum's name under Text_Assets/Languages,
            // e.g. a value named English loads Text_Assets/Languages/English.
            if (lanText == null)
            {
                Debug.LogError(language + "is null");
            }

            // The file is read strictly in order: its n-th line becomes the string for the
            // StringNames value n.
            using (StringReader sr = new StringReader(lanText.text))
            {
                // Reads one line for every StringNames value except the last name, mapping value i
                // to line i; with five names the first four lines fill values 0 to 3 and any
                // further lines are ignored.
                for (byte i = 0; i < System.Enum.GetNames(typeof(StringNames)).Length - 1; i++)
                {
                    theStrings.Add((StringNames)i, sr.ReadLine());
                }

                // END gets an empty string rather than a line from the file, so it is present in
                // the map after every load.
                theStrings.Add(StringNames.END, string.Empty);
            }

            // Raised only after all strings are added, so handlers see the complete new set.
            OnLanguageChange();
        }
        #endregion

        #region Methods to handle fonts
        /// <summary>
        /// Gets the current language's font
        /// </summary>
        /// <returns>A dictionary containing the active font in the given language</returns>
        public Dictionary<int, FontLetter> GetActiveFont()
        {
            // English uses its own table, Korean and Japanese share the Eastern table, and every
            // other language falls back to International.
            if (currentLanguage == Languages.English)
            {
                return fonts[FontTypes.English];
            }
            else if (currentLanguage == Languages.Korean || currentLanguage == Languages.Japanese)
            {
                return fonts[FontTypes.Eastern];
            }
            else
            {
                return fonts[FontTypes.International];
            }
            
        }

        /// <summary>
        /// Loads in the game's fonts
        /// </summary>
        private void LoadFonts()
        {
            //Load in the predefined fonts (all have the same format)

            Dictionary<int, FontLetter> lettersDict = new Dictionary<int,FontLetter>();
            TextAsset fontText;
            FontLetter letter;
            StringReader sr;

            // Each glyph value is divided by its font's scale: English by 512, International and
            // Eastern by 1024, so a raw 256 becomes 0.5 in English and 0.25 in the other two.
            float divideBy = 512f;
            float divideBy2 = 1024f;
            float divideBy3 = 1024f;

            //Load in English font
            fontText = Resources.Load("Text_Assets/FontData/English") as TextAsset;
            sr = new StringReader(fontText.text);

            string temp;
            int count = 0;
            // Each glyph record is ten lines: an integer key, seven numbers for X, Y, Width,
            // Height, XOffset, YOffset and XAdvance in that order, then two lines that are read
            // and discarded. The loop stops when a key line is null at the end of the text.
            while ((temp = sr.ReadLine()) != null)
            {

                letter = new FontLetter();
                letter.X = System.Convert.ToSingle(sr.ReadLine()) / divideBy;
                letter.Y = System.Convert.ToSingle(sr.ReadLine()) / divideBy;
                letter.Width = System.Convert.ToSingle(sr.ReadLine()) / divideBy;
                letter.Height = System.Convert.ToSingle(sr.ReadLine()) / divideBy;
                letter.XOffset = System.Convert.ToSingle(sr.ReadLine()) / divideBy;
                letter.YOffset = System.Convert.ToSingle(sr.ReadLine()) / divideBy;
                letter.XAdvance = System.Convert.ToSingle(sr.ReadLine()) / divideBy;

                // Keys must be unique within a file, because Dictionary.Add throws on a repeated
                // key.
                lettersDict.Add(System.Convert.ToInt32(temp), letter);

                // These two reads skip the record's last two lines so that the next iteration
                // starts on a key line.
                sr.ReadLine();
                sr.ReadLine();
                count++;
            }

            fonts.Add(FontTypes.English, lettersDict);

            //Load in International font
            lettersDict = new Dictionary<int,FontLetter>();
            // The International and Eastern files use the same ten-line record format as English
            // and differ only in the scale applied.
            fontText = Resources.Load("Text_Assets/FontData/International") as TextAsset;
            sr = new StringReader(fontText.text);

            count = 0;
            while ((temp = sr.ReadLine()) != null)
            {

                letter = new FontLetter();
                letter.X = System.Convert.ToSingle(sr.ReadLine()) / divideBy2;
                letter.Y = System.Convert.ToSingle(sr.ReadLine()) / divideBy2;
                letter.Width = System.Convert.ToSingle(sr.ReadLine()) / divideBy2;
                letter.Height = System.Convert.ToSingle(sr.ReadLine()) / divideBy2;
                letter.XOffset = System.Convert.ToSingle(sr.ReadLine()) / divideBy2;
                letter.YOffset = System.Convert.ToSingle(sr.ReadLine()) / divideBy2;
                letter.XAdvance = System.Convert.ToSingle(sr.ReadLine()) / divideBy2;

                lettersDict.Add(System.Convert.ToInt32(temp), letter);

                sr.ReadLine();
                sr.ReadLine();
                count++;
            }

            fonts.Add(FontTypes.International, lettersDict);





            //Load in Eastern font
            lettersDict = new Dictionary<int,FontLetter>();
            fontText = Resources.Load("Text_Assets/FontData/Eastern") as TextAsset;
            sr = new StringReader(fontText.text);

            count = 0;
            while ((temp = sr.ReadLine()) != null)
            {

                letter = new FontLetter();
                letter.X = System.Convert.ToSingle(sr.ReadLine()) / divideBy3;
                letter.Y = System.Convert.ToSingle(sr.ReadLine()) / divideBy3;
                letter.Width = System.Convert.ToSingle(sr.ReadLine()) / divideBy3;
                letter.Height = System.Convert.ToSingle(sr.ReadLine()) / divideBy3;
                letter.XOffset = System.Convert.ToSingle(sr.ReadLine()) / divideBy3;
                letter.YOffset = System.Convert.ToSingle(sr.ReadLine()) / divideBy3;
                letter.XAdvance = System.Convert.ToSingle(sr.ReadLine()) / divideBy3;

                lettersDict.Add(System.Convert.ToInt32(temp), letter);

                sr.ReadLine();
                sr.ReadLine();
                count++;
            }

            fonts.Add(FontTypes.Eastern, lettersDict);




            //Load in font textures
            for (int i = 0; i < System.Enum.GetNames(typeof(FontTypes)).Length; i++)
            {
                // Loads one texture per FontTypes value by casting indices 0 through count-1 to
                // the enum and appending its name to fontTexturePath, so the enum's values must be
                // those consecutive indices.
                fontTextures.Add((FontTypes)i, Resources.Load(fontTexturePath + (FontTypes)i) as Texture2D);
            }
        }

        public Texture2D GetFonttexture(FontTypes fontType)
        {
            // A texture that failed to load is stored as null by the cast above and is returned as
            // null here.
            return fontTextures[fontType];
        }
        #endregion
    }
}
