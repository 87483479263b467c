/*
 * Receives a YMODEM batch through a state machine that advances on each jpake call. hyhjn sends
 * the start byte and wyquu reads block 0. wyquu reports the file to tcxax and takes the output
 * stream. lyrpc writes data packets to that stream, answers with Ack or Nak by sequence number and
 * closes the file on EOT. Then the machine returns to hyhjn, or to wyquu when the next header
 * arrived early. A header with no file name moves to paktb. Every event goes through Notify
 * outside the lock. A handler action of default(wfwac) aborts, mulrz continues, and any other
 * value throws.
 */
using System;
using Rebex;
using Rebex.TerminalEmulation;

namespace bbttu
{
    /// <summary>
    /// YMODEM receive process.
    /// </summary>
    internal class YmodemReceiver : YmodemProcess
    {
        /// <summary>
        /// Limits sending of the start byte and EOTs met in place of a header, but only while
        /// fileCount is 0; the 11th attempt throws.
        /// </summary>
        private const int MaxStartAttempts = 10;
        private const byte Ack = 0x06;
        private const byte Nak = 0x15;
        private const byte CpmEof = 0x1A;

        /// <summary>
        /// Receives every midrt event, always through Notify.
        /// </summary>
        protected readonly iswiy tcxax;
        private readonly bool streaming;
        /// <summary>
        /// 'G' means streaming mode, in which data packets get no Ack.
        /// </summary>
        private readonly byte startByte;

        /// <summary>
        /// A byte, so it wraps from 255 to 0; the header is 0 and data packets start at 1.
        /// </summary>
        private byte expectedSequence;
        /// <summary>
        /// Passed to gkwns.cknlm by header reads. It is set to startByte here, cleared after a
        /// header is read, and set to 0x0D after each file that ends without an early header.
        /// </summary>
        private byte? leadingByte;
        private int cancelMarker;
        /// <summary>
        /// Kept across ReadPacket calls and updated by gkwns.nwxvc; any packet not taken as a
        /// cancel resets the count to 0.
        /// </summary>
        private int cancelCount;
        /// <summary>
        /// Without streaming, the first EOT gets a Nak and only a second one ends the file.
        /// </summary>
        private bool eotReceived;
        /// <summary>
        /// Comes from the handler's guquw. While it is true, wyquu reads nothing and reports the
        /// same header again on every call, until the handler clears it or aborts.
        /// </summary>
        private bool skipFile;
        /// <summary>
        /// Set when block 0 follows an EOT in lyrpc; the file then ends without an Ack, and the
        /// state goes straight to wyquu without resending the start byte.
        /// </summary>
        private bool nextHeaderReceived;
        private int startAttempts;
        private string fileName;
        private long? fileLength;
        private DateTime? fileModified;
        private long fileBytes;
        /// <summary>
        /// Bytes of the last data packet that iyolc did not write; they are written only if another
        /// data packet follows.
        /// </summary>
        private int pendingBytes;
        private long totalBytes;
        private int fileCount;

        public YmodemReceiver(
            wpmgc channelType,
            ilvhu sender,
            kbroj receiver,
            iswiy notifier,
            Action<LogLevel, string> log,
            bool streamMode,
            bool timeoutDriven
            )
            : base(channelType, sender, receiver, log, timeoutDriven)
        {
            tcxax = notifier;
            streaming = streamMode;

            startByte = streaming ? (byte)'G' : (byte)'C'; // ASCII: 0x47 : 0x43

            leadingByte = startByte;
        }

        /// <summary>
        /// Reports a failure as an mcosl event with no packet.
        /// </summary>
        protected override void mpmkf(Exception error)
        {
            Notify(CreateEventArgs(oyjmy.mcosl, null, wfwac.mulrz));
        }

        protected override void dgplj()
        {
            Notify(CreateEventArgs(oyjmy.qiiuo, null, wfwac.mulrz));
        }

        /// <summary>
        /// The handler runs without the lock, so another thread can cancel through ndggf meanwhile.
        /// </summary>
        private void Notify(midrt args)
        {
            jtngc(() => tcxax.dlwfi(args));
        }

        protected override void ammwo()
        {
            if (!aygtm)
            {
                xdono.rvgvt();
            }
        }


