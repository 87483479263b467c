/*
 * Tracks whether a tree of terminal script events is satisfied by the state of a virtual console.
 * akzuk owns the root geath node, the console, the optional prompt regex, the ScriptMatch result
 * and two timing counters. It validates the event tree before wrapping it, and collects sorted
 * delay and stable-duration values so a caller can ask how long to wait. geath mirrors each
 * ScriptEvent, wraps its children on demand and combines them with AND, OR or NOT; leaves check
 * text, regex, prompt, cursor, line, page, timing or block conditions. Block leaves keep their own
 * copy of screen rows: oelmy patches it one character at a time and uexkh resizes it, so later
 * evaluations rescan only the row written last.
 */
namespace bbttu {
using System;

/// <summary>
/// One node of the evaluation tree, built around a ScriptEvent and the shared akzuk context.
/// Composite kinds (axroa, gerkv, pepxk) hold no state of their own and delegate to their children.
/// Leaf kinds keep a sticky match flag, the position of the last written character and, for hmwsg
/// and cofna, a row buffer. Each evaluation through etnzn reports its outcome to the context's
/// ScriptMatch.
/// </summary>
internal class geath {
    readonly akzuk info; // reference to the script context info
    System.Text.StringBuilder[ ] lines; // content of the console control
    System.Drawing.Rectangle eventArea; // rectangle containing the left top and right bottom corners which define the boundaries of the script event area.
    System.Drawing.Rectangle consoleArea; // the area on which the console is going to perfom its scripting operations. 
    System.Drawing.Point lastChar; // location of last modified characater
    bool fullScan; // true until the whole event area has been searched once
    /// <summary>
    /// Sentinel (-1,-1) meaning no character has been recorded yet. It starts in lastChar, so fibgg
    /// returns null until oelmy has stored a real position inside the event area.
    /// </summary>
    readonly System.Drawing.Point noPosition;

    /// <summary>
    /// Row of the last character passed to oelmy, in console coordinates rather than buffer
    /// coordinates. The block search uses it as the reported Y after an incremental hit.
    /// </summary>
    public int ftrfg { get { return lastChar.Y; } }

   public Rebex.TerminalEmulation.ScriptEvent tbsdf { get; private set; } // reference to the script event

    /// <summary>
    /// gets the type of the script event
    /// </summary>
    public uwgdd dvorh { get { return tbsdf.lqocp; } }

    /// <summary> 
    /// reference to virtual console
    /// </summary>
    LegacyTerminalConsole VirtualConsole { get { return info.ogziq; } }

    geath first; // Local copy of first operation
    /// <summary>
    /// Wraps the event's bjaev child on first access and caches the wrapper, so its match flag,
    /// buffer and lastChar persist across evaluations. Returns null when the event has no such
    /// child.
    /// </summary>
    public geath cever {
        get {
            if (first == null && tbsdf.bjaev != null)
                first = new geath(tbsdf.bjaev, info);
            return first;
        }
    }

    geath second; // Local copy of second operation
    /// <summary>
    /// Same lazy caching for the mzgfp child; stays null for pepxk and for leaves, which is why
    /// rcvjj checks for null before recursing.
    /// </summary>
    public geath kczwu {
        get {
            if (second == null && tbsdf.mzgfp != null)
                second = new geath(tbsdf.mzgfp, info);
            return second;
        }
    }

    /// <summary>
    /// Only leaves store a value here. Once set to true by FindText, by rcvjj or by the page check,
    /// nothing in this class resets it to false, so those matches stay in effect on later
    /// evaluations.
    /// </summary>
    bool isMatch; // backing variable for IsMatch property

    /// <summary>
    /// gets or sets whether this script event condition is in match.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">
    /// Condition operations do not maintain IsMatch property! Use one of leaf operations.
    /// </exception>
    public bool wycas {
        // Composite results are recomputed from the children on each read rather than stored. For
        // example, an axroa node whose children hold true and false reads false, and a pepxk node
        // over a false child reads true.
        get {
            // query value
            switch (tbsdf.lqocp) {
                case uwgdd.axroa:
                    // logical AND: sub-events must be in match
                    return cever.wycas & kczwu.wycas;

                case uwgdd.gerkv:
                    // logical OR: at least one sub-event must be in match
                    return cever.wycas | kczwu.wycas;

                case uwgdd.pepxk:
                    // logical NOT: sub event must not be in match
                    return !cever.wycas;

                default:
                    return isMatch;
            }
        }
        // Composite kinds throw, because their value is derived from the children; every other
        // kind just stores the flag.
        set {
            // set value
            switch (tbsdf.lqocp) {
                case uwgdd.axroa:
                case uwgdd.gerkv:
                case uwgdd.pepxk:
                    throw new System.InvalidOperationException("Cannot set IsMatch on operation ScriptEvent.");
            }
            isMatch = value;
        }
    }

