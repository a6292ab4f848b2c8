// Stand-in for Smart Localization: loads Resources/Language.<code>.txt ("key=value" lines, \n escaped) for the chosen language.
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
	public class LanguageManager
	{
		public static readonly LanguageManager Instance = new LanguageManager();
		Dictionary<string, string> texts = new Dictionary<string, string>();

		public void ChangeLanguage(string languageCode)
		{
			texts = new Dictionary<string, string>();
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Language." + languageCode + ".txt");
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				int i = line.IndexOf('=');
				if (i > 0) texts[line.Substring(0, i).Replace("\\n", "\n")] = line.Substring(i + 1).Replace("\\n", "\n");
			}
		}

		public string GetTextValue(string key) => texts.TryGetValue(key, out string value) ? value : null;
	}
}
