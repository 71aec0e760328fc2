/*
 * Masks or colour-marks listed words in text and checks text against regex patterns. The word list
 * is read once from the WordFilter table, split by line and kept in a static array, after which
 * the table is removed from ConfigManager. The regex rows are cached the same way.
 */
using System.Text;
using System.Text.RegularExpressions;
public class WordFilter
{
	private static string[] _filterWords = null;
	private static ConfigRegexFilter[] _filterRegs;

	public static string GetStringAfterFilt(string source)
	{
		if (string.IsNullOrEmpty(source))
			return string.Empty;

		string[] wordLst;
		if (_filterWords == null) {
			wordLst = GetFilterWords();
		}
		else  {
			wordLst = _filterWords;
		}

		foreach(string _s in wordLst)
		{
			// Every occurrence becomes as many stars as it has characters, e.g. abcd with bc gives
			// a**d; words apply in list order.
			if (!string.IsNullOrEmpty(_s) && source.IndexOf(_s) != -1)
			{
				string _stars = GenerateStars(_s.Length);
				source = source.Replace(_s, _stars);
			}
		}
		return source;
	}
	public static string GetStringAfterFiltUSERead(string source, int filterId)
	{
		if (string.IsNullOrEmpty(source))
			return string.Empty;

		string[] wordLst;
		if (_filterWords == null) {
			wordLst = GetFilterWords();
		}
		else  {
			wordLst = _filterWords;
		}

		foreach(string _s in wordLst)
		{
			if (!string.IsNullOrEmpty(_s))
			{
				string markedWord = GenerateStarsRED(_s);
				source = source.Replace(_s, markedWord);
			}
		}
		return source;
	}

	public static bool GetWeatherHave(string source, int filterId)
	{
		// True when masking changes the text; empty gives false, while null compares an empty
		// string with null and gives true.
		return !GetStringAfterFilt(source).Equals(source);
	}



	private static string GenerateStars(int length)
	{
		StringBuilder _builder = new StringBuilder();
		for (int i=0; i<length; i++)
		{
			_builder.Append("*");
		}

		return _builder.ToString();
	}
	private static string GenerateStarsRED(string words)
	{
		return "[ff0000]" + words + "[-]";
	}

	private static string[] GetFilterWords()
	{
		if (_filterWords == null) {
			// The table must be loaded here; TrimEnd drops trailing whitespace such as a carriage
			// return.
			_filterWords = Singleton<ConfigManager>.Instance.configs["WordFilter"].text.Split('\n');
			int wordCount = _filterWords.Length;
			for (int i = 0; i < wordCount; i++) {
				_filterWords[i] = _filterWords[i].TrimEnd();
			}
			Singleton<ConfigManager>.Instance.RemoveConfig("WordFilter");
		}
		return _filterWords;
	}

	private static ConfigRegexFilter[] GetFilterRegs()
	{
		if (_filterRegs == null) {
			_filterRegs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigRegexFilter>();
		}
		return _filterRegs;
	}

	public static bool IsAdvertise(string str)
	{
		for (int i = 0; i < GetFilterRegs().Length; i++) {
			string expreStr = GetFilterRegs()[i].reg;
			// Each call builds a new Regex per pattern and stops at the first match.
			Regex regex = new Regex(expreStr);
			if (regex.IsMatch(str)) {
				return true;
			}
		}
		return false;
	}
}