    /// <summary>
    /// Sets lastChar and fullScan first, then fills the row buffer for block kinds, then sets
    /// consoleArea and eventArea. The buffer has to be filled before eventArea is computed, because
    /// the hmwsg case writes the console size into the event's vcypp, and that size decides whether
    /// eventArea is set at all.
    /// </summary>
    public geath(Rebex.TerminalEmulation.ScriptEvent scriptEvent, akzuk scriptInfo) {
        this.tbsdf = scriptEvent;
        this.info = scriptInfo;

        noPosition = new System.Drawing.Point(-1, -1);
        lastChar = noPosition;
        // set area and console
        fullScan = true;
        // hmwsg buffers the whole console, one StringBuilder per console row and rpwkl characters
        // wide. cofna buffers only its own block, vcypp.Height rows read from hypod with
        // vcypp.Width characters each. Other kinds get no buffer, so lines stays null.
        switch (dvorh) {
            case uwgdd.hmwsg:
                lines = new System.Text.StringBuilder[VirtualConsole.ivuvq];
                FillLines(0, new System.Drawing.Point(0, 0), VirtualConsole.rpwkl);
                // Writes the console size back into the shared ScriptEvent, so the eventArea check
                // below sees a non-empty size and covers the whole screen.
                scriptEvent.vcypp = new System.Drawing.Size(VirtualConsole.rpwkl, VirtualConsole.ivuvq);
                break;
            case uwgdd.cofna:
                lines = new System.Text.StringBuilder[tbsdf.vcypp.Height];
                FillLines(0, tbsdf.hypod, tbsdf.vcypp.Width);
                break;
        }
        // consoleArea is set only for the kinds that later check position or area. For any other
        // kind it stays empty, so IsPositionValid and IsAreaValid return false for them, and uexkh
        // leaves them untouched.
        switch (dvorh) {
            case uwgdd.xpdxf:
            case uwgdd.hmwsg:
            case uwgdd.cofna:
            case uwgdd.ivqcb:
            case uwgdd.vgkny:
                consoleArea = new System.Drawing.Rectangle(0, 0, VirtualConsole.rpwkl, VirtualConsole.ivuvq);
                break;
        }
        // If the size is empty, eventArea stays the default empty rectangle, whose Contains
        // rejects every point, so oelmy stores nothing and fibgg returns null.
        if (scriptEvent.vcypp != System.Drawing.Size.Empty) {
            eventArea = new System.Drawing.Rectangle(scriptEvent.hypod.X, scriptEvent.hypod.Y, scriptEvent.vcypp.Width, scriptEvent.vcypp.Height);
        }
    }

    /// <summary>
    /// Reacts to a console resize. Nodes without a consoleArea return at once; only hmwsg reshapes
    /// its buffer, and every node that has a consoleArea refreshes it from the console. eventArea
    /// is not touched here: etnzn rebuilds it for hmwsg on each evaluation.
    /// </summary>
    public void uexkh(System.Drawing.Size size) {
        // nothing to update when the area is not set
        if (consoleArea.Width == 0 || consoleArea.Height == 0)
            return;
        // sync with console
        if (dvorh == uwgdd.hmwsg) {
            // The old width is taken from the first buffered row, which relies on all rows having
            // the same length, as FillLines and the padding below keep them.
            var oldLines = lines;
            int oldWidth = oldLines[0].Length;
            // Array.Copy moves the existing StringBuilder references into the new array. For
            // example, 24 old rows and a new height of 30 keep rows 0 to 23 and leave 24 to 29
            // null until FillLines runs; a new height of 20 drops rows 20 to 23.
            if (size.Height != lines.Length) {
                lines = new System.Text.StringBuilder[size.Height];
                Array.Copy(oldLines, lines, Math.Min(oldLines.Length, lines.Length));
            }
            // Every retained row is padded or cut by the same amount. Going from 80 to 100 columns
            // appends 20 spaces to each row; going from 80 to 60 removes 20 characters starting at
            // column 60.
            int diff = Math.Abs(size.Width - oldWidth);
            for (int i = 0; i < Math.Min(oldLines.Length, lines.Length); i++) {
                if (oldWidth < size.Width) {
                    // old buffer is smaller, add chars
                    lines[i].Append("".PadRight(diff));
                } else if (oldWidth > size.Width) {
                    // old buffer is bigger, remove chars
                    lines[i].Remove(size.Width, diff);
                }
            }
            // Only rows added by a taller console need fresh content. They are read from the
            // console starting at row oldLines.Length, at the console's current width.
            if (lines.Length > oldLines.Length) {
                FillLines(oldLines.Length, new System.Drawing.Point(0, 0), VirtualConsole.rpwkl);
            }
        }
        // update area
        consoleArea = new System.Drawing.Rectangle(0, 0, VirtualConsole.rpwkl, VirtualConsole.ivuvq);
    }