        /// <summary>
        /// Loops over the states, and continue moves to the new state in the same call. Returns 1
        /// after a response or state change, 0 when the call's timeout passed with no data, and -1
        /// when the channel closed.
        /// </summary>
        protected override int ddgbd(int timeout)
        {
            while (true)
            {
                switch (bzrow)
                {
                    case rtedj.hyhjn:
                        // Counts only until the first file is complete; later headers are
                        // requested without a limit.
                        if (fileCount == 0) // Only before the first file.
                        {
                            startAttempts++;
                            if (startAttempts > MaxStartAttempts)
                            {
                                throw new TerminalException(TerminalExceptionStatus.ProcessingError, "Sender didn’t start to send the file after " + MaxStartAttempts + " attempts.");
                            }
                        }

                        xdono.cxxmm(startByte);
                        bzrow = rtedj.wyquu;
                        continue;

                    case rtedj.wyquu:
                        if (!skipFile)
                        {
                            if (!gkwns.ivyoj)
                            {
                                // Example: before any file, a silent channel gets the start byte
                                // again after 2000 ms; between files the gap is 11000 ms.
                                int retryTimeout = fileCount == 0 ? 2000 : 11000; // During the first attempt, use short timeout to force sender to start transfer more quickly.

                                int received = WaitForData(ref timeout, ref retryTimeout);
                                if (received < 0)
                                {
                                    return -1;
                                }
                                if (cqfhe)
                                {
                                    return 1;
                                }

                                if (received == 0) // Timeout is expired.
                                {
                                    // Back in hyhjn the start byte is sent again. This only
                                    // happens when hyfug is set, since retryTimeout counts down
                                    // only then.
                                    if (retryTimeout <= 0) // Ask for the header again.
                                    {
                                        bzrow = rtedj.hyhjn;
                                    }
                                    if (timeout > 0) // Is allowed to wait.
                                    {
                                        // Wait more.
                                        continue;
                                    }
                                    return 0;
                                }
                            }

                            // False means no complete packet yet, a cancel, or a Nak already sent.
                            if (!ReadPacket(leadingByte, false))
                            {
                                return 1;
                            }

                            leadingByte = null;

                            // Before the first file an EOT counts as a failed start and gets a
                            // Nak; after a file it gets an Ack.
                            if (gkwns.trfcu) // EOT is received.
                            {
                                if (fileCount == 0) // The first attempt.
                                {
                                    startAttempts++;
                                    if (startAttempts > MaxStartAttempts)
                                    {
                                        throw new TerminalException(TerminalExceptionStatus.ProcessingError, "Sender didn’t start to send the file after " + MaxStartAttempts + " attempts.");
                                    }
                                    // Retry.
                                    RequestRetry();
                                    return 1;
                                }

                                AcknowledgePacket();
                                return 1;
                            }

                            // A non-zero number here throws unless gkwns.jbcar accepts it, in
                            // which case a Nak asks for the header again.
                            if (gkwns.gduso != 0) // Seq != 0.
                            {
                                if (!gkwns.jbcar())
                                {
                                    throw new TerminalException(TerminalExceptionStatus.ProcessingError, "Invalid packet number received (expected 0x00, received 0x" + gkwns.gduso.ToString("X2") + ").");
                                }
                                // Retry.
                                RequestRetry();
                                return 1;
                            }

                            gkwns.htxww(out fileName, out fileLength, out fileModified);
                            fileBytes = 0;
                            pendingBytes = 0;
                            // No file name ends the batch. Unread bytes go back to uekht for the
                            // caller, and a haisw event reports the end.
                            if (fileName == null)
                            {
                                // This is end of the batch.
                                AcknowledgePacket();

                                int unread = gkwns.arpjo(uekht);
                                pkged(LogLevel.Verbose, "Put back " + unread + " byte(s).");

                                bzrow = rtedj.paktb;
                                Notify(CreateEventArgs(oyjmy.haisw, null, wfwac.mulrz)); // Report
                                return 1;
                            }
                        }

                        // Checked again because Notify drops the lock and another thread may have
                        // canceled.
                        if (cqfhe)
                        {
                            return 1;
                        }

                        // Report
                        midrt fileArgs = CreateEventArgs(oyjmy.dossj, gkwns, wfwac.ugzll);
                        try
                        {
                            Notify(fileArgs);

                            if (cqfhe) // Status has been changed.
                            {
                                return 1;
                            }
                        }
                        catch
                        {
                            // Keep the stream so that it is released.
                            clqlm = fileArgs.iuakx;
                            werkq = fileArgs.rfjih;
                            throw;
                        }

                        skipFile = fileArgs.guquw;
                        if (skipFile) // Skip transfer.
                        {
                            return 1;
                        }

                        if (fileArgs.wsegi == default(wfwac)) // Abort.
                        {
                            cqfhe = true;
                            return 1;
                        }
                        if (fileArgs.wsegi != wfwac.mulrz)
                        {
                            throw new InvalidOperationException("Invalid action.");
                        }

                        clqlm = fileArgs.iuakx;
                        werkq = fileArgs.rfjih;

                        // The header gets an Ack, and the start byte is sent again to ask for data
                        // from packet 1.
                        AcknowledgePacket(); // The header was received.
                        expectedSequence = 1;
                        xdono.cxxmm(startByte);
                        bzrow = rtedj.lyrpc;
                        return 1;

                    case rtedj.lyrpc:
                        if (!nextHeaderReceived)
                        {
                            if (!gkwns.ivyoj)
                            {
                                // Created again each time the state is entered, so each continue
                                // starts a new 11000 ms window.
                                int retryTimeout = 11000;

                                int received = WaitForData(ref timeout, ref retryTimeout);
                                if (received < 0)
                                {
                                    return -1;
                                }
                                if (cqfhe)
                                {
                                    return 1;
                                }

                                if (received == 0) // Timeout is expired.
                                {
                                    if (retryTimeout <= 0)
                                    {
                                        // A Nak is sent when the data stops for the full retry
                                        // time.
                                        RequestRetry();
                                    }
                                    if (timeout > 0) // Is allowed to wait.
                                    {
                                        // Wait more.
                                        continue;
                                    }
                                    return 0;
                                }
                            }

                            // In streaming mode ReadPacket does not drop a packet just because
                            // more bytes wait behind it.
                            if (!ReadPacket(null, streaming))
                            {
                                return 1;
                            }

                            if (!gkwns.trfcu) // Data packet.
                            {
                                if (gkwns.gduso != expectedSequence)
                                {
                                    // The previous number is taken as a byte, so after the byte
                                    // wraps to 0 a repeat of packet 255 is still matched.
                                    if (gkwns.gduso != (byte)(expectedSequence - 1))
                                    {
                                        // Example: after an EOT, with expectedSequence 5, block 0
                                        // arrives. It is not 4, so it is taken as the next file's
                                        // header.
                                        if (gkwns.gduso == 0 && eotReceived) // The next header follows the EOT.
                                        {
                                            nextHeaderReceived = true;
                                            continue;
                                        }
                                        if (!gkwns.jbcar())
                                        {
                                            throw new TerminalException(TerminalExceptionStatus.ProcessingError, "Invalid packet number received (expected 0x" + expectedSequence.ToString("X2") + ", received 0x" + gkwns.gduso.ToString("X2") + ").");
                                        }

                                        // Retry.
                                        RequestRetry();
                                        return 1;
                                    }

                                    // The previous packet is repeated.
                                    AcknowledgePacket();
                                    if (fileBytes == 0)
                                    {
                                        xdono.cxxmm(startByte);
                                    }
                                    return 1;
                                }

                                // The packet is kept because its data is still to be written; in
                                // streaming mode nothing is sent.
                                SendAcknowledge(false);
                                expectedSequence++;

                                // Example: iyolc writes 1000 of 1024 bytes, so pendingBytes is 24;
                                // those 24 bytes are written first only when a next data packet
                                // arrives.
                                if (pendingBytes > 0)
                                {
                                    WritePendingBytes(); // Rest from the previous packet.

                                    fileBytes += pendingBytes;
                                    totalBytes += pendingBytes;
                                }

                                int load = gkwns.iyolc(clqlm, gkwns.huqcm, gkwns.uomhp);

                                fileBytes += load;
                                totalBytes += load;

                                pendingBytes = gkwns.uomhp - load;

                                gkwns.mziyc();

                                // Report
                                midrt args = CreateEventArgs(oyjmy.fcdou, null, wfwac.mulrz);
                                Notify(args);

                                // The handler can abort after any data packet by leaving wsegi at
                                // its default.
                                if (args.wsegi == default(wfwac)) // Abort.
                                {
                                    cqfhe = true;
                                    return 1;
                                }
                                if (args.wsegi != wfwac.mulrz)
                                {
                                    throw new InvalidOperationException("Invalid action.");
                                }
                                return 1;
                            }
                        }

                        // With streaming, a single EOT ends the file.
                        if (!streaming)
                        {
                            if (!eotReceived)
                            {
                                // The first EOT is answered with NAK.
                                eotReceived = true;
                                RequestRetry();
                                return 1;
                            }
                            eotReceived = false;
                        }

                        // The stream is closed before the end event, so the handler sees the file
                        // finished.
                        iowjg();
                        fileCount++;
                        if (!nextHeaderReceived)
                        {
                            AcknowledgePacket();
                        }

                        // Report
                        midrt endArgs = CreateEventArgs(oyjmy.jnrhm, null, wfwac.mulrz);
                        Notify(endArgs);

                        if (endArgs.wsegi == default(wfwac)) // Abort.
                        {
                            cqfhe = true;
                            return 1;
                        }
                        if (endArgs.wsegi != wfwac.mulrz)
                        {
                            throw new InvalidOperationException("Invalid action.");
                        }

                        if (cqfhe)
                        {
                            return 1;
                        }

                        if (nextHeaderReceived)
                        {
                            nextHeaderReceived = false;
                            bzrow = rtedj.wyquu;
                            continue;
                        }

                        // The next call starts in hyhjn and sends the start byte for the next
                        // header.
                        leadingByte = 0x0D;
                        bzrow = rtedj.hyhjn;
                        return 1;

                    case rtedj.paktb:
                        return 1;

                    default:
                        throw new InvalidOperationException("Invalid state.");
                }
            }
        }

