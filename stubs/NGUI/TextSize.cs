// Part of the NGUI stand-in: measures text the way a font would lay it out, from its length and
// font size (a wide character is one font size across, any other half of it; a line is one font size high).
using System.Text;
using UnityEngine;

internal static class TextSize
{
	public static bool IsWide(char c)
	{
		return c >= '\u1100' && !(c >= '\uFF61' && c <= '\uFFDC');
	}

	/// <summary>Width and height of the text, wrapped at maxWidth and cut at maxLines when they are above 0.</summary>
	public static Vector2 Measure(string text, int fontSize, int maxWidth, int maxLines)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float half = fontSize * 0.5f;
		float widest = 0f;
		float lineWidth = 0f;
		int lines = 1;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (c == '\r') continue;
			if (c == '\n')
			{
				widest = Mathf.Max(widest, lineWidth);
				lineWidth = 0f;
				++lines;
				continue;
			}
			float w = IsWide(c) ? fontSize : half;
			if (maxWidth > 0 && lineWidth > 0f && lineWidth + w > maxWidth)
			{
				widest = Mathf.Max(widest, lineWidth);
				lineWidth = 0f;
				++lines;
			}
			lineWidth += w;
		}
		widest = Mathf.Max(widest, lineWidth);
		if (maxLines > 0 && lines > maxLines) lines = maxLines;
		return new Vector2(Mathf.Ceil(widest), lines * fontSize);
	}

	/// <summary>The visible text of markup: tags are dropped (a br tag is a line break) and entities decoded.</summary>
	public static string StripMarkup(string text)
	{
		if (string.IsNullOrEmpty(text) || (text.IndexOf('<') < 0 && text.IndexOf('&') < 0)) return text;
		StringBuilder sb = new StringBuilder(text.Length);
		int i = 0;
		while (i < text.Length)
		{
			char c = text[i];
			if (c == '<')
			{
				int end = text.IndexOf('>', i + 1);
				if (end < 0)
				{
					sb.Append(text, i, text.Length - i);
					break;
				}
				string tag = text.Substring(i + 1, end - i - 1).Trim().TrimEnd('/').Trim().ToLowerInvariant();
				if (tag == "br") sb.Append('\n');
				i = end + 1;
				continue;
			}
			if (c == '&')
			{
				int end = text.IndexOf(';', i + 1);
				if (end > i && end - i <= 6)
				{
					string entity = text.Substring(i + 1, end - i - 1);
					string decoded = null;
					switch (entity)
					{
						case "lt": decoded = "<"; break;
						case "gt": decoded = ">"; break;
						case "amp": decoded = "&"; break;
						case "quot": decoded = "\""; break;
						case "apos": decoded = "'"; break;
						case "nbsp": decoded = " "; break;
					}
					if (decoded != null)
					{
						sb.Append(decoded);
						i = end + 1;
						continue;
					}
				}
			}
			sb.Append(c);
			++i;
		}
		return sb.ToString();
	}
}