    /// <summary>
    /// Fills buffer rows from start to the end of the array. Entry i holds console row origin.Y +
    /// i, read from column origin.X for width characters, so a cofna block at (5,2) has entry 0
    /// read from console row 2.
    /// </summary>
    private void FillLines(int start, System.Drawing.Point origin, int width) {
        for (int i = start; i < lines.Length; i++) {
            string line = VirtualConsole.rbmhc(origin.Y + i, origin.X, width);
            lines[i] = new System.Text.StringBuilder(line);
        }
    }

    /// <summary>
    /// Forwards each written character to every child, so all leaves in the tree see the same
    /// stream. A leaf with no buffer ignores it; a block leaf updates lastChar and, if the point
    /// lies in its area, replaces the character in its buffer.
    /// </summary>
    public void oelmy(char ch, int row, int column) {
        switch (dvorh) {
            case uwgdd.axroa:
            case uwgdd.gerkv:
                cever.oelmy(ch, row, column);
                kczwu.oelmy(ch, row, column);
                break;
            case uwgdd.pepxk:
                cever.oelmy(ch, row, column);
                break;
            default:
                // scan char and reconstruct
                if (lines == null) {
                    return;
                }
                // set char to buffer
                lastChar = new System.Drawing.Point(column, row);
                if (!eventArea.Contains(lastChar)) {
                    return;
                }

                // Translates console coordinates into buffer coordinates. With hypod at (5,2), a
                // character at column 7, row 3 lands in buffer row 1 at offset 2; Remove then
                // Insert keeps the row length unchanged.
                int offset = column - tbsdf.hypod.X;
                lines[row - tbsdf.hypod.Y].Remove(offset, 1).Insert(offset, ch);
                break;
        }
    }

    /// <summary>
    /// Returns the buffered row that holds the last written character, or null when that character
    /// fell outside the event area. Only the incremental block search calls it.
    /// </summary>
    public string fibgg() {
        // check if last char from console (set by scane console char) is inside of script event rectangle
        if (!eventArea.Contains(lastChar)) {
            return null;
        }
        return lines[lastChar.Y - tbsdf.hypod.Y].ToString();
    }

    /// <summary>
    /// Copies the buffer into plain strings, so callers get a snapshot that later oelmy edits do
    /// not change. It expects lines to be set, which only hmwsg and cofna nodes do.
    /// </summary>
    public string[] axmov() {
        // copies content of script event rectangle to new string array
        string[] result = new string[lines.Length];
        for (int i = 0; i < lines.Length; i++) {
            result[i] = lines[i].ToString();
        }
        return result;
    }

    /// <summary>
    /// Marks as matched every leaf whose kind equals the given one and reports whether any exists.
    /// A matching node returns at once without visiting its children; otherwise both children are
    /// searched, so every matching branch gets flagged, not only the first one found.
    /// </summary>
    public bool rcvjj(uwgdd kind) {
        // report timeout in all branches of tree because condition pertains to waiting process, not to condition type
        if (dvorh == kind) {
            wycas = true;
            return true;
        }
        // Leaves have no bjaev child, so a leaf of another kind ends the search with false.
        if (cever == null) {
            return false;
        }
        bool found = cever.rcvjj(kind);
        if (kczwu != null) {
            found |= kczwu.rcvjj(kind);
        }
        return found;
    }

