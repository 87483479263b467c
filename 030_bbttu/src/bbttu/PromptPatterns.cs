/*
 * Turns a line that looks like a shell prompt into a pattern that still matches after the part
 * between host and prompt sign changes. Both prompt shapes are joined into one regex, built once,
 * and a line that fits neither comes back as a literal "string:" pattern.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;


namespace bbttu
{
	internal static class PromptPatterns
	{
		private static readonly System.Text.RegularExpressions.Regex promptRegex;
		
		static PromptPatterns()
		{
			PromptPatterns.promptRegex = new System.Text.RegularExpressions.Regex(BuildAlternation(new System.Collections.Generic.List<string>
			{
				"[^@]+@[^:]+:(?<VAR>.*)[$#>] ?",
				"[^@]+@[^ ]+\\ (?<VAR>.*)[$#>] ?"
			}));
		}

		private static string BuildAlternation(System.Collections.Generic.List<string> patterns)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder ();
			for (int i = 0; i < patterns.Count; i++)
			{
				if (i > 0)
				{
					stringBuilder.Append ('|');
				}
				stringBuilder.Append(lvfcm.rrtbw("({0})", patterns[i]));
			}
			// The whole alternation is anchored with "$", so the prompt has to end the text.
			return lvfcm.rrtbw("({0})$", stringBuilder.ToString());
		}

		public static string zkupf(string text)
		{
			System.Text.RegularExpressions.Match match = PromptPatterns.promptRegex.Match(text);
			System.Text.RegularExpressions.Group group = match.Groups["VAR"];
			if (match.Success)
			{
				if (group.Success)
				{
					// For "user@host:~/dir$ " the VAR group is "~/dir", the prefix is "user@host:"
					// and the suffix is "$ ". Both are escaped and joined by ".*", so the result
					// matches any directory between them.
					string prefix = text.Substring(0, group.Index);
					string suffix = text.Substring(group.Index + group.Length);
					return lvfcm.rrtbw("regex:{0}.*{1}", System.Text.RegularExpressions.Regex.Escape(prefix), System.Text.RegularExpressions.Regex.Escape(suffix));
				}
			}
			return "string:" + text;
		}
	}
}
