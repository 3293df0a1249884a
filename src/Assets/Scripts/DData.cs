using System.Collections.Generic;

// 금칙어 목록 (Text_Prohibited)
public class DData
{
	static Dictionary<string, string> words = new Dictionary<string, string>();

	public static void Set(string key, string word)
	{
		words[key] = word;
	}

	public static void Delete()
	{
		words.Clear();
	}

	// 문장 안에 든 금칙어, 없으면 null
	public static string CheckContain(string text)
	{
		foreach (string word in words.Values)
		{
			if (word.Length > 0 && text.Contains(word))
			{
				return word;
			}
		}
		return null;
	}

	// 이름(공백 빼고, 대소문자 없이)에 든 금칙어, 없으면 null
	public static string CheckCompare(string name)
	{
		string lower = name.Replace(" ", string.Empty).ToLower();
		foreach (string word in words.Values)
		{
			if (word.Length > 0 && lower.Contains(word.ToLower()))
			{
				return word;
			}
		}
		return null;
	}

	// 금칙어를 * 로 가린 문장
	public static string GetEqual(string text, string word)
	{
		return text.Replace(word, new string('*', word.Length));
	}
}