    /// <summary>
    /// Evaluates this node once and reports the outcome to the shared ScriptMatch. Every path
    /// through the loop ends in a break or a return, so the body runs once. The three early
    /// returns, taken when the position or area is invalid, also skip the reporting step.
    /// </summary>
    public bool etnzn() {
        bool result = false;
        // position stays (-1,-1) and match stays null unless a branch finds a concrete hit; both
        // are passed to nasfi as they are.
        while (true) {
            System.Drawing.Point position = new System.Drawing.Point(-1, -1);
            System.Text.RegularExpressions.Match match = null;
            switch (dvorh) {
                case uwgdd.axroa:
                    // calculate logical conjunction
                    result = cever.etnzn() & kczwu.etnzn();
                    break;
                case uwgdd.gerkv:
                    // calculate logical disjunction
                    result = cever.etnzn() | kczwu.etnzn();
                    break;
                case uwgdd.pepxk:
                    // calculate logical negation
                    result = !cever.etnzn();
                    break;
                case uwgdd.jmxnn:
                case uwgdd.fwbfj:
                    // find text or pattern
                    bool wasMatch = wycas;
                    if (!wycas) {
                        FindText(VirtualConsole.daxiw, out match);
                    }
                    result = wycas;
                    if (!result || wasMatch) {
                        break;
                    }
                    // For plain text, the position is qbqmh minus the text length on row rivar.
                    // For example, qbqmh 10 with text "ok" gives X 8. For a regex, the length of
                    // the actual match is used instead.
                    if (dvorh == uwgdd.jmxnn) {
                        position = new System.Drawing.Point(VirtualConsole.qbqmh - tbsdf.wxplg.Length, VirtualConsole.rivar);
                    } else {
                        position = new System.Drawing.Point(VirtualConsole.qbqmh - match.Length, VirtualConsole.rivar);
                    }
                    break;
                case uwgdd.xkqyq:
                    // find prompt
                    result = FindText(VirtualConsole.daxiw, out match);
                    // The prompt flag on the result is overwritten on each evaluation of this
                    // leaf. FindText accepts only a prompt match that ends exactly at the end of
                    // the console output.
                    info.hcupv.IsPrompt = result;
                    if (!result) {
                        break;
                    }
                    position = new System.Drawing.Point(VirtualConsole.qbqmh - match.Length, VirtualConsole.rivar);
                    break;
                case uwgdd.xyoie:
                    // finding new line
                    string output = VirtualConsole.daxiw;
                    // Empty output leaves result false. Otherwise the leaf matches only when the
                    // last character is '\n'.
                    if (output.Length > 0) {
                        result = output[output.Length - 1] == '\n';
                    }
                    info.hcupv.IsLine = result;
                    break;
                case uwgdd.koxst:
                    // finding new page
                    wycas |= VirtualConsole.naqkf;
                    // Unlike hpjgl below, this page check is sticky: once naqkf has been seen
                    // true, the leaf keeps matching even after naqkf turns false.
                    result = wycas;
                    break;
                case uwgdd.hpjgl:
                    // finding under new page
                    result = VirtualConsole.naqkf;
                    if (!result) {
                        break;
                    }
                    // On a hit, the position is one column left of qbqmh on row rivar.
                    position = new System.Drawing.Point(VirtualConsole.qbqmh - 1, VirtualConsole.rivar);
                    break;
                case uwgdd.pgsxd:
                    // This leaf searches the console's cqojf text rather than daxiw. ContainsText
                    // throws away the regex match, so only a computed position is reported.
                    result = ContainsText(VirtualConsole.cqojf);
                    if (!result) {
                        break;
                    }
                    position = new System.Drawing.Point(VirtualConsole.qbqmh - tbsdf.wxplg.Length, VirtualConsole.rivar);
                    break;
                case uwgdd.xpdxf:
                    // check text at defined place
                    if (!IsPositionValid()) {
                        return false;
                    }
                    // Reads from hypod to the right edge of the console, and the text must start
                    // exactly there. For example, with an 80-column console and hypod.X 70, only
                    // 10 characters are compared, so longer text cannot match.
                    string text = GetLineFrom(tbsdf.hypod.Y, tbsdf.hypod.X);
                    result = text.StartsWith(tbsdf.wxplg, System.StringComparison.Ordinal);
                    if (!result) {
                        break;
                    }
                    position = new System.Drawing.Point(tbsdf.hypod.X, tbsdf.hypod.Y);
                    break;
                case uwgdd.hmwsg:
                case uwgdd.cofna:
                    // For hmwsg, the event size and eventArea are refreshed from the console on
                    // each evaluation, so a resize reported through uexkh is reflected before the
                    // area check.
                    if (dvorh == uwgdd.hmwsg) {
                        // whole screen: the area follows the console size
                        tbsdf.vcypp = new System.Drawing.Size(VirtualConsole.rpwkl, VirtualConsole.ivuvq);
                        eventArea = new System.Drawing.Rectangle(tbsdf.hypod.X, tbsdf.hypod.Y, tbsdf.vcypp.Width, tbsdf.vcypp.Height);
                    }
                    // find block
                    if (!IsPositionValid()) {
                        return false;
                    }
                    if (!IsAreaValid()) {
                        return false;
                    }
                    // The first evaluation scans every buffered row; later ones check only the row
                    // of the last written character. When several rows match in the full scan, the
                    // last matching row sets the position, whose X is the index within the
                    // buffered row.
                    if (fullScan) {
                        var blockLines = axmov();
                        for (int i = 0; i < blockLines.Length; i++) {
                            int index = blockLines[i].IndexOf(tbsdf.wxplg, System.StringComparison.Ordinal);
                            if (index >= 0) {
                                result = true;
                                position = new System.Drawing.Point(index, tbsdf.hypod.Y + i);
                            }
                        }
                        fullScan = false;
                    } else {
                        // A null row means the last write fell outside the block, so nothing new
                        // can have appeared and result stays false.
                        string line = fibgg();
                        if (line == null) {
                            break;
                        }
                        int index = line.IndexOf(tbsdf.wxplg, System.StringComparison.Ordinal);
                        if (index < 0) {
                            break;
                        }
                        result = true;
                        position = new System.Drawing.Point(index, ftrfg);
                    }
                    break;
                case uwgdd.ivqcb:
                    // compare cursor pos
                    if (!IsPositionValid()) {
                        return false;
                    }
                    // Requires the qbqmh/rivar pair to equal hypod exactly and pdoyc to be true.
                    // For example, hypod (0,23) matches only when qbqmh is 0 and rivar is 23.
                    result = VirtualConsole.qbqmh == tbsdf.hypod.X && VirtualConsole.rivar == tbsdf.hypod.Y && VirtualConsole.pdoyc;
                    if (!result) {
                        break;
                    }
                    position = new System.Drawing.Point(VirtualConsole.qbqmh, VirtualConsole.rivar);
                    break;
                case uwgdd.vgkny:
                    // compare stable cursor
                    if (!IsPositionValid()) {
                        return false;
                    }
                    if (!IsAreaValid()) {
                        return false;
                    }
                    System.Drawing.Point cursor = new System.Drawing.Point(VirtualConsole.qbqmh, VirtualConsole.rivar);
                    // Here a range is accepted: the qbqmh/rivar point only has to fall inside
                    // eventArea, with pdoyc true.
                    result = eventArea.Contains(cursor) && VirtualConsole.pdoyc;
                    if (!result) {
                        break;
                    }
                    position = cursor;
                    break;
                // Matches once the context's pkjts counter has reached eshxx. For example, a 500
                // delay matches when pkjts is 500 or more.
                case uwgdd.sqxrk:
                    // finding delay
                    result = tbsdf.eshxx <= info.pkjts;
                    break;
                // Compares the time since abcbj with eshxx. With eshxx 500, TickCount 10,800 and
                // abcbj 10,000, the difference is 800, so the leaf matches.
                case uwgdd.yedcb:
                    // finding stable screen
                    result = tbsdf.eshxx <= Environment.TickCount - info.abcbj;
                    break;
                default:
                    result = wycas;
                    break;
            }
            // report result
            bool not = (tbsdf.odzgp & qlqaq.qmtsn) == 0;
            // A true result is passed to nasfi only when the event's odzgp flags lack qmtsn. If
            // the flag is set, a true result is reported nowhere; a false result always goes to
            // ifclz.
            if (result && not) {
                // eligible event
                info.hcupv.nasfi(tbsdf, position, match);
                break;
            }
            if (result) {
                // negative hit
                break;
            }
            info.hcupv.ifclz(tbsdf);
            break;
        }
        return result;
    }
    /// <summary>
    /// Checks on validation of area attribute
    /// </summary>
    /// <returns></returns>
    bool IsAreaValid() {
        // The event area must lie inside the console area or be equal to it.
        return consoleArea.Contains(eventArea) || eventArea.Equals(consoleArea);
    }

