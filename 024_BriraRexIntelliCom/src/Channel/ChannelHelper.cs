/*
 * Static guards around IChannel calls. Each send or command method first checks for a null channel
 * and logs the failure with the message header name. Depending on the method, it then throws,
 * returns a status, returns a reply or returns null; otherwise it forwards the call to the
 * channel. It also hands out process-wide channel ids from a shared counter.
 */
using System.Threading.Tasks;
using BriraRex.IntelliCom.Exceptions;
using BriraRex.IntelliCom.Messaging;
using GARVARO.Infrastructure;

namespace BriraRex.IntelliCom.Channel
{
    public static class ChannelHelper
    {

        /// <summary>
        /// Return Next unique Channel Id
        /// </summary>
        public static int GetNextChannelId()
        {
            // Interlocked keeps ids distinct across threads; the counter starts at 0, so the first
            // id is 1, and past int.MaxValue it wraps to int.MinValue.
            return System.Threading.Interlocked.Increment(ref channelIdCounter);
        }
        private static int channelIdCounter;

        public static Task SendMessageAsync(IChannel channel, Message message)
        {
            if (channel == null)
            {
                Logger.LogError(i18n.FAILED_SEND_SERVICE_UNAVAILABLE + (message?.Header?.Name));
                // Unlike the Try variant, a missing channel is an exception here, and it carries
                // ServiceUnavailable.
                throw new CommunicationException(new CommunicationResult(StatusCode.ServiceUnavailable));
            }
            return channel.SendMessageAsync(message);
        }


        public static Task<StatusCode> TrySendMessageAsync(IChannel channel, Message message)
        {
            if (channel == null)
            {
                Logger.LogError(i18n.FAILED_SEND_SERVICE_UNAVAILABLE + (message?.Header?.Name));
                return Task.FromResult(StatusCode.ServiceUnavailable);
            }

            return channel.TrySendMessageAsync(message);
        }

        /// <summary>
        ///     Use Command to return either command reply or command result
        /// </summary>
        /// <returns>Command reply or command service unavailable</returns>
        public static Task<Message> CommandAsync(IChannel channel, Message message, int timeoutMs)
        {
            if (channel == null)
            {
                Logger.LogError(i18n.FAILED_SEND_SERVICE_UNAVAILABLE + (message?.Header?.Name));
                // The reply is built from the request header, so the caller gets a normal reply
                // message whose Header.Result holds ServiceUnavailable.
                return Task.FromResult(Message.CreateReply(message.Header, new CommunicationResult(StatusCode.ServiceUnavailable)));
            }

            return channel.CommandAsync(message, timeoutMs);
        }

        public static async Task<CommunicationResult> CommandStatusAsync(IChannel channel, Message message, int timeoutMs)
        {
            var result = await CommandAsync(channel, message, timeoutMs).ConfigureAwait(false);

            // A null reply maps to ServiceUnavailable; a missing channel already arrives as a
            // reply, so its result comes through Header.Result.
            if (result == null)
            {
                return new CommunicationResult(StatusCode.ServiceUnavailable);
            }
            return result.Header.Result;

        }



        /// <summary>
        ///     Use CommandResult to return either command reply or command result
        /// </summary>
        /// <returns>Command reply or null when the service is unavailable</returns>
        public static Task<T> CommandReplyAsync<T>(IChannel channel, Message message, int timeoutMs) where T : class
        {
            if (channel == null)
            {
                Logger.LogError(i18n.FAILED_SEND_SERVICE_UNAVAILABLE + (message?.Header?.Name));
                return Task.FromResult<T>(null);
            }
            return channel.CommandReplyAsync<T>(message, timeoutMs);
        }
    }
}
