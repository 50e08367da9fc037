// Stand-in for the I2 Localization plug-in: the terms come from the game's terms file
// Resources/I2Languages.csv, a "Term,English" line each, read once.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		static Dictionary<string, string> terms;

		public static string Get(string term)
		{
			if (terms == null)
			{
				terms = new Dictionary<string, string>();
				string[] lines = Resources.Load<TextAsset>("I2Languages").text.Split('\n');
				for (int c = 1; c < lines.Length; c++)
				{
					string[] parts = lines[c].TrimEnd('\r').Split(',', 2);
					if (parts.Length == 2) { terms[parts[0]] = parts[1]; }
				}
			}
			return terms.TryGetValue(term, out string text) ? text : term;
		}
	}
}