    /// <summary>
    /// Checks whether the position is in console boundaries.
    /// </summary>
    bool IsPositionValid() {
        // Rectangle.Contains is exclusive on the right and bottom edges. For an 80x24 console,
        // (79,23) is valid and (80,0) is not.
        return consoleArea.Contains(tbsdf.hypod);
    }

    /// <summary>
    /// Checks whether the text contains what the script event searches for.
    /// </summary>
    /// <param name="text"></param>
    /// <returns>true if the text contains a match</returns>
    bool ContainsText(string text) {
        // Same search as FindText with the match discarded. For jmxnn and pgsxd it still sets the
        // sticky flag as a side effect.
        System.Text.RegularExpressions.Match match;
        return FindText(text, out match);
    }


    /// <summary>
    /// Seraching text witin regex based on type of ScriptEvent
    /// </summary>
    bool FindText(string text, out System.Text.RegularExpressions.Match match) {
        // Only the prompt and regex kinds return a Match; the plain text kinds leave it null,
        // which is why etnzn uses the text length for their positions.
        match = null;
        switch (dvorh) {
            case uwgdd.xkqyq:
                match = info.vbbvs.Match(text);
                // The prompt has to sit at the very end of the text. For "user$ " with a match of
                // length 2 at index 4, 4 + 2 equals 6, the text length, so it is accepted; the
                // same match followed by more output is rejected.
                if (match.Success && match.Index + match.Length == text.Length) return true;
                return false;
            // A successful regex search marks the leaf as matched, so etnzn skips the search on
            // later passes.
            case uwgdd.fwbfj:
                match = tbsdf.onvps.Match(text);
                if (match.Success) {
                    wycas = true;
                    return true;
                }
                return false;
            case uwgdd.jmxnn:
            case uwgdd.pgsxd:
                // Ordinal search, so case and culture do not affect it.
                if (text.IndexOf(tbsdf.wxplg, System.StringComparison.Ordinal) < 0) {
                    return false;
                }
                wycas = true;
                return true;
            default:
                return false;
        }

    }

