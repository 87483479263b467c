/*
 * Feeds data from the receiver through the escape-sequence parser into a screen model. It also
 * records the raw stream with delay, size and exit-status records when a writer is set, collects
 * received and printed text for notification, and checks a TextWaiter after each character.
 * Process installs the waiter, runs one ProcessAvailable pass and then clears the per-call state
 * and passes on the collected text. The nested ProcessorScreen sends screen events back: each
 * written character goes to the waiter's recorder and printedText, each processed character
 * updates matchFound, and size changes write a size record. Records produced inside an escape
 * sequence are queued and written after it ends, so they do not split the sequence in the
 * recording.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Rebex.TerminalEmulation;

namespace Rebex.TerminalEmulation.Internal
{
	internal class TerminalDataProcessor
	{
		private class ProcessorScreen : ScreenModel
		{
			private readonly TerminalDataProcessor owner;

			public ProcessorScreen(TerminalDataProcessor processor, IConsoleView console)
				: base(console)
			{
				owner = processor;
			}

			public override void WriteChar(char ch)
			{
				if (owner.activeWaiter != null)
				{
					owner.activeWaiter.Recorder.OnCharWritten(ch, CursorColumn, CursorRow);
				}
				base.WriteChar(ch);
				owner.printedText.Append(ch);
			}

			protected override void OnCharacterProcessed()
			{
				if (owner.activeWaiter != null)
				{
					owner.matchFound = owner.activeWaiter.CheckMatch();
				}
			}

			protected override void OnSizeChanged()
			{
				owner.WriteScreenSize();
				if (owner.activeWaiter != null)
				{
					owner.activeWaiter.Recorder.OnScreenResized(new Size(Columns, Rows));
				}
			}
		}

		private readonly IDataReceiver dataReceiver;

		private readonly TerminalParser terminalParser;

		private readonly ScreenModel screen;

		private readonly IDataNotifier notifier;

		private TextWaiter activeWaiter;

		private bool matchFound;

		private readonly StringBuilder recordBuffer;

		private readonly StringBuilder receivedText;

		private readonly StringBuilder printedText;

		private TextWriter recordWriter;

		private int? lastRecordTick;

		private readonly Queue<string> pendingRecords;

		public TerminalParser Parser => terminalParser;

		public ScreenModel Screen => screen;

		internal void SetOptions(TerminalOptions options)
		{
			terminalParser.Options = options;
		}

		public TerminalDataProcessor(IDataSender sender, IDataReceiver receiver, IConsoleView console, IDataNotifier dataNotifier)
		{
			screen = new ProcessorScreen(this, console);
			dataReceiver = receiver;
			notifier = dataNotifier;
			terminalParser = new EscapeSequenceParser(screen, sender);
			recordBuffer = new StringBuilder();
			printedText = new StringBuilder();
			receivedText = new StringBuilder();
			pendingRecords = new Queue<string>();
		}

		public int? ExitCode => dataReceiver.ExitCode;

		public void ResetReceiver()
		{
			dataReceiver.Reset();
		}

		public bool IsClosed => dataReceiver.IsClosed;

		/// <summary>
		/// Zero makes a single 1 µs poll. Otherwise polls in slices of at most 1000 ms (1,000,000
		/// µs) against a TickCount deadline; for example, 2500 gives slices of about 1000, 1000 and
		/// 500. Returns the first nonzero result, or 0.
		/// </summary>
		public int Poll(int timeout)
		{
			if (timeout == 0)
			{
				return dataReceiver.Poll(1);
			}
			int num = Environment.TickCount + timeout;
			int num2 = timeout;
			while (num2 > 0)
			{
				int microSeconds = Math.Min(num2, 1000) * 1000;
				int num3 = dataReceiver.Poll(microSeconds);
				if (num3 != 0)
				{
					return num3;
				}
				num2 = num - Environment.TickCount;
			}
			return 0;
		}

		private void ProcessAvailable()
		{
			if (dataReceiver.HasExitStatus())
			{
				WriteRecord(RecordFormat.ExitStatus(dataReceiver.ExitStatus));
			}
			if (!dataReceiver.TryRead(out var ch, out var remaining))
			{
				return;
			}
			int tickCount = Environment.TickCount;
			WriteDelay(tickCount);
			// More than 16 pending characters hides the cursor updates, and more than 1024
			// suspends redraw; smaller batches resume redraw.
			if (remaining > 16)
			{
				screen.SuspendCursor();
			}
			if (remaining > 1024)
			{
				screen.SuspendRedraw();
			}
			else
			{
				screen.ResumeRedraw();
			}
			recordBuffer.Length = 0;
			// Handles at most remaining + 1 characters, the first plus those counted at the start;
			// for example, remaining 2 allows 3. The loop stops earlier on a match and leaves
			// later data for the next call.
			int num = remaining;
			do
			{
				if (recordWriter != null)
				{
					recordBuffer.Append(ch);
				}
				if (!notifier.IsIgnoringData)
				{
					receivedText.Append(ch);
				}
				terminalParser.Process(ch);
				screen.CharacterProcessed();
				// Flushed after each character so queued records land right after the escape
				// sequence that delayed them.
				FlushPendingRecords();
				if (matchFound)
				{
					screen.FlushAfterMatch();
					break;
				}
				num--;
				if (num < 0)
				{
					break;
				}
			}
			while (dataReceiver.TryRead(out ch, out remaining));
			// Writes the raw data still buffered after the loop, behind any records already
			// flushed.
			if (recordWriter != null && recordBuffer.Length != 0)
			{
				recordWriter.Write(recordBuffer.ToString());
				recordBuffer.Length = 0;
			}
			screen.CommitChanges();
			screen.UpdateView();
			screen.EndProcessing();
		}

		/// <summary>
		/// Returns whether the waiter matched during this pass. The finally block always clears the
		/// waiter and match flag and passes on the collected text, even when processing throws.
		/// </summary>
		public bool Process(TextWaiter waiter, Action<StringBuilder> onPrinted)
		{
			try
			{
				activeWaiter = waiter;
				screen.BeginSession();
				ProcessAvailable();
				return matchFound;
			}
			finally
			{
				screen.EndSession();
				matchFound = false;
				activeWaiter = null;
				if (receivedText.Length > 0)
				{
					notifier.NotifyDataReceived(receivedText, printedText);
				}
				if (onPrinted != null)
				{
					onPrinted(printedText);
				}
				receivedText.Length = 0;
				printedText.Length = 0;
			}
		}

		public void SetRecordWriter(TextWriter writer)
		{
			// The same writer is ignored so its header is not written twice; a new writer clears
			// lastRecordTick so the first delay is not measured from the old recording.
			if (recordWriter == writer)
			{
				return;
			}
			recordWriter = writer;
			lastRecordTick = null;
			if (writer != null)
			{
				writer.Write(terminalParser.RecordHeader);
			}
		}

		public void WriteScreenSize()
		{
			WriteRecord(TextFormatter.Format("{0}{1}{2}", RecordFormat.SizePrefix, ((EscapeSequenceParser)terminalParser).ScreenSizeText, RecordFormat.SizeSuffix));
		}

		public void WriteRecord(string record)
		{
			TextWriter textWriter = recordWriter;
			if (textWriter == null)
			{
				return;
			}
			if (!Parser.InEscapeSequence)
			{
				textWriter.Write(record);
				return;
			}
			pendingRecords.Enqueue(record);
		}

		/// <summary>
		/// Gaps under 40 ms are not recorded and do not advance lastRecordTick, so short gaps add
		/// up: with the last tick at 1000, a read at 1030 writes nothing and a read at 1050 writes
		/// a 50 ms delay.
		/// </summary>
		private void WriteDelay(int tick)
		{
			TextWriter textWriter = recordWriter;
			if (textWriter != null)
			{
				if (lastRecordTick.HasValue)
				{
					int num = tick - lastRecordTick.Value;
					if (num < 40)
					{
						return;
					}
					WriteRecord(RecordFormat.Delay(num));
				}
				lastRecordTick = tick;
			}
		}

		private void FlushPendingRecords()
		{
			TextWriter textWriter = recordWriter;
			if (textWriter == null || Parser.InEscapeSequence)
			{
				return;
			}
			while (pendingRecords.Count > 0)
			{
				// Raw data buffered before the record is written first to keep the recording in
				// order.
				if (recordBuffer.Length > 0)
				{
					textWriter.Write(recordBuffer.ToString());
					recordBuffer.Length = 0;
				}
				textWriter.Write(pendingRecords.Dequeue());
			}
		}
	}
}
