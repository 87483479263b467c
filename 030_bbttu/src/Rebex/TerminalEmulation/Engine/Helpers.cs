using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Rebex.TerminalEmulation
{
	/// <summary>Font changes used to show text attributes.</summary>
	[Flags]
	internal enum FontVariation
	{
		None = 0,
		Bold = 1,
		Italic = 2,
		Underline = 4,
	}

	/// <summary>Behaviour switches the remote side or the options can force.</summary>
	[Flags]
	internal enum RemoteControlFlags
	{
		None = 0,
		AndroidCrSendAsCrLf = 1,
		DosCrSendAsCrAlone = 2,
		CursorKeyModeApplicationOverride = 4,
		ForceVt52 = 8,
		AlwaysUseVt52CursorControl = 16,
		SgrColorsPersistenceOverride = 32,
	}

	[Flags]
	internal enum TerminalMouseButtons
	{
		None = 0,
		Left = 1,
		Middle = 2,
		Right = 4,
	}

	[Flags]
	internal enum TerminalMouseEvents
	{
		None = 0,
		Press = 1,
		Release = 2,
		Move = 4,
	}

	/// <summary>Mouse reporting requested by the remote side; 0 means off.</summary>
	[Flags]
	internal enum MouseTrackingMode
	{
		None = 0,
		Normal = 1,
		Highlight = 2,
		ButtonEvent = 4,
		AnyEvent = 8,
	}

	/// <summary>What kind of connection a shell channel runs over.</summary>
	internal enum ChannelKind
	{
		Generic = 0,
	}

	/// <summary>Which part of the terminal a capture covers.</summary>
	internal enum CaptureScope
	{
		Screen = 0,
		ScreenAndHistory = 1,
	}

	/// <summary>Marks members that are security-safe-critical where the platform has that notion.</summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property, Inherited = false)]
	internal sealed class ConditionalSecuritySafeCriticalAttribute : Attribute
	{
	}

	internal static class ArgumentErrors
	{
		public static ArgumentOutOfRangeException OutOfRange(string paramName, object actualValue, string message)
		{
			return new ArgumentOutOfRangeException(paramName, actualValue, message);
		}
	}

	internal static class FileUtil
	{
		public static Stream Create(string path)
		{
			return File.Create(path);
		}
	}

	internal static class StringUtil
	{
		public static string Format(string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}
	}

	internal static class StringBuilderHelper
	{
		public static StringBuilder AppendFormat(StringBuilder sb, string format, params object[] args)
		{
			return sb.AppendFormat(CultureInfo.InvariantCulture, format, args);
		}
	}

	internal static class ScriptStringHelper
	{
		/// <summary>Makes a text match itself literally when used as a regular expression.</summary>
		public static string EscapeRegexSpecialCharacters(string text)
		{
			return Regex.Escape(text);
		}
	}

	internal static class MaskHelper
	{
		/// <summary>
		/// Turns a wildcard mask (* any run of characters, ? one character) into a regular
		/// expression; atEnd anchors it at the end of the text, whole at both ends.
		/// </summary>
		public static Regex MaskToRegex(string mask, bool atEnd, bool ignoreCase, bool whole)
		{
			StringBuilder pattern = new StringBuilder();
			if (whole)
			{
				pattern.Append('^');
			}
			foreach (char ch in mask)
			{
				if (ch == '*')
				{
					pattern.Append(".*");
				}
				else if (ch == '?')
				{
					pattern.Append('.');
				}
				else
				{
					pattern.Append(Regex.Escape(ch.ToString()));
				}
			}
			if (atEnd || whole)
			{
				pattern.Append('$');
			}
			return new Regex(pattern.ToString(), ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
		}
	}

	/// <summary>
	/// The colours of the 256 palette indices: 16 ANSI colours, a 6x6x6 colour cube and 24 greys.
	/// </summary>
	public sealed class TerminalPalette
	{
		private static readonly int[] AnsiColors =
		{
			0x000000, 0xAA0000, 0x00AA00, 0xAA5500, 0x0000AA, 0xAA00AA, 0x00AAAA, 0xAAAAAA,
			0x555555, 0xFF5555, 0x55FF55, 0xFFFF55, 0x5555FF, 0xFF55FF, 0x55FFFF, 0xFFFFFF,
		};

		private readonly Color[] colors = new Color[256];

		/// <summary>The standard ANSI palette.</summary>
		public static TerminalPalette Ansi => new TerminalPalette();

		public TerminalPalette()
		{
			for (int i = 0; i < 16; i++)
			{
				colors[i] = Color.FromArgb(255, Color.FromArgb(AnsiColors[i]));
			}
			int[] levels = { 0, 95, 135, 175, 215, 255 };
			for (int i = 0; i < 216; i++)
			{
				colors[16 + i] = Color.FromArgb(levels[i / 36], levels[i / 6 % 6], levels[i % 6]);
			}
			for (int i = 0; i < 24; i++)
			{
				int level = 8 + i * 10;
				colors[232 + i] = Color.FromArgb(level, level, level);
			}
		}

		public Color GetColor(int index)
		{
			return colors[index & 0xFF];
		}
	}
}