    /// <summary>
    /// Reads row text from the given column to the right edge of the console; at column 0 this is
    /// the full console width.
    /// </summary>
    string GetLineFrom(int row, int column) {
        // get the characters from char[] and convert it to a new string
        int length = VirtualConsole.rpwkl - column;
        return GetText(row, column, length);
    }

    string GetText(int row, int column, int length) {
        return VirtualConsole.rbmhc(row, column, length);
    }
}
/// <summary>
/// Shared context for one script evaluation. It holds the console, the optional prompt regex, the
/// ScriptMatch result, the root geath tree and the timing values that delay and stable-screen
/// leaves compare against. It also tells a caller how long to wait before the next timed event can
/// fire.
/// </summary>
internal class akzuk {
    private Rebex.TerminalEmulation.ScriptMatch match;

    private geath rootEvent; // reference to script event (and scripting result) collection

    private System.Text.RegularExpressions.Regex prompt;

    private LegacyTerminalConsole console; // reference to terminal console

    /// <summary>
    /// Read by sqxrk leaves through pkjts; this class never writes it except through that
    /// property's setter.
    /// </summary>
    private int elapsed;
    private int lastChange;

    /// <summary>
    /// sorted distinct delays of the delay events in the current script
    /// </summary>
    private System.Collections.Generic.List<int> delays;

    /// <summary>
    /// Sorted distinct eshxx values of the yedcb events, used by wtszu.
    /// </summary>
    private System.Collections.Generic.List<int> stableDurations;

    /// <summary>
    /// Only reflects the result of the last rxwsm or xtbwv call, which write Success.
    /// </summary>
    public bool xxeib { get { return hcupv.Success; } }

    public Rebex.TerminalEmulation.ScriptMatch hcupv { get { return match; } private set { match = value; } }

    public geath yetez { get { return rootEvent; } private set { rootEvent = value; } }

    public System.Text.RegularExpressions.Regex vbbvs { get { return prompt; } private set { prompt = value; } } // prompt regex

    public LegacyTerminalConsole ogziq { get { return console; } private set { console = value; } }

    public int pkjts { get { return elapsed; } set { elapsed = value; } }

    public int abcbj { get { return lastChange; } set { lastChange = value; } }

