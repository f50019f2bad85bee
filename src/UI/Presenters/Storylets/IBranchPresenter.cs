/*
 * Contract for one branch choice. Initialize binds its presentation and click action, and
 * ReturnBranch gives back an int. ShowChallengeResult returns an IEnumerator, so it can run as a
 * coroutine over the result messages before invoking the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IBranchPresenter : IPresenter
    {
        void Initialize(BranchPresentation item, Action onClick);
        int ReturnBranch();
        IEnumerator ShowChallengeResult(IEnumerable<IResultPresentation> messages, bool isCompromisedSuccess, Action callback);
    }
}
