using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

// ========================= General ========================

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Defines terminal options used for configuring VirtualTerminalBase&lt;S, T, A&gt; class.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class TerminalOptions : ICloneable
	{
		string answerback;
		string remoteCommand;
		int? rows;
		int? columns;

		bool localEcho;
		NewLineSequence newLineSequence;
		BackspaceSequence backspaceSequence;
		CursorKeyMode cursorKeyMode;
		bool ignoreCursorKeyModeChange;
		HomeEndKeysMode homeEndKeysMode;
		FunctionKeysMode functionKeysMode;
		bool telnetEscapesCarriageReturn;
		TerminalType terminalType;

		bool implicitCarriageReturnInLinefeed;
		bool forceNondestructiveBackspace;
		bool ignoreSubstituteCharacter;
		bool persistColorsOnSgr;
		ColorScheme colorScheme;
		int[] colorIndices;
		int colorRevision;
		Hashtable keyMappings;
		BreakSequence breakSequence;

		/// <summary>
		/// Initialize new instance of the <see cref="TerminalOptions"/> class.
		/// </summary>
		public TerminalOptions()
		{
			Encoding = EncodingTools.GetEncoding("iso-8859-1");
			AutoWrapMode = AutoWrapMode.On;
			CursorKeyMode = CursorKeyMode.Normal;
			WaitForCloseConfirmation = false;
		}


		#region ICloneable

		object ICloneable.Clone()
		{
			return Clone();
		}


		/// <summary>
		/// Clones the instance.
		/// </summary>
		public TerminalOptions Clone()
		{
			// MemberwiseClone copies every field, so reference fields start out shared with the
			// source. The lines below then give the clone its own mutable state.
			TerminalOptions clone = (TerminalOptions)MemberwiseClone();

			// A clone always starts mutable, even when the source is frozen, so callers can edit
			// it before it is frozen again.
			clone.immutable = false;

			clone.encodingName = encodingName;
			// The getter runs, not the field, so a lazily created encoding is built first and then
			// copied. This means the source always has an encoding after Clone, never a null one.
			clone.encoding = (Encoding)Encoding.Clone();
			// The palette indices and key mappings are copied so that SetColorIndex or
			// SetKeyMapping on one instance does not change the other. Null stays null, and the
			// defaults are filled in lazily later.
			clone.colorIndices = (colorIndices == null) ? null : (int[])colorIndices.Clone();
			clone.keyMappings = (keyMappings == null) ? null : (Hashtable)keyMappings.Clone();

			return clone;
		}

		/// <summary>
		/// Freezes the options for one session. The first call marks this instance read-only and
		/// hands it back. A second call returns a fresh clone instead, because that instance is
		/// already frozen and owned by another session, and the clone is what gets frozen later.
		/// </summary>
		internal TerminalOptions MarkImmutable()
		{
			if (!immutable) {
				immutable = true;
				return this;
			}
			return Clone();
		}

		#endregion

		#region Public options

		/// <summary>
		/// Gets or sets a value that indicates whether ITerminal.Unbind waits for channel close confirmation.
		/// </summary>
		[Description("Gets or sets a value that indicates whether ITerminal.Unbind waits for channel close confirmation.")]
		[DefaultValue(false)]
		public bool WaitForCloseConfirmation
		{
			get { return waitForCloseConfirmation; }
			set { waitForCloseConfirmation = value; }
		}


		/// <summary>
		/// Gets or sets the terminal name.
		/// </summary>
		[Description("Gets or sets the terminal name.")]
		[DefaultValue(DefaultTerminalName)]
		public string TerminalName
		{
			get
			{
				return terminalName;
			}
			set
			{
				if (value == null) throw new ArgumentNullException("value");
				terminalName = value;
			}
		}


		/// <summary>
		/// Gets or sets the Answerback message.
		/// </summary>
		[Description("Gets or sets the Answerback message.")]
		[DefaultValue(null)]
		public string Answerback
		{
			get
			{
				return answerback;
			}
			set
			{
				answerback = value;
			}
		}

		/// <summary>
		/// Gets or sets the remote command to execute. (Only applies to Ssh.StartScripting(TerminalOptions) and Ssh.StartVirtualTerminal(TerminalOptions) methods.
		/// </summary>
		[Description("Gets or sets the remote command to execute. (Only applies to Ssh.StartScripting(TerminalOptions) and Ssh.StartVirtualTerminal(TerminalOptions) methods.")]
		[DefaultValue(null)]
		public string RemoteCommand
		{
			get
			{
				return remoteCommand;
			}
			set
			{
				remoteCommand = value;
			}
		}


		/// <summary>
		/// Gets or sets the number of character rows. (Only applies to Ssh.StartScripting(TerminalOptions) and Ssh.StartVirtualTerminal(TerminalOptions) methods.
		/// </summary>
		[Description("Gets or sets the number of character rows. (Only applies to Ssh.StartScripting(TerminalOptions) and Ssh.StartVirtualTerminal(TerminalOptions) methods.")]
		[DefaultValue(null)]
		public int? Rows
		{
			get
			{
				return rows;
			}
			set
			{
				// Rows is checked together with a fixed column count of 80. A null value is
				// checked as 50 rows, so clearing the property never throws.
				VirtualTerminal.AssertValidScreenSize(80, value ?? 50);
				rows = value;
			}
		}


		/// <summary>
		/// Gets or sets the number of character columns. (Only applies to Ssh.StartScripting(TerminalOptions) and Ssh.StartVirtualTerminal(TerminalOptions) methods.
		/// </summary>
		[Description("Gets or sets the number of character columns. (Only applies to Ssh.StartScripting(TerminalOptions) and Ssh.StartVirtualTerminal(TerminalOptions) methods.")]
		[DefaultValue(null)]
		public int? Columns
		{
			get
			{
				return columns;
			}
			set
			{
				// Columns is checked together with a fixed row count of 50. A null value is
				// checked as 80 columns.
				VirtualTerminal.AssertValidScreenSize(value ?? 80, 50);
				columns = value;
			}
		}


		/// <summary>
		/// Gets or sets the terminal type.
		/// </summary>
		[Description("Gets or sets the terminal type.")]
		[DefaultValue(DefaultTerminalType)]
		public TerminalType TerminalType
		{
			get
			{
				return terminalType;
			}
			set
			{
				terminalType = value;
			}
		}


		/// <summary>
		/// Gets or sets the encoding.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Encoding Encoding
		{
			// The encoding is created on demand. The field is not serialized, so after
			// deserialization it is rebuilt from the stored WebName. If no name was stored, the
			// library default is used.
			get
			{
				if (encoding == null) {
					string name = encodingName;
					if (name != null) {
						encoding = EncodingTools.GetEncoding(name);
					} else {
						encoding = EncodingTools.Default;
					}
				}
				return encoding;
			}
			set
			{
				if (value == null) throw new ArgumentNullException("value");

				// Assigning the same instance again returns early. This keeps the cached mapping
				// data, which only depends on the encoding.
				if (encoding == value)
					return;

				encodingName = value.WebName;
				encoding = value;
				// Both caches are derived from the encoding and must be rebuilt after it changes.
				utf8 = null;

				wideCharMap = null;
			}
		}

		/// <summary>
		/// Gets or sets the auto wrap mode value - defines the behavior of a character received when the cursor is at the last column.
		/// </summary>
		[Description("Gets or sets the auto wrap mode value - defines the behavior of a character received when the cursor is at the last column.")]
		[DefaultValue(DefaultAutoWrapMode)]
		public AutoWrapMode AutoWrapMode
		{
			get { return autoWrapMode; }
			set
			{
				autoWrapMode = value;

				// Changing AutoWrapMode also sets the CR-sending flags. No mode here is the Android
				// one, so its CR LF flag is cleared; Dos sets the flag to send CR alone.
				SetFlag(RemoteControlFlags.AndroidCrSendAsCrLf, false);

				SetFlag(RemoteControlFlags.DosCrSendAsCrAlone, value == AutoWrapMode.Dos);
			}
		}

		/// <summary>
		/// Gets or sets the backspace wrap mode value - defines the behavior of backspace when the cursor is at the first column.
		/// </summary>
		[Description("Gets or sets the backspace wrap mode value - defines the behavior of backspace when the cursor is at the first column.")]
		[DefaultValue(DefaultAutoWrapMode)]
		public AutoWrapMode BackspaceWrapMode
		{
			get { return backspaceWrapMode; }
			set { backspaceWrapMode = value; }
		}

		/// <summary>
		/// Gets or sets which break sequence to use - defines the behavior of the SendBreak method.
		/// </summary>
		[Description("Gets or sets which break sequence to use - defines the behavior of the SendBreak method.")]
		[DefaultValue(DefaultBreakSequence)]
		public BreakSequence BreakSequence
		{
			get { return breakSequence; }
			set { breakSequence = value; }
		}

		/// <summary>
		/// Color scheme.
		/// </summary>
		[Description("Color scheme.")]
		[DefaultValue(DefaultColorScheme)]
		public ColorScheme ColorScheme
		{
			get
			{
				return colorScheme;
			}
			set
			{
				if (colorScheme == value)
					return;
				colorScheme = value;
				// The revision number increases on every real change, so code that caches resolved
				// colors can tell its cache is stale. Assigning the same value leaves it
				// unchanged.
				colorRevision++;
			}
		}

		/// <summary>
		/// Sets a palette color index for the given scheme color.
		/// Values are in range 0-255.
		/// </summary>
		public void SetColorIndex(SchemeColorName color, int paletteIndex)
		{
			// The default indices are copied before use, so writes never alter the shared static
			// array.
			if (colorIndices == null) {
				colorIndices = (int[])DefaultColorIndices.Clone();
			}
			int i = (int)color;
			if (i < 0 || i >= colorIndices.Length) {
				throw ArgumentErrors.OutOfRange("color", color, "Argument is out of range of valid values.");
			}
			// Palette indices are limited to 0-255.
			if (paletteIndex < 0 || paletteIndex >= 256) {
				throw ArgumentErrors.OutOfRange("paletteIndex", paletteIndex, "Argument is out of range of valid values.");
			}
			colorIndices[i] = paletteIndex;
			colorRevision++;
		}

		/// <summary>
		/// Gets a palette color index for the given scheme color.
		/// </summary>
		public int GetColorIndex(SchemeColorName color)
		{
			// Even a plain read materializes the indices array. A clone made afterwards therefore
			// copies a filled-in array.
			if (colorIndices == null) {
				colorIndices = (int[])DefaultColorIndices.Clone();
			}
			int i = (int)color;
			if (i < 0 || i >= colorIndices.Length) {
				throw ArgumentErrors.OutOfRange("color", color, "Argument is out of range of valid values.");
			}
			return colorIndices[i];
		}

		internal int ColorRevision
		{
			get { return colorRevision; }
		}

		internal FontVariation GetFontVariation(bool italic, ConsoleUnderline underline, bool bold, bool blink)
		{
			FontVariation variation = FontVariation.None;
			if (italic) variation |= FontVariation.Italic;
			if (underline != ConsoleUnderline.None) variation |= FontVariation.Underline;
			if (bold) variation |= FontVariation.Bold;
			// Blinking text is shown through font changes picked by the BlinkingText flags. These
			// are ORed on top of the attributes the text already has.
			if (blink) {
				if ((BlinkingText & BlinkingText.Italic) == BlinkingText.Italic) variation |= FontVariation.Italic;
				if ((BlinkingText & BlinkingText.Bold) == BlinkingText.Bold) variation |= FontVariation.Bold;
				if ((BlinkingText & BlinkingText.Underline) == BlinkingText.Underline) variation |= FontVariation.Underline;
			}
			return variation;
		}

		internal void GetColorIndices(TerminalPalette palette, bool italic, ConsoleUnderline underline, bool bold, bool blink, out int foreground, out int background)
		{
			background = 0;
			foreground = 0;

			FontVariation variation;
			ResolveColorIndices(palette, italic, underline, bold, blink, ref foreground, ref background, out variation);
		}

		/// <summary>
		/// Maps text attributes to foreground and background palette indices and to a font
		/// variation. The incoming foreground and background are read only to decide light-on-dark
		/// or dark-on-light. After that they are overwritten.
		/// </summary>
		internal void ResolveColorIndices(TerminalPalette palette, bool italic, ConsoleUnderline underline, bool bold, bool blink, ref int foreground, ref int background, out FontVariation variation)
		{
			// These are weighted sums of R, G and B used to compare the brightness of two colors.
			// For example, white (255,255,255) gives 255*310 = 79050 and black gives 0.
			const int luminanceFactorR = 100, luminanceFactorG = 120, luminanceFactorB = 90;

			if (colorIndices == null) {
				colorIndices = (int[])DefaultColorIndices.Clone();
			}

			variation = GetFontVariation(italic, underline, bold, blink);

			Color front = palette.GetColor(foreground);
			Color back = palette.GetColor(background);
			// This is true when the foreground is darker than the background. Example: black text
			// on white gives 0 < 79050. In that case the chosen indices are swapped at the end, so
			// the scheme's colors keep the same light-or-dark contrast.
			bool isWhiteOverBlack =
				(front.R * luminanceFactorR + front.G * luminanceFactorG + front.B * luminanceFactorB) <
				(back.R * luminanceFactorR + back.G * luminanceFactorG + back.B * luminanceFactorB);

			// With the Custom scheme, slots come from colorIndices. Slot 0 is the background, 1 is
			// normal text, 4 is italic, 5 and 6 are single and double underline, and 2 is bold.
			// Later assignments win, so bold overrides underline, and underline overrides italic.
			if (colorScheme == ColorScheme.Custom) {
				background = colorIndices[0];

				foreground = colorIndices[1];
				if (italic) foreground = colorIndices[4];
				if (underline == ConsoleUnderline.Single) foreground = colorIndices[5];
				else if (underline == ConsoleUnderline.Double) foreground = colorIndices[6];
				if (bold) foreground = colorIndices[2];
			} else {
				// Every other scheme uses fixed indices. Background is 0, and foreground is 15 for
				// any emphasized text or 7 for plain text.
				background = 0;
				if (italic || underline != ConsoleUnderline.None || bold) {
					foreground = 15;
				} else {
					foreground = 7;
				}
			}

			if (isWhiteOverBlack) {
				int t = foreground; foreground = background; background = t;
			}
		}

		internal void ClearKeyMappings()
		{
			if (keyMappings != null) {
				keyMappings.Clear();
			}
		}

		internal void SetKeyMapping(ConsoleKey key, ConsoleModifiers modifiers, string sequence)
		{
			if (keyMappings == null) {
				keyMappings = new Hashtable();
			}
			// A null sequence removes the mapping rather than storing null. This keeps
			// GetKeyMapping returning null for unmapped keys.
			if (sequence != null) {
				keyMappings[GetKeyMappingKey(key, modifiers)] = sequence;
			} else {
				keyMappings.Remove(GetKeyMappingKey(key, modifiers));
			}
		}

		internal string GetKeyMapping(ConsoleKey key, ConsoleModifiers modifiers)
		{
			if (keyMappings == null) {
				return null;
			}
			return keyMappings[GetKeyMappingKey(key, modifiers)] as string;
		}

		int GetKeyMappingKey(ConsoleKey key, ConsoleModifiers modifiers)
		{
			int keyValue = (int)key;
			int modifiersValue = (int)modifiers;
			// Packs key and modifiers into one int. The key is shifted left 3 bits and the
			// modifier flags are ORed into the low bits. Example: key 65 with modifier value 2
			// gives 65<<3 | 2 = 522. Distinct pairs only stay distinct while the modifier value
			// fits in those 3 bits, that is 0-7.
			return (keyValue << 3) | modifiersValue;
		}


		/// <summary>
		/// Enables or disables local echo.
		/// </summary>
		[Description("Enables or disables local echo.")]
		[DefaultValue(false)]
		public bool LocalEcho
		{
			get
			{
				return localEcho;
			}
			set
			{
				localEcho = value;
			}
		}


		/// <summary>
		/// Gets or sets a new line sequence for outgoing data.
		/// </summary>
		[Description("Gets or sets a new line sequence for outgoing data.")]
		[DefaultValue(DefaultNewLineSequence)]
		public NewLineSequence NewLineSequence
		{
			get
			{
				return newLineSequence;
			}
			set
			{
				newLineSequence = value;
			}
		}

		/// <summary>
		/// Gets or sets a Backspace key sequence for outgoing data.
		/// </summary>
		[Description("Gets or sets a Backspace key sequence for outgoing data.")]
		[DefaultValue(BackspaceSequence.Backspace)]
		public BackspaceSequence BackspaceSequence
		{
			get
			{
				return backspaceSequence;
			}
			set
			{
				backspaceSequence = value;
			}
		}

		/// <summary>
		/// Gets or sets an initial cursor key mode.
		/// </summary>
		[Description("Gets or sets an initial cursor key mode.")]
		[DefaultValue(CursorKeyMode.Normal)]
		public CursorKeyMode CursorKeyMode
		{
			get
			{
				return cursorKeyMode;
			}
			set
			{
				cursorKeyMode = value;
				SetFlag(RemoteControlFlags.CursorKeyModeApplicationOverride, value == CursorKeyMode.Application);
			}
		}


		/// <summary>
		/// Gets or sets an ignore cursor key mode change request flag.
		/// </summary>
		[Description("Specifies whether to ignore cursor key mode change requests from the server. True to ignore cursor key mode change requests; false to allow.")]
		[DefaultValue(false)]
		public bool IgnoreCursorKeyModeChange
		{
			get
			{
				return ignoreCursorKeyModeChange;
			}
			set
			{
				ignoreCursorKeyModeChange = value;
			}
		}


		/// <summary>
		/// Gets or sets a initial Home/End keys mode.
		/// </summary>
		[Description("Gets or sets the behavior of Home and End keys. When set to HomeEndKeysMode.Standard, the actual behavior is determined by the FunctionKeysMode property.")]
		[DefaultValue(HomeEndKeysMode.Standard)]
		public HomeEndKeysMode HomeEndKeysMode
		{
			get
			{
				return homeEndKeysMode;
			}
			set
			{
				homeEndKeysMode = value;
			}
		}

		/// <summary>
		/// Gets or sets a initial FunctionKeys mode.
		/// </summary>
		[Description("Gets or sets the behavior of function keys that include F1-F20, Insert, Delete, Home, End, Page Up and Page Down. The HomeEndKeysMode takes precedence for the behavior of Home and End keys unless set to HomeEndKeysMode.Standard.")]
		[DefaultValue(FunctionKeysMode.CommonExtended)]
		public FunctionKeysMode FunctionKeysMode
		{
			get
			{
				return functionKeysMode;
			}
			set
			{
				functionKeysMode = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to escape CR character to CR NUL during send in Telnet.
		/// True to send CR as CR NUL; false to send CR alone.
		/// </summary>
		[Description("Specifies whether to escape CR character to CR NUL during send in Telnet. True to send CR as CR NUL; false to send CR alone.")]
		[DefaultValue(false)]
		public bool TelnetEscapesCarriageReturn
		{
			get
			{
				return telnetEscapesCarriageReturn;
			}
			set
			{
				telnetEscapesCarriageReturn = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a CR character is implied in any received LF.
		/// </summary>
		[Description("Gets or sets a value indicating whether a CR character is implied in any received LF.")]
		[DefaultValue(false)]
		public bool ImplicitCarriageReturnInLinefeed
		{
			get
			{
				return implicitCarriageReturnInLinefeed;
			}
			set
			{
				implicitCarriageReturnInLinefeed = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to treat the incoming destructive backspace characters (7F)
		/// as non-destructive backspace (08).
		/// True to treat destructive backspace as non-destructive, false to allow destructive backspace.
		/// </summary>
		[Description("Gets or sets a value indicating whether to treat the incoming destructive backspace characters (7F) as non-destructive backspace (08). True to treat destructive backspace as non-destructive, false to allow destructive backspace.")]
		[DefaultValue(false)]
		public bool ForceNondestructiveBackspace
		{
			get
			{
				return forceNondestructiveBackspace;
			}
			set
			{
				forceNondestructiveBackspace = value;
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether to ignore incoming substitute characters (1A)
		/// or replace them with replaced by a question mark.
		/// </summary>
		[Description("Gets or sets a value indicating whether to ignore incoming substitute characters (1A) or replace them with replaced by a question mark.")]
		[DefaultValue(false)]
		public bool IgnoreSubstituteCharacter
		{
			get
			{
				return ignoreSubstituteCharacter;
			}
			set
			{
				ignoreSubstituteCharacter = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether escape sequence of the Select Graphic Rendition
		/// also clears the color of the pen.
		/// True to persist last set color; false to reset color.
		/// </summary>
		[Description("Specifies whether escape sequence of the Select Graphic Rendition also clears the color of the pen. True to persist last set color; false to reset color.")]
		[DefaultValue(false)]
		public bool PersistColorsOnSgr
		{
			get
			{
				return persistColorsOnSgr;
			}
			set
			{
				persistColorsOnSgr = value;
			}
		}

		/// <summary>
		/// Gets or sets blinking text appearance.
		/// </summary>
		[Description("Gets or sets the blinking text appearance.")]
		[DefaultValue(DefaultBlinkingText)]
		public BlinkingText BlinkingText
		{
			get
			{
				return blinkingText;
			}
			set
			{
				blinkingText = value;
			}
		}

		/// <summary>
		/// Gets or sets the appearance of the sequence: CSI 1 m.
		/// </summary>
		[Description("Gets or sets the appearance of the sequence: CSI 1 m.")]
		[DefaultValue(DefaultSelectGraphicRendition1)]
		public SelectGraphicRendition1 SelectGraphicRendition1
		{
			get
			{
				return selectGraphicRendition1;
			}
			set
			{
				selectGraphicRendition1 = value;
			}
		}

		#endregion

		#region Internal options

		internal void SetFlag(RemoteControlFlags flag, bool value)
		{
			if (value) {
				bits |= flag;
			} else {
				bits &= ~flag;
			}
		}

		internal bool CrSendAsCrAlone
		{
			get { return (bits & RemoteControlFlags.DosCrSendAsCrAlone) != RemoteControlFlags.None; }
		}
		internal bool CrSendAsCrLf
		{
			get { return (bits & RemoteControlFlags.AndroidCrSendAsCrLf) != RemoteControlFlags.None; }
		}
		internal bool BackspaceWrapCore
		{
			get { return backspaceWrapMode != AutoWrapMode.Off; }
		}
		internal bool ApplyHomeEndDirectly
		{
			get { return homeEndKeysMode == HomeEndKeysMode.Rxvt; }
		}

		/// <summary>
		/// Matches names of the form "VT5" plus exactly one digit, in any letter case, optionally
		/// followed by a non-digit. Example: "vt52" and "VT52H" match, while "VT520" and "VT5" do
		/// not.
		/// </summary>
		bool IsVt5xTerminalName(string name)
		{
			int length = name.Length;
			const int MatchHeaderLength = 4;
			if (length < MatchHeaderLength || !name.StartsWith("VT5", StringComparison.OrdinalIgnoreCase) || !(char.IsNumber(name, 3))) {
				return false;
			}
			if (name.Length == MatchHeaderLength) {
				return true;
			}
			return !char.IsNumber(name, 4);
		}

		/// <summary>
		/// Returns true if the terminal is to behave as a VT52 terminal.
		/// </summary>
		internal bool IsVt52Compatible
		{
			get
			{
				// The ForceVt52 flag or an explicit VT52 type always wins. Only the Ansi type
				// falls back to checking the name.
				if ((bits & RemoteControlFlags.ForceVt52) != 0 || terminalType == TerminalType.VT52) {
					return true;
				}
				if (terminalType != TerminalType.Ansi) {
					return false;
				}
				return IsVt5xTerminalName(terminalName);
			}
		}

		internal bool UseVt52CursorControl
		{
			get { return ((bits & RemoteControlFlags.AlwaysUseVt52CursorControl) != 0) || FunctionKeysMode == FunctionKeysMode.VT52; }
		}
		internal bool ApplyCursorKeyModeOverride
		{
			// IgnoreCursorKeyModeChange turns off the application-mode override that CursorKeyMode
			// sets.
			get { return !ignoreCursorKeyModeChange && (bits & RemoteControlFlags.CursorKeyModeApplicationOverride) != 0; }
		}

		/// <summary>
		/// Gets a value determining whether color attributes should be preserved after next CSI m is received.
		/// </summary>
		internal bool sgrColorsPersistence
		{
			get { return ((bits & RemoteControlFlags.SgrColorsPersistenceOverride) != RemoteControlFlags.None); }
		}

		/// <summary>
		/// Gets the terminal default eol sequence.
		/// </summary>
		internal string GetDefaultEolSequence()
		{
			// Any value other than CRLF sends a bare CR.
			if (newLineSequence == NewLineSequence.CRLF) {
				return "\r\n";
			}
			return "\r";
		}

		[NonSerialized]
		Encoding encoding;
		[NonSerialized]
		Dictionary<char, int> wideCharMap;
		bool? utf8;
		/// <summary>
		/// There is one default per scheme slot used by ResolveColorIndices, seven slots in all
		/// (0-6). The length of this array sets the range of SchemeColorName values that
		/// SetColorIndex and GetColorIndex accept.
		/// </summary>
		static readonly int[] DefaultColorIndices = new int[] { 0, 7, 14, 8, 11, 9, 9 };

		string encodingName;
		/// <summary>
		/// The frozen state is not serialized, so a deserialized instance is always mutable.
		/// </summary>
		[NonSerialized]
		bool immutable;

		/// <summary>
		/// The result is cached in a nullable field. Setting Encoding resets it to null, so the
		/// next read recomputes it for the new encoding.
		/// </summary>
		internal bool IsMapped
		{
			get
			{
				if (utf8 == null) {
					utf8 = EncodingTools.IsAsciiCompatible(Encoding);
				}
				return utf8.Value;
			}
		}

		/// <summary>
		/// Converts a char back to its byte value 0-255 in the current encoding. Chars that decode
		/// to their own value, or that have no reverse entry, are returned unchanged. The table is
		/// built once for each encoding and cleared when Encoding is set.
		/// </summary>
		internal int TranslateMappedChar(char ch)
		{
			if (!IsMapped) {
				return ch;
			}
			if (wideCharMap == null) {
				wideCharMap = new Dictionary<char, int>();
				char[] chars = new char[256];
				EncodingTools.GetChars(Encoding, chars);
				for (int i = 0; i < 256; i++) {
					char ch2 = chars[i];
					// Only chars that differ from their byte value need an entry. When several
					// bytes decode to the same char, the lowest byte wins.
					if (ch2 != i && !wideCharMap.ContainsKey(ch2)) {
						wideCharMap.Add(ch2, i);
					}
				}
			}
			int ch3;
			if (wideCharMap.TryGetValue(ch, out ch3)) {
				return ch3;
			}
			return ch;
		}

		#endregion

		#region Private options

		RemoteControlFlags bits;

		const bool DefaultRequestReverseColors = false;

		const string DefaultTerminalName = "xterm";
		const TerminalType DefaultTerminalType = TerminalType.Ansi;

		const AutoWrapMode DefaultAutoWrapMode = AutoWrapMode.On;
		const AutoWrapMode DefaultBackspaceWrapMode = AutoWrapMode.On;
		const NewLineSequence DefaultNewLineSequence = NewLineSequence.CR;
		const BackspaceSequence DefaultBackspaceSequence = BackspaceSequence.Backspace;

		const CursorKeyMode DefaultCursorKeyMode = CursorKeyMode.Normal;
		const bool DefaultIgnoreCursorKeyModeChange = false;

		const HomeEndKeysMode DefaultHomeEndKeysMode = HomeEndKeysMode.Standard;
		const FunctionKeysMode DefaultFunctionKeysMode = FunctionKeysMode.CommonExtended;

		const bool DefaultTelnetEscapesCarriageReturn = false;
		const bool DefaultImplicitCarriageReturnInLinefeed = false;
		const bool DefaultForceNondestructiveBackspace = false;
		const bool DefaultIgnoreSubstituteCharacter = false;
		const bool DefaultPersistColorsOnSgr = false;

		const BlinkingText DefaultBlinkingText = BlinkingText.LightBackColor;
		const SelectGraphicRendition1 DefaultSelectGraphicRendition1 = SelectGraphicRendition1.LightColor | SelectGraphicRendition1.Bold;
		const bool DefaultSelectGraphicRenditionResetsColor = false;

		const ColorScheme DefaultColorScheme = ColorScheme.Color;

		const BreakSequence DefaultBreakSequence = BreakSequence.Default;

		bool waitForCloseConfirmation;
		string terminalName = DefaultTerminalName;
		AutoWrapMode autoWrapMode = DefaultAutoWrapMode;
		AutoWrapMode backspaceWrapMode = DefaultBackspaceWrapMode;
		BlinkingText blinkingText = DefaultBlinkingText;
		SelectGraphicRendition1 selectGraphicRendition1 = DefaultSelectGraphicRendition1;

		#endregion
	}
}
