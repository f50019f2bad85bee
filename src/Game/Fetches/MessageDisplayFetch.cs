/*
 * Holds story-engine messages in arrival order until a screen takes them. Messages can be read as
 * copies, formatted through an IResultFormatter, or flushed. A flush returns the messages and
 * empties the buffer. The challenge flush removes only IDifficultyResultMessage entries, so the
 * remaining messages wait for a later flush.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Priderel.Core.Interfaces;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Galdelio.Assets.Code.Galdelio.Game.Fetches
{
    /// <summary>
    /// The buffer of story-engine messages between a choice and its result screen. Challenge
    /// messages are flushed first, when the choice is made; the rest wait for the result.
    /// </summary>
    public class MessageDisplayFetch : IMessageDisplayFetch
    {
        private readonly List<ICoreMessage> _messages = new List<ICoreMessage>();

        public void AddMessage(ICoreMessage message)
        {
            // Null messages are dropped, so formatters never receive null from this buffer.
            if (message != null)
            {
                _messages.Add(message);
            }
        }

        public IList<ICoreMessage> GetMessagesAsList()
        {
            // ToList returns a new list, so callers can change it without touching the buffer.
            return _messages.ToList();
        }

        public IList<IResultPresentation> GetMessagesAsPresentations(IResultFormatter formatter)
        {
            // Formats without clearing, so the same messages are formatted again on the next call.
            return _messages.Select(formatter.FormatResult).ToList();
        }

        public void ClearMessages()
        {
            _messages.Clear();
        }

        public IEnumerable<ICoreMessage> FlushMessagesAsList()
        {
            // The copy is taken before Clear, so the returned sequence keeps the messages.
            var messages = _messages.ToList();
            _messages.Clear();
            return messages;
        }

        public IEnumerable<IResultPresentation> FlushMessagesAsPresentations(IResultFormatter formatter)
        {
            // ToList formats every message now, while the flushed copy is still at hand, rather
            // than lazily on enumeration.
            return FlushMessagesAsList().Select(formatter.FormatResult).ToList();
        }

        public IEnumerable<IResultPresentation> FlushChallengeMessagesAsPresentations(IResultFormatter formatter)
        {
            // Challenges keep their original order, and RemoveAll leaves the other messages in
            // their order for the later result flush.
            var challenges = _messages.OfType<IDifficultyResultMessage>().ToList();
            _messages.RemoveAll(x => x is IDifficultyResultMessage);
            return challenges.Select(x => formatter.FormatResult(x)).ToList();
        }
    }
}
