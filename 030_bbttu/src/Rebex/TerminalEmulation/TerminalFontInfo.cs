using System;
using System.Drawing;

using Rebex.TerminalEmulation.Providers;

namespace Rebex.TerminalEmulation {
	/// <summary>
	/// Provides information about the font.
	/// </summary>
	public class TerminalFontInfo {
		FontFamily family;
		float fontSize;
		Size extraSize;
		Point charPosition;
		TerminalFontStyles styles;
		bool bold;

		/// <summary>
		/// Initializes new instance of <see cref="TerminalFontInfo"/> class.
		/// </summary>
		public TerminalFontInfo() {
			this.family = FontFamily.GenericMonospace;
            this.FontSize = 10;
			// Both the italic and bold rendering styles are enabled by default, while the Bold
			// property starts as false.
			this.Styles = TerminalFontStyles.Italic | TerminalFontStyles.Bold;
		}

		internal TerminalFontInfo(FontFamily family, float fontSize) : this() {
			this.family = family;
			this.FontSize = fontSize;
		}

		/// <summary>
		/// Gets or sets family name of the font.
		/// </summary>
		public string FamilyName {
			get { return this.family.Name; }
			set {
				// A null name resets the family to the generic monospace family instead of
				// throwing.
				if (value == null)
					this.family = FontFamily.GenericMonospace;
				else {
					FontFamily family = bbttu.GdiGlyphFont.wzhmm(value);
					if (family == null)
						throw new ArgumentException("Font family not found.", "value");
					this.family = family;
				}
			}
		}
		/// <summary>
		/// Gets or sets a <see cref="FontFamily"/> of the font.
		/// </summary>
		public FontFamily Family {
			get { return this.family; }
			set {
				if (value == null)
					this.family = FontFamily.GenericMonospace;
				else {
					if (!TerminalFont.IsSupportedFamily(value))
						throw new ArgumentException("Unsupported font family.", "value");
					this.family = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a size of the font.
		/// </summary>
		public float FontSize {
			get { return this.fontSize; }
			set { this.fontSize = value; }
		}
		/// <summary>
		/// Gets or sets a custom inclusive size of single character within cell.
		/// </summary>
		public Size ExtraSize {
			get { return this.extraSize; }
			set { this.extraSize = value; }
		}
		/// <summary>
		/// Gets or sets a custom top left cell corner offset for first character within cell.
		/// </summary>
		public Point CharacterPosition {
			get { return this.charPosition; }
			set { this.charPosition = value; }
		}

		/// <summary>
		/// Gets or sets a value specifying how to render the character within cell.
		/// </summary>
		public TerminalFontStyles Styles {
			get { return this.styles; }
			set { this.styles = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether <see cref="FontStyle.Bold"/> style should be applied.
		/// </summary>
		public bool Bold {
			get { return this.bold; }
			set { this.bold = value; }
		}

		internal void GetRecognizedVariant(out SizeF extra, out SizeF pen, out Point position) {
			extra = new SizeF(this.ExtraSize.Width, this.ExtraSize.Height);
			Point posInternal = this.CharacterPosition;
			// The single-pass loop lets break jump past the remaining adjustments to the shared
			// exit.
			do {
				pen = new SizeF(1f, 1f);

				// Off Windows the loop exits at once, so the pen stays 1 by 1, the extra size is
				// not shrunk and the position is left unadjusted.
				if (!PlatformServices.IsWindows)
					break;

				// The name is lowercased with the invariant culture so the matches do not depend
				// on the current locale.
				string name = this.FamilyName.ToLower(System.Globalization.CultureInfo.InvariantCulture);
				switch (name) {
					case "lucida console":
						// When the Bold style is enabled for Lucida Console, the offset and pen
						// changes are skipped, but the half-pixel shrink below still applies.
						if ((this.Styles & TerminalFontStyles.Bold) != 0)
							break;

						if (this.FontSize < 10)
							posInternal.X += 1;

						// The blend factor rises from 0 at size 4 to 1 at size 19 and is clamped
						// outside that range; at size 10 it is 0.4, giving a pen width of 0.92.
						float f = (float)Math.Max(0, Math.Min(1, (this.FontSize - 4.0f) / (8.0f + 7.0f)));
						pen.Width = 1f - f + f * 0.8f;

						break;
					case "consolas":
						if (this.FontSize < 10)
							posInternal.X += 1;

						break;
					case "cascadia code":
					case "cascadia code light":
					case "cascadia code semilight":
					case "cascadia code semibold":
					case "cascadia mono":
					case "cascadia mono light":
					case "cascadia mono semilight":
					case "cascadia mono semibold":
						// Cascadia families have the vertical offset overwritten with -2,
						// replacing any CharacterPosition.Y the user set.
						posInternal.Y = -2;
						break;
				}

				// On Windows every family, including unlisted ones, gets half a pixel less extra
				// width and height.
				extra.Width -= 0.5f;
				extra.Height -= 0.5f;
			} while (false);
			position = posInternal;
		}
	}
}
