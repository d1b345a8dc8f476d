using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// ユーザー名のNGワード判定
/// 単語はResourcesのNgWords (1行1語) から最初の判定時に読み込む
/// </summary>
public static class NgWords
{
	private const string WordListPath = "NgWords";

	private static List<string> _words = null;

	/// <summary>
	/// NGワードを含んでいればtrue (全角・半角、大文字・小文字、カタカナ・ひらがなは区別しない)
	/// </summary>
	public static bool CheckNg(string name)
	{
		string target = Normalize(name);
		foreach (string word in Words)
		{
			if (target.Contains(word))
			{
				return true;
			}
		}
		return false;
	}

	// 単語リスト
	private static List<string> Words
	{
		get
		{
			if (_words == null)
			{
				_words = new List<string>();
				TextAsset asset = Resources.Load(WordListPath) as TextAsset;
				foreach (string line in asset.text.Split('\n'))
				{
					string word = Normalize(line.Trim());
					if (word.Length > 0)
					{
						_words.Add(word);
					}
				}
			}
			return _words;
		}
	}

	// 比較用に表記を揃える (半角カナ→全角、全角英数→半角、英字→小文字、カタカナ→ひらがな)
	private static string Normalize(string text)
	{
		char[] chars = text.Normalize(NormalizationForm.FormKC).ToLowerInvariant().ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] >= 'ァ' && chars[i] <= 'ヶ')
			{
				chars[i] = (char)(chars[i] - 'ァ' + 'ぁ');
			}
		}
		return new string(chars);
	}
}