    /// <summary>
    /// vbbvs and ogziq must be set before Validate, since it checks for the prompt and checks
    /// positions against the console size. Validate runs before the tree is built, so geath's
    /// constructor reads buffers only from events that have passed the bounds checks.
    /// </summary>
    public akzuk(Rebex.TerminalEmulation.ScriptEvent events, System.Text.RegularExpressions.Regex prompt, LegacyTerminalConsole console) {
        this.vbbvs = prompt;
        this.ogziq = console;

        Validate(events);
        this.yetez = new geath(events, this);

        hcupv = new Rebex.TerminalEmulation.ScriptMatch();

        this.delays = new System.Collections.Generic.List<int>();
        this.stableDurations = new System.Collections.Generic.List<int>();
        // The lists are sorted after collecting, so wtszu and vcxxw can return the first entry
        // larger than the elapsed time as the nearest one.
        CollectTimeouts(events);
        delays.Sort();
        stableDurations.Sort();
    }

    /// <summary>
    /// Walks the tree as Validate does and records each distinct eshxx value for the sqxrk and
    /// yedcb kinds; duplicates are dropped.
    /// </summary>
    private void CollectTimeouts(Rebex.TerminalEmulation.ScriptEvent scriptEvent) {
        switch (scriptEvent.lqocp) {
            case uwgdd.axroa:
            case uwgdd.gerkv:
                CollectTimeouts(scriptEvent.bjaev);
                CollectTimeouts(scriptEvent.mzgfp);
                break;
            case uwgdd.pepxk:
                CollectTimeouts(scriptEvent.bjaev);
                break;
            case uwgdd.yedcb:
                if (!stableDurations.Contains(scriptEvent.eshxx)) {
                    stableDurations.Add(scriptEvent.eshxx);
                }
                break;
            case uwgdd.sqxrk:
                if (delays.Contains(scriptEvent.eshxx)) {
                    // we already have this timeout!
                    break;
                }
                delays.Add(scriptEvent.eshxx);
                break;
        }
    }

    /// <summary>
    /// Returns the time left until the next stable duration. For durations [100, 300], an elapsed
    /// time of 150 gives 150. Once elapsed passes all of them, it returns the smaller of 50 and the
    /// shortest duration: elapsed 400 gives 50, and durations [20] give 20. With no durations it
    /// returns int.MaxValue.
    /// </summary>
    public int wtszu(int elapsed) {
        for (; stableDurations.Count > 0; ) {
            for (int i = 0; i < stableDurations.Count; i++) {
                if (elapsed < stableDurations[i]) {
                    return stableDurations[i] - elapsed;
                }
            }
            return Math.Min(50, stableDurations[0]);
        }
        return int.MaxValue;
    }

    /// <summary>
    /// Same lookup for delays. For delays [200, 500], an elapsed time of 250 gives 250. Once every
    /// delay has passed, or if there are none, it returns int.MaxValue. The outer loop body runs at
    /// most once.
    /// </summary>
    public int vcxxw(int elapsed) {
        for (; delays.Count > 0; ) {
            for (int i = 0; i < delays.Count; i++) {
                if (elapsed < delays[i]) {
                    return delays[i] - elapsed;
                }
            }
            return int.MaxValue;
        }
        return int.MaxValue;
    }

    /// <summary>
    /// Evaluates the whole tree once and stores Success. On failure, the prompt and line flags are
    /// cleared and vxhbv is called on the result.
    /// </summary>
    public bool rxwsm() {
        bool result = yetez.etnzn();
        hcupv.Success = result;
        if (!result) {
            hcupv.IsPrompt = false;
            hcupv.IsLine = false;
            hcupv.vxhbv();
        }
        return result;
    }

    /// <summary>
    /// Flags every leaf of the given kind as matched, then re-evaluates the whole tree. If no leaf
    /// of that kind exists, it returns false without evaluating, so the ScriptMatch is left as it
    /// was.
    /// </summary>
    public bool xtbwv(uwgdd kind) {
        bool result = yetez.rcvjj(kind);
        if (!result) {
            return false;
        }
        result = rxwsm();
        // The timeout and closed flags reflect the outcome of the whole tree, not just whether the
        // leaf exists. Under a pepxk node, for example, the flagged leaf can make the tree fail.
        switch (kind) {
            case uwgdd.psdas:
                hcupv.IsTimeout = result;
                break;
            case uwgdd.dhcjf:
                hcupv.IsClosed = result;
                break;
        }
        return result;
    }

    /// <summary>
    /// Re-runs the same checks on the root event's tree against the console's current dimensions.
    /// </summary>
    internal void xcsug() {
        this.Validate(yetez.tbsdf);
    }