        /// <summary>
        /// Returns true only when a packet is ready in gkwns; on false the caller returns 1 and
        /// waits for the next call.
        /// </summary>
        private bool ReadPacket(byte? leading, bool streamed)
        {
            while (true)
            {
                bool invalid;
                if (!gkwns.cknlm(uekht, leading, out invalid))
                {
                    return false;
                }

                // Two cancel sequences in a row mark the transfer as canceled by the sender, and
                // aygtm stops this side from sending its own cancel.
                if (invalid && gkwns.nwxvc(ref cancelCount, ref cancelMarker))
                {
                    if (cancelCount >= 2) // Canceled by the other side.
                    {
                        aygtm = true;
                        cqfhe = true; // Break the transfer.
                        int unread = gkwns.arpjo(uekht);
                        pkged(LogLevel.Verbose, "Put back " + unread + " byte(s).");
                    }

                    gkwns.mziyc();
                    return false;
                }
                cancelCount = 0;

                if (!streamed)
                {
                    if (!invalid && gkwns.aallr)
                    {
                        return true;
                    }
                    // Without streaming, a packet that fails aallr, or an invalid one, is dropped
                    // without a Nak when more bytes already wait, and reading goes on.
                    if (gkwns.ivyoj || uekht.bqakk(1) > 0) // There are some data behind it.
                    {
                        gkwns.mziyc();
                        continue; // Process
                    }
                }

                if (!invalid)
                {
                    return true;
                }

                // Only an invalid packet with nothing behind it gets a Nak.
                RequestRetry();
                return false;
            }
        }

