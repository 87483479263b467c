/*
 * Decides whether text received from the terminal ends with one of a set of configured prompts,
 * where the prompt may be followed only by line breaks and characters that an InputCharFilter
 * built from the terminal options accepts. Create returns null when no prompts are given, so
 * callers treat null as having no matcher.
 */
using System;

namespace Rebex.TerminalEmulation.Internal
{
	internal class QuestionPromptMatcher
	{
		private readonly string[] prompts;

		private readonly InputCharFilter filter;

		public static QuestionPromptMatcher Create(Rebex.TerminalEmulation.TerminalOptions options, string[] alternativeQuestionPrompt)
		{
			if (alternativeQuestionPrompt != null && alternativeQuestionPrompt.Length != 0)
			{
				return new QuestionPromptMatcher(options, alternativeQuestionPrompt);
			}
			return null;
		}

		private QuestionPromptMatcher(Rebex.TerminalEmulation.TerminalOptions options, string[] alternativeQuestionPrompt)
		{
			filter = new InputCharFilter(options);
			prompts = new string[alternativeQuestionPrompt.Length];
			for (int i = 0; i < prompts.Length; i++)
			{
				prompts[i] = alternativeQuestionPrompt[i];
			}
		}

		public bool IsMatch(string value)
		{
			for (int i = 0; i < prompts.Length; i++)
			{
				string text = prompts[i];
				// Only the last occurrence of each prompt is tested; if the text after it fails
				// the check, earlier occurrences are not tried.
				int num = value.LastIndexOf(text);
				if (num < 0)
				{
					continue;
				}
				// Reset before each scan so an earlier candidate's scan has no effect on this one.
				filter.Reset();
				bool matched = true;
				// With the prompt "? " and the value "Continue? \r\n", the tail is just "\r\n",
				// which is skipped, so it matches; an empty tail also matches.
				for (int j = num + text.Length; j < value.Length; j++)
				{
					if (value[j] != '\r' && value[j] != '\n' && !filter.Accept(value[j]))
					{
						matched = false;
						break;
					}
				}
				if (matched)
				{
					return true;
				}
			}
			return false;
		}
	}
}