    /// <summary>
    /// Checks each event kind's parameters and throws a TerminalException for the first invalid
    /// one, recursing through composite nodes. A kind with no case here raises
    /// NotImplementedException, so any new kind needs an entry.
    /// </summary>
    private void Validate(Rebex.TerminalEmulation.ScriptEvent scriptEvent) {
        switch (scriptEvent.lqocp) {
            case uwgdd.axroa:
            case uwgdd.gerkv:
                this.Validate(scriptEvent.bjaev);
                this.Validate(scriptEvent.mzgfp);
                break;
            case uwgdd.pepxk:
                this.Validate(scriptEvent.bjaev);
                break;
            case uwgdd.xkqyq:
                if (vbbvs == null)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Cannot perform operation, please specify the Prompt property first.");
                break;
            case uwgdd.xpdxf:
                // Only the start point is checked for this kind, because GetLineFrom reads just to
                // the right edge.
                if (scriptEvent.hypod.Y >= ogziq.ivuvq || scriptEvent.hypod.X >= ogziq.rpwkl || scriptEvent.hypod.Y < 0 || scriptEvent.hypod.X < 0)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Position of the text is outside of bounds of terminal screen.");
                if (scriptEvent.wxplg == null || scriptEvent.wxplg.Length == 0)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Text must not be null or empty.");
                break;
            case uwgdd.cofna:
                if (scriptEvent.hypod.Y >= ogziq.ivuvq || scriptEvent.hypod.X >= ogziq.rpwkl || scriptEvent.hypod.Y < 0 || scriptEvent.hypod.X < 0)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Position of the text is outside of bounds of terminal screen.");
                // The block must fit entirely inside the console. For example, hypod.X 70 with
                // width 15 on an 80-column console gives 85 and is rejected.
                if (scriptEvent.hypod.X + scriptEvent.vcypp.Width > ogziq.rpwkl)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Region exceeds the console width.");
                if (scriptEvent.hypod.Y + scriptEvent.vcypp.Height > ogziq.ivuvq)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Region exceeds the console height.");
                if (scriptEvent.wxplg == null || scriptEvent.wxplg.Length == 0)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Text must not be null or empty.");
                break;
            case uwgdd.ivqcb:
                if (scriptEvent.hypod.Y >= ogziq.ivuvq || scriptEvent.hypod.X >= ogziq.rpwkl || scriptEvent.hypod.Y < 0 || scriptEvent.hypod.X < 0)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Position of the cursor is outside of bounds of terminal screen.");
                break;
            case uwgdd.vgkny:
                if (scriptEvent.hypod.Y >= ogziq.ivuvq || scriptEvent.hypod.X >= ogziq.rpwkl || scriptEvent.hypod.Y < 0 || scriptEvent.hypod.X < 0)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Position of the cursor is outside of bounds of terminal screen.");
                if (scriptEvent.hypod.X + scriptEvent.vcypp.Width > ogziq.rpwkl)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Region exceeds the console width.");
                if (scriptEvent.hypod.Y + scriptEvent.vcypp.Height > ogziq.ivuvq)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Region exceeds the console height.");
                break;
            case uwgdd.sqxrk:
                // Zero or negative timing values are rejected, so every entry in delays and
                // stableDurations is positive.
                if (scriptEvent.eshxx <= 0)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Delay must be greater than 0 miliseconds.");
                break;
            case uwgdd.yedcb:
                if (scriptEvent.eshxx <= 0)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Duration time must be greater than 0 miliseconds.");
                break;
            case uwgdd.jmxnn:
            case uwgdd.hmwsg:
            case uwgdd.pgsxd:
                if (scriptEvent.wxplg == null || scriptEvent.wxplg.Length == 0)
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Text must not be null or empty.");
                break;
            // The null check comes first, because ToString and IsMatch would fail on a null regex.
            case uwgdd.fwbfj:
                // A regex with an empty pattern text, or one that matches the empty string, is rejected.
                if (scriptEvent.onvps == null || scriptEvent.onvps.ToString().Length == 0 || scriptEvent.onvps.IsMatch(string.Empty))
                    throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.UnclassifiableError, "Regex must not be null or match empty string.");
                break;
            case uwgdd.psdas:
            case uwgdd.xyoie:
            case uwgdd.hpjgl:
            case uwgdd.dhcjf:
            case uwgdd.koxst:
                break;
            default:
                // Kinds in the case above need no parameters. Any other kind falls through to this
                // exception.
                throw new NotImplementedException(lvfcm.rrtbw("Forgotten implementation of validate for '{0}' ScriptEvent.", scriptEvent.lqocp));
        }
    }
}
}