        /// <summary>
        /// Waits for incoming data and recalculates the remaining timeouts.
        /// </summary>
        /// <param name="timeout">Remaining time of the current call in [ms].</param>
        /// <param name="retryTimeout">Time after which the request is repeated in [ms].</param>
        /// <returns>Negative value when the channel is closed, 0 when no data arrived.</returns>
        private int WaitForData(ref int timeout, ref int retryTimeout)
        {
            // The value passed to bqakk is the wait in ms times 1000.
            int wait;
            if (hyfug)
            {
                int remaining = retryTimeout - (Environment.TickCount - xdono.jgdqg);
                wait = timeout <= 0 || remaining <= 0 ? 1 : cpvbk.iovwt<int>(new int[] { 100, timeout, remaining }) * 1000;
            }
            else
            {
                // Example: timeout 250 gives Min(100, 250) * 1000 = 100000; a timeout of 0 or less
                // waits just 1.
                wait = timeout <= 0 ? 1 : Math.Min(100, timeout) * 1000;
            }

            int result = uekht.bqakk(wait);
            if (result < 0)
            {
                // A closed channel ends the machine without any cancel.
                bzrow = rtedj.paktb;

                return -1;
            }
            if (result == 0)
            {
                if (hyfug)
                {
                    // The retry time counts down from xdono.jgdqg only when no data came, and only
                    // when hyfug is set.
                    retryTimeout = retryTimeout - (Environment.TickCount - xdono.jgdqg);
                }
            }

            // Example: ezjvl 250 and 120 ms since zwane leave timeout at 130 for the caller's next
            // loop.
            timeout = ezjvl - (Environment.TickCount - zwane);
            return result;
        }

        /// <summary>
        /// Copies the current name, length, date and counters into new event args.
        /// </summary>
        private midrt CreateEventArgs(oyjmy kind, YmodemPackets packet, wfwac action)
        {
            return new midrt(kind, packet, fileName, fileLength, fileModified, action, fileBytes, totalBytes, fileCount);
        }

        private void WritePendingBytes()
        {
            byte[] buffer = new byte[pendingBytes];
            // The buffer holds pendingBytes bytes prepared by hzfsd with CpmEof.
            ByteArrayUtil.hzfsd(buffer, 0, pendingBytes, CpmEof);
            clqlm.Write(buffer, 0, pendingBytes);
        }

        private void AcknowledgePacket()
        {
            SendAcknowledge(true);
        }

        private void SendAcknowledge(bool discardPacket)
        {
            if (discardPacket)
            {
                gkwns.mziyc();
            }
            // In streaming mode Ack is sent only when trfcu is set at this point, after the
            // optional mziyc.
            if (streaming && !gkwns.trfcu) // Streamed data packets are not acknowledged.
            {
                return;
            }
            xdono.cxxmm(Ack);
        }

        private void RequestRetry()
        {
            // The packet is dropped first, so the repeated one is read fresh.
            gkwns.mziyc();
            xdono.cxxmm(Nak); // Will start retry.
        }
    }
}
