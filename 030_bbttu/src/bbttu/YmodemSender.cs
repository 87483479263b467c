/*
 * Drives the sending side of a Ymodem batch transfer as a state machine kept in bzrow. ammwo runs
 * ddgbd in 1000 ms slices until cancellation, the finished state paktb, or 5500 ms without
 * progress. Each state waits for a receiver byte through ReadResponse, which refills a 1024-byte
 * buffer and counts cancel bytes, or hands work to gkwns. The handler behind afvrt is notified
 * before each file, after each block and after each file, and its ylwrn choice can stop the batch
 * by setting cqfhe. retryCount, finishAttempts, blockNumber and the byte counters carry state
 * across calls.
 */
namespace bbttu
{
    using System;
    internal class YmodemSender : YmodemProcess
    {
        /// <summary>
        /// Limit on consecutive resends while waiting for a data-block start request or
        /// acknowledgement; reaching it throws.
        /// </summary>
        private const int MaxRetryCount = 10;
        /// <summary>
        /// Limit on resends of the closing header (clqlm is null) before giving up with an
        /// exception.
        /// </summary>
        private const int MaxFinishAttempts = 15;
        /// <summary>
        /// Milliseconds without a nonzero ddgbd result after which ammwo calls xdono.rvgvt and
        /// stops.
        /// </summary>
        private const int IdleTimeout = 5500;
        /// <summary>
        /// Milliseconds since xdono.jgdqg after which WaitForData reports that a resend is due,
        /// only when hyfug is set.
        /// </summary>
        private const int ResponseTimeout = 9000;
        protected readonly qpbue afvrt;
        private readonly bool use1K;
        /// <summary>
        /// Receive buffer; once full, only its last two bytes are kept while more input is drained.
        /// </summary>
        private readonly byte[] buffer;
        /// <summary>
        /// Count of received bytes not yet consumed; nonzero when an acknowledgement was followed
        /// by one byte kept for the next read.
        /// </summary>
        private int bufferLength;
        private int finishAttempts;
        private int retryCount;
        private bool streaming;
        /// <summary>
        /// Run of consecutive 0x18 bytes; it persists across reads, so a pair split over two reads
        /// still cancels.
        /// </summary>
        private int cancelCount;
        /// <summary>
        /// Byte counter passed to gkwns.clwlu, reset to 1 per file; in the default unchecked
        /// context it wraps from 255 to 0.
        /// </summary>
        private byte blockNumber;
        /// <summary>
        /// Set by gkwns.clwlu, or forced when a cancel arrives mid-file, so the next
        /// acknowledgement leads to the EOT step.
        /// </summary>
        private bool endOfFile;
        /// <summary>
        /// Marks that gkwns.tcjkk has run for this file; it also makes ReadAcknowledgement wait for
        /// a real reply even in streaming mode.
        /// </summary>
        private bool eotSent;
        private string fileName;
        private long? fileLength;
        private DateTime? fileModified;
        private long fileBytesSent;
        private long totalBytesSent;
        private int filesSent;
        public YmodemSender(wpmgc channelType, ilvhu sender, kbroj receiver, qpbue notifier, Action<Rebex.LogLevel, string> log, bool use1K, bool timeoutDriven) : base(channelType, sender, receiver, log, timeoutDriven)
        {
            this.afvrt = notifier;
            this.use1K = use1K;
            // Fixed at 1024 bytes; ReadResponse relies on buffer.Length for its fill and
            // tail-keeping logic.
            this.buffer = new byte[1024];
        }
        /// <summary>
        /// Reports the failure to the handler as an mcosl event with action oeioi; the exception
        /// itself is not passed on.
        /// </summary>
        protected override void mpmkf(Exception exception)
        {
            this.Notify(this.CreateEventArgs(oyjmy.mcosl, ngcxp.oeioi));
        }
        protected override void dgplj()
        {
            this.Notify(this.CreateEventArgs(oyjmy.qiiuo, ngcxp.oeioi));
        }
        /// <summary>
        /// Runs the handler call through jtngc, so every event in this class goes through the same
        /// path.
        /// </summary>
        private void Notify(ywyrf args)
        {
            this.jtngc(() => this.afvrt.vuapc(args));
        }
        /// <summary>
        /// Polls ddgbd in 1000 ms slices; zwane and ezjvl are set before each call because
        /// WaitForData computes the slice remainder from them.
        /// </summary>
        protected override void ammwo()
        {
            int lastActivity = Environment.TickCount;
            while (aygtm == false && bzrow != YmodemProcess.rtedj.paktb)
            {
                zwane = Environment.TickCount;
                ezjvl = 1000;
                // Any nonzero result, including -1, counts as activity; the -1 paths set bzrow to
                // paktb, which ends the loop on its next check.
                if (this.ddgbd(ezjvl) == 0 ? false : true)
                {
                    lastActivity = Environment.TickCount;
                }
                else
                {
                    // Only a run of zero results lasting over 5500 ms, about six empty slices,
                    // leads to xdono.rvgvt.
                    if (Environment.TickCount - lastActivity > IdleTimeout)
                    {
                        xdono.rvgvt();
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Advances the state machine until something happens: returns 1 on progress or
        /// cancellation, 0 when the slice runs out, -1 when reading fails.
        /// </summary>
        protected override int ddgbd(int timeout)
        {
            while (true)
            {
                switch (bzrow)
                {
                    // Waiting for a start request before a file header, or before the closing
                    // header once the batch is finished.
                    case YmodemProcess.rtedj.hyhjn:
                        {
                            int result = ReadStartRequest(ref timeout, out bool resend);
                            if (result < 0)
                            {
                                return -1;
                            }
                            if (aygtm == true)
                            {
                                return 1;
                            }
                            if (result == 0)
                            {
                                if (timeout <= 0)
                                {
                                    return 0;
                                }
                                // A resend here repeats gkwns.ohxfq only after at least one file
                                // is done; before the first file nothing is sent again.
                                if (resend == true && this.filesSent > 0)
                                {
                                    gkwns.ohxfq(xdono);
                                }
                                continue;
                            }
                            // Per-file values are cleared first, so events created from here on do
                            // not report the previous file.
                            fileName = null;
                            fileLength = null;
                            fileModified = null;
                            fileBytesSent = 0;
                            bool finished;
                            ywyrf args;
                            // Once cancelled, no handler is asked and the closing header path is
                            // taken straight away.
                            if (cqfhe == true)
                            {
                                finished = true;
                                args = null;
                            }
                            else
                            {
                                args = CreateEventArgs(oyjmy.dossj, ngcxp.nlhdm);
                                try
                                {
                                    Notify(args);
                                    if (cqfhe == true)
                                    {
                                        return 1;
                                    }
                                }
                                catch
                                {
                                    // If the handler throws, whatever it put into zcpkq and yogkn
                                    // is still stored before the exception propagates.
                                    clqlm = args.zcpkq;
                                    werkq = args.yogkn;
                                    throw;
                                }
                                // nlhdm cancels the batch, ncbpd ends it without cancelling, and
                                // oeioi sends the file the handler described; any other value
                                // throws.
                                switch (args.ylwrn)
                                {
                                    case ngcxp.nlhdm:
                                        cqfhe = true;
                                        finished = true;
                                        break;
                                    case ngcxp.oeioi:
                                        finished = false;
                                        break;
                                    case ngcxp.ncbpd:
                                        finished = true;
                                        break;
                                    default:
                                        throw new InvalidOperationException("Invalid action.");
                                }
                            }
                            // A null clqlm is what later tells wyquu and ReadAcknowledgement that
                            // this header closes the batch.
                            if ((finished == true) || (cqfhe == true))
                            {
                                clqlm = null;
                                fileName = null;
                                fileLength = null;
                                fileModified = null;
                                gkwns.qgjma();
                            }
                            else
                            {
                                clqlm = args.zcpkq;
                                werkq = args.yogkn;
                                fileName = args.acdyd;
                                fileLength = args.ilqmw;
                                fileModified = args.qqfqa;
                                // The file name, length and modification time from the handler go
                                // to gkwns.tceee; fileBytesSent already restarts at 0.
                                gkwns.tceee(fileName, fileLength, fileModified);
                            }
                            // Data blocks for the new file start numbering at 1.
                            blockNumber = 1;
                            gkwns.ohxfq(xdono);
                            bzrow = YmodemProcess.rtedj.wyquu;
                            goto case YmodemProcess.rtedj.wyquu;
                        }
                    // Waiting for the header's acknowledgement; the byte after an ACK is kept, so
                    // a start request sent right behind it is not lost.
                    case YmodemProcess.rtedj.wyquu:
                        {
                            int result = ReadAcknowledgement(ref timeout, out bool resend, true, clqlm == null);
                            if (result < 0)
                            {
                                // A read failure after the closing header still reports the batch
                                // as finished through an haisw event unless it was cancelled.
                                if (clqlm == null)
                                {
                                    bzrow = YmodemProcess.rtedj.paktb;
                                    if (cqfhe == false)
                                    {
                                        Notify(CreateEventArgs(oyjmy.haisw, ngcxp.ncbpd));
                                    }
                                }
                                return -1;
                            }
                            if (aygtm == true)
                            {
                                return 1;
                            }
                            if (result == 0)
                            {
                                if (timeout <= 0)
                                {
                                    return 0;
                                }
                                if (resend == true)
                                {
                                    // Only resends of the closing header count toward
                                    // MaxFinishAttempts; resends of a file header are repeated
                                    // without limit.
                                    if (clqlm == null)
                                    {
                                        finishAttempts++;
                                        if (finishAttempts >= MaxFinishAttempts)
                                        {
                                            throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.ProcessingError, lvfcm.rrtbw("Receiver didn’t finish the Ymodem transfer after {0} attempts.", MaxFinishAttempts));
                                        }
                                    }
                                    gkwns.ohxfq(xdono);
                                }
                                continue;
                            }
                            // An acknowledged closing header ends the transfer; an acknowledged
                            // file header moves on to waiting for the data start request.
                            if (clqlm == null)
                            {
                                bzrow = YmodemProcess.rtedj.paktb;
                                if (cqfhe == false)
                                {
                                    Notify(CreateEventArgs(oyjmy.haisw, ngcxp.ncbpd));
                                }
                            }
                            else
                            {
                                bzrow = YmodemProcess.rtedj.czqlb;
                            }
                            return 1;
                        }
                    // Waiting for the start request that follows an acknowledged file header; its
                    // last byte also selects streaming mode.
                    case YmodemProcess.rtedj.czqlb:
                        {
                            int result = ReadStartRequest(ref timeout, out bool resend);
                            if (result < 0)
                            {
                                return -1;
                            }
                            if (aygtm == true)
                            {
                                return 1;
                            }
                            if (result == 0)
                            {
                                if (timeout <= 0)
                                {
                                    return 0;
                                }
                                // After a resend the state goes back to wyquu, so the next reply
                                // is treated as a header acknowledgement again.
                                if (resend == true)
                                {
                                    this.retryCount++;
                                    if (this.retryCount >= MaxRetryCount)
                                    {
                                        throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.ProcessingError, lvfcm.rrtbw("Receiver didn’t ACKed the Ymodem packet for {0} consecutive attempts.", MaxRetryCount));
                                    }
                                    gkwns.ohxfq(xdono);
                                    bzrow = YmodemProcess.rtedj.wyquu;
                                }
                                continue;
                            }
                            // A valid start request clears the consecutive-resend count before the
                            // first data block.
                            retryCount = 0;
                            bzrow = YmodemProcess.rtedj.lyrpc;
                            return 1;
                        }
                    // Sends one block and does not wait; the reply is read in oivgp.
                    case YmodemProcess.rtedj.lyrpc:
                        {
                            // The returned count feeds both byte counters; for example, three
                            // 1024-byte blocks give fileBytesSent 3072.
                            int sent = gkwns.clwlu(clqlm, this.blockNumber++, use1K, out endOfFile);
                            fileBytesSent += sent;
                            totalBytesSent += sent;
                            // When cancelled mid-file, the file is ended at once with gkwns.tcjkk
                            // and eotSent is set, skipping the fcdou event.
                            if (cqfhe == true)
                            {
                                if (endOfFile == false)
                                {
                                    iowjg();
                                    endOfFile = true;
                                    gkwns.tcjkk();
                                    gkwns.ohxfq(xdono);
                                    eotSent = true;
                                    bzrow = YmodemProcess.rtedj.oivgp;
                                    return 1;
                                }
                            }

                            // iowjg runs once per file, either here or in the cancel branch above.
                            if (endOfFile == true)
                            {
                                iowjg();
                            }
                            gkwns.ohxfq(xdono);
                            bzrow = YmodemProcess.rtedj.oivgp;
                            ywyrf args = CreateEventArgs(oyjmy.fcdou, ngcxp.oeioi);
                            Notify(args);
                            // The handler can cancel after any block; the block already sent is
                            // still acknowledged in oivgp first.
                            switch (args.ylwrn)
                            {
                                case ngcxp.nlhdm:
                                    cqfhe = true;
                                    return 1;
                                case ngcxp.oeioi:
                                    return 1;
                                default:
                                    throw new InvalidOperationException("Invalid action.");
                            }
                        }
                    // Waiting for a block acknowledgement; after the EOT step the byte following
                    // an ACK is also kept.
                    case YmodemProcess.rtedj.oivgp:
                        {
                            // In streaming mode this returns at once until eotSent is set, so
                            // blocks are sent back to back.
                            int result = ReadAcknowledgement(ref timeout, out bool resend, eotSent, false);
                            if (result < 0)
                            {
                                return -1;
                            }
                            if (aygtm == true)
                            {
                                return 1;
                            }
                            if (result == 0)
                            {
                                if (timeout <= 0)
                                {
                                    return 0;
                                }
                                if (resend == true)
                                {
                                    this.retryCount++;
                                    if (this.retryCount >= MaxRetryCount)
                                    {
                                        throw new Rebex.TerminalEmulation.TerminalException(Rebex.TerminalEmulation.TerminalExceptionStatus.ProcessingError, lvfcm.rrtbw("Receiver didn’t ACKed the Ymodem packet for {0} consecutive attempts.", MaxRetryCount));
                                    }
                                    gkwns.ohxfq(xdono);
                                }
                                continue;
                            }
                            retryCount = 0;
                            if (endOfFile == true)
                            {
                                // The first acknowledgement after the last block calls
                                // gkwns.tcjkk; only the acknowledgement after that completes the
                                // file.
                                if (eotSent == false)
                                {
                                    gkwns.tcjkk();
                                    gkwns.ohxfq(xdono);
                                    eotSent = true;
                                    return 1;
                                }
                                // A completed file raises filesSent, which later enables header
                                // resends in hyhjn and appears in event arguments.
                                this.filesSent++;
                                eotSent = false;
                                bzrow = YmodemProcess.rtedj.hyhjn;
                                if (cqfhe == true)
                                {
                                    return 1;
                                }
                                ywyrf args = CreateEventArgs(oyjmy.jnrhm, ngcxp.oeioi);
                                Notify(args);
                                switch (args.ylwrn)
                                {
                                    case ngcxp.nlhdm:
                                        cqfhe = true;
                                        return 1;
                                    case ngcxp.oeioi:
                                        return 1;
                                    default:
                                        throw new InvalidOperationException("Invalid action.");
                                }
                            }
                            // More data remains, so the next block is sent on the next call.
                            bzrow = YmodemProcess.rtedj.lyrpc;
                            return 1;
                        }
                    // Finished state: further calls report progress without reading.
                    case YmodemProcess.rtedj.paktb:
                        return 1;
                    default:
                        throw new InvalidOperationException("Invalid state.");
                }
            }
        }
        /// <summary>
        /// Returns 1 when the reply counts as an acknowledgement, 0 with resend set when it does
        /// not, or ReadResponse's result when it is 0 or below.
        /// </summary>
        private int ReadAcknowledgement(ref int timeout, out bool resend, bool keepFollowingByte, bool endOfBatch)
        {
            // Streaming mode assumes acknowledgement for everything before the EOT step, without
            // reading.
            if (streaming == true && eotSent == false)
            {
                resend = false;
                return 1;
            }

            int count = ReadResponse(ref timeout, out resend);
            if (count <= 0)
            {
                return count;
            }
            bufferLength = 0;
            // After the closing header, a first byte among those listed is accepted; on channel
            // type odiwz, following 242 bytes are skipped and any rest goes to uekht.qhqbv.
            if (endOfBatch == true)
            {
                if (buffer[0] == 6 || buffer[0] == 1 || buffer[0] == 7 || buffer[0] == 255 || (this.brkrc == wpmgc.odiwz && buffer[0] == 242))
                {
                    count--;
                    int offset = 1;
                    if (this.brkrc == wpmgc.odiwz)
                    {
                        for (; count > 0 && offset < buffer.Length && buffer[offset] == 242; offset++, count--)
                        {
                        }
                    }
                    if (count > 0)
                    {
                        uekht.qhqbv(buffer, offset, count);
                    }
                    return 1;
                }
            }
            // Only the last byte is checked, so earlier bytes in the same read are dropped.
            if (buffer[count - 1] == 6)
            {
                return 1;
            }
            // For example, 06 43 gives count 2: 0x43 moves to buffer[0], bufferLength becomes 1,
            // and the next ReadStartRequest sees it without waiting.
            if (keepFollowingByte == true && count >= 2 && buffer[count - 2] == 6)
            {
                buffer[0] = buffer[count - 1];
                bufferLength = 1;
                return 1;
            }
            resend = true;
            return 0;
        }
        /// <summary>
        /// Returns 1 when the last byte received is 0x43, which turns off streaming, or 0x47, which
        /// turns it on; other bytes ask for a resend.
        /// </summary>
        private int ReadStartRequest(ref int timeout, out bool resend)
        {
            int count = ReadResponse(ref timeout, out resend);
            if (count <= 0)
            {
                return count;
            }
            bufferLength = 0;
            switch (buffer[count - 1])
            {
                case 0x43:
                    streaming = false;
                    return 1;
                case 0x47:
                    streaming = true;
                    return 1;
            }
            resend = true;
            return 0;
        }
        /// <summary>
        /// Returns the count of bytes now in the buffer, 0 when nothing arrived or the transfer was
        /// cancelled, and -1 after setting bzrow to paktb on failure.
        /// </summary>
        private int ReadResponse(ref int timeout, out bool resend)
        {
            // Kept bytes mean the last reply was partly used; new input is appended after them
            // instead of replacing them.
            int length = this.bufferLength;
            if (length == 0)
            {
                int available;
                // The wait loop ends on data, failure, the slice running out, or a due resend.
                do
                {
                    available = WaitForData(ref timeout, out resend);
                    if (available < 0)
                    {
                        return -1;
                    }
                    if (available != 0)
                    {
                        break;
                    }
                } while (timeout > 0 && !resend);
                if (available == 0)
                {
                    return 0;
                }
                bufferLength = uekht.znlxp(buffer, 0, buffer.Length);
                CheckCancel(bufferLength);
            }
            else
            {
                resend = false;
                // Polls with 1 and returns the kept bytes as they are when nothing new is waiting.
                int available = uekht.bqakk(1);
                if (available < 0)
                {
                    bzrow = YmodemProcess.rtedj.paktb;
                    return -1;
                }
                if (available == 0)
                {
                    return bufferLength;
                }
                if (bufferLength < buffer.Length)
                {
                    int read = uekht.znlxp(buffer, bufferLength, buffer.Length - bufferLength);
                    if (read > 0)
                    {
                        bufferLength += read;
                        CheckCancel(read);
                    }
                }
            }
            if (aygtm == true)
            {
                return 0;
            }
            // While the buffer is full and input keeps coming, the last two bytes move to the
            // front and the rest is refilled, so the two bytes ReadAcknowledgement inspects are
            // kept.
            while (bufferLength == buffer.Length && uekht.bqakk(1) > 0)
            {
                System.Buffer.BlockCopy(buffer, buffer.Length - 2, buffer, 0, 2);
                int read = uekht.znlxp(buffer, 2, buffer.Length - 2);
                if (read > 0)
                {
                    bufferLength = 2 + read;
                    CheckCancel(read);
                    if (aygtm == true)
                    {
                        return 0;
                    }
                }
            }
            return bufferLength;
        }
        /// <summary>
        /// Checks only the newest count bytes, starting at bufferLength minus count; two 0x18 bytes
        /// in a row set both aygtm and cqfhe.
        /// </summary>
        private void CheckCancel(int count)
        {
            // After the tail-keeping copy, bufferLength is 2 plus the count read, so the two
            // copied bytes are not scanned twice.
            int l = Math.Max(0, bufferLength - count);
            while (l < bufferLength)
            {
                byte value = buffer[l];
                const byte cancel = 0x18; // cancel character
                if (value == cancel)
                {
                    cancelCount++;
                    if (cancelCount >= 2)
                    {
                        aygtm = true;
                        cqfhe = true;
                        break;
                    }
                }
                else
                {
                    // Any other byte breaks the run, so 18 41 18 does not cancel.
                    cancelCount = 0;
                }
                l++;
            }
        }
        /// <summary>
        /// Waits up to the computed time and returns what uekht.bqakk reports; it also updates the
        /// caller's timeout and can set resend.
        /// </summary>
        private int WaitForData(ref int timeout, out bool resend)
        {
            resend = false;
            int waitTime;
            if (hyfug == true)
            {
                int remaining = ResponseTimeout - (Environment.TickCount - xdono.jgdqg);
                // With hyfug set, cpvbk.iovwt combines 100, the slice remainder and the
                // response-time remainder, and the result is multiplied by 1000; if either
                // remainder is 0 or below, 1 is used.
                waitTime = ((timeout <= 0) || (remaining <= 0) ? 1 : cpvbk.iovwt<int>(new int[] { 100, timeout, remaining }) * 1000);
            }
            else
            {
                // For example, timeout 1000 gives min(100, 1000) times 1000 = 100000, and timeout
                // 40 gives 40000.
                waitTime = ((timeout <= 0) ? 1 : Math.Min(100, timeout) * 1000);
            }
            int available = uekht.bqakk(waitTime);
            if (available < 0)
            {
                bzrow = YmodemProcess.rtedj.paktb;
                return -1;
            }
            if (available == 0)
            {
                if (hyfug == true)
                {
                    // A resend is due only after a 9000 ms silence measured from xdono.jgdqg.
                    resend = Environment.TickCount - xdono.jgdqg >= ResponseTimeout;
                }
            }
            // Recomputed from the slice start in zwane, so repeated waits within one ddgbd call
            // share the same 1000 ms slice.
            timeout = ezjvl - (Environment.TickCount - zwane);
            return available;
        }
        /// <summary>
        /// Takes a snapshot of the current file name, length, time and counters, so the handler
        /// sees values as of the event.
        /// </summary>
        private ywyrf CreateEventArgs(oyjmy eventType, ngcxp action) { return new ywyrf(eventType, fileName, fileLength, fileModified, action, fileBytesSent, totalBytesSent, filesSent); }
    }
}
