// Replaces Smart Localization's LanguageManager: reads the texts of Resources/Languages/English.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace SmartLocalization
{
	/// <summary>
	/// The language file is one flat JSON object { "key": "text", ... } beside the running assembly.
	/// </summary>
	public class LanguageManager
	{
		private static LanguageManager _instance;

		private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LanguageManager();
				}
				return _instance;
			}
		}

		private LanguageManager()
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "English.json");
			if (!File.Exists(path))
			{
				return;
			}
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty entry in document.RootElement.EnumerateObject())
				{
					_texts[entry.Name] = entry.Value.ToString();
				}
			}
		}

		/// <summary>The text for the key, or null when the file has no such key.</summary>
		public string GetTextValue(string key)
		{
			string text;
			return key != null && _texts.TryGetValue(key, out text) ? text : null;
		}
	}
}
