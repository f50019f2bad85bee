/*
 * Collects the outcome of one engine action: a success flag fixed at construction, an optional
 * reason, and an ordered message list that later steps append to. Null messages are dropped on
 * add, so readers of GetMessages never see null entries.
 */
using System.Collections.Generic;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result
{
    /// <summary>
    /// Outcome of an engine action with the messages it produced, in order.
    /// </summary>
    public class CoreResultInfo
    {
        private readonly List<ICoreMessage> _messages = new List<ICoreMessage>();

        public CoreResultInfo(bool success)
        {
            Success = success;
        }

        public CoreResultInfo(bool success, string reason) : this(success)
        {
            Reason = reason;
        }

        public bool Success { get; private set; }
        /// <summary>
        /// Settable after construction, unlike Success, so a later step can mark an existing
        /// success as compromised.
        /// </summary>
        public bool CompromisedSuccess { get; set; }
        // Why it failed.
        public string Reason { get; private set; }

        public IEnumerable<ICoreMessage> GetMessages()
        {
            return _messages;
        }

        public void AddMessage(ICoreMessage message)
        {
            if (message != null)
            {
                _messages.Add(message);
            }
        }

        public void AddMessages(IEnumerable<ICoreMessage> messages)
        {
            // A null sequence throws when enumerated here; null items inside it are skipped by
            // AddMessage.
            foreach (var message in messages)
            {
                AddMessage(message);
            }
        }
    }
}
