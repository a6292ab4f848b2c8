/*
 * Localizes every TextMeshPro UI and world text by treating the text each one holds at Start as
 * its translation key. Awake restores the saved language counter. Start caches the elements and
 * their keys and applies the language when the counter is not 0. SwitchLanguage advances the
 * counter, saves it and rewrites every cached text and font.
 */
using UnityEngine;
using SmartLocalization;
using TMPro;
  
public class LanguageController : MonoBehaviour
{
    private TextMeshProUGUI[] textElements;
    private TextMeshPro[] worldTextElements;
    /// <summary>
    /// Index 0 is English, which uses the font captured from the scene instead of one loaded from
    /// Resources.
    /// </summary>
    private string[] languages = new string [] { "en", "zh-CHT", "zh-CHS", "ko", "fr", "de", "ja", "pt-BR", "ru", "es", "tr" };
    private LanguageManager lang; 
    string language = "en";
    private int currentLang;
    private string[] keyArray;
    private string[] worldKeyArray;

    TMP_FontAsset englishFont;
    TMP_FontAsset currentFont;

    private void Awake()
    {
        currentLang = PlayerPrefs.GetInt("current_lang", 0);
        lang = LanguageManager.Instance;
        if (currentLang != 0)
        {
            language = languages[currentLang % languages.Length];
            lang.ChangeLanguage(language);
        }
    }

    private void Start()
    {
        if (textElements == null)
        {
            // FindObjectsOfTypeAll also returns inactive objects, so texts on hidden panels get
            // keys too.
            textElements = Resources.FindObjectsOfTypeAll<TextMeshProUGUI>();
            keyArray = new string[textElements.Length];
            for (int i = 0; i < textElements.Length; i++)
            {
                if (englishFont == null)
                {
                    // The first element's font becomes the English font that is restored when the
                    // counter wraps back to English.
                    englishFont = textElements[i].font;
                }
                keyArray[i] = textElements[i].text;
            }

            worldTextElements = Resources.FindObjectsOfTypeAll<TextMeshPro>();
            worldKeyArray = new string[worldTextElements.Length];
            for (int i = 0; i < worldTextElements.Length; i++)
            {
                if (englishFont == null)
                {
                    englishFont = worldTextElements[i].font;
                }
                worldKeyArray[i] = worldTextElements[i].text;
            }
        }

        MyAnalytics.LogClick("Language_" + language, "Click");
        if (currentLang != 0)
        {
            LanguageUpdate(init: true);
        } 
    }

    public void SwitchLanguage()
    {
        currentLang++;
        // The counter keeps growing and is saved raw, and the modulo picks the code. For example,
        // 11 wraps to index 0, English.
        language = languages[currentLang % languages.Length];
        lang.ChangeLanguage(language);
        PlayerPrefs.SetInt("current_lang", currentLang);
        LanguageUpdate(init: false);
    }

    public string Translate(string str)
    {
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			return str;
		}

        // A key with no entry is returned as is, so untranslated strings still display.
        if (lang.GetTextValue(str) == null)
        {
            return str;
        }
        else
        {
            return lang.GetTextValue(str);
        }
    }

    void LanguageUpdate(bool init = false)
    {
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			return;
		}

        string translation;

        // French, German, Brazilian Portuguese, Spanish and Turkish share one font asset named
        // multi; other languages load an asset named after their code.
        string lang_fontName = (language == "fr" || language == "de" || language == "pt-BR" || language == "es" || language == "tr") ? "multi" : language;
        currentFont = (currentLang % languages.Length == 0) ? englishFont : Resources.Load(lang_fontName, typeof(TMP_FontAsset)) as TMP_FontAsset;

        for (int i = 0; i < textElements.Length; i++)
        {
            translation = lang.GetTextValue(keyArray[i]);
			// The two fixed keys always keep the English font, and when they have no translation
			// their text is left alone rather than reset to the key.
			textElements[i].font = (keyArray[i] == "000" || keyArray[i] == "Pixel Survival Game") ? englishFont : currentFont;

            if (translation == null)
            {
                if (keyArray[i] != "000" && keyArray[i] != "Pixel Survival Game")
                {
                    textElements[i].text = keyArray[i];
                }
            }
            else
            {
                textElements[i].text = translation;
            }       
        }

        for (int i = 0; i < worldTextElements.Length; i++)
        {
            translation = lang.GetTextValue(worldKeyArray[i]);
            // World texts always take the current font and keep their text when no translation
            // exists.
            worldTextElements[i].font = currentFont;
            if (translation != null)
            {
                worldTextElements[i].text = translation;
            }
        }
    }
}
