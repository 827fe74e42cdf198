// Working replacement for NGUI's NGUIText text helper, as far as the project calls it: ReplaceTokens puts each token's value in place of the token.
using System.Collections.Generic;

public static class NGUIText
{
	public static string ReplaceTokens(string text, IDictionary<string, string> tokens)
	{
		if (string.IsNullOrEmpty(text) || tokens == null) return text;
		foreach (var token in tokens)
			if (!string.IsNullOrEmpty(token.Key)) text = text.Replace(token.Key, token.Value ?? "");
		return text;
	}
}
