/*
 * Collects core messages and returns them either raw or as presentations built with a supplied
 * formatter. The Get methods return lists; the Flush methods return enumerables, with a separate
 * flush for challenge messages.
 */
using System.Collections.Generic;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Galdelio.Assets.Code.Priderel.Core.Interfaces
{
    public interface IMessageDisplayFetch
    {
        void AddMessage(ICoreMessage message);
        IList<ICoreMessage> GetMessagesAsList();
        /// <summary>
        /// global:: is needed here because, inside this namespace, Priderel would resolve to
        /// Galdelio.Assets.Code.Priderel before the top-level namespace.
        /// </summary>
        IList<IResultPresentation> GetMessagesAsPresentations(global::Priderel.Interfaces.PresentationInterfaces.IResultFormatter formatter);
        void ClearMessages();

        IEnumerable<ICoreMessage> FlushMessagesAsList();

        IEnumerable<IResultPresentation> FlushMessagesAsPresentations(global::Priderel.Interfaces.PresentationInterfaces.IResultFormatter formatter);
        IEnumerable<IResultPresentation> FlushChallengeMessagesAsPresentations(global::Priderel.Interfaces.PresentationInterfaces.IResultFormatter formatter);
    }
}
