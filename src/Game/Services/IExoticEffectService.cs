/*
 * Processes exotic effects from an event, returning a CoreResultInfo, or from a string, and
 * supplies the game-end effect as an Action.
 */
using System;
using Priderel.Core.Result;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public interface IExoticEffectService
    {
        void Init();
        /// <summary>
        /// global:: is needed because, inside this namespace, Priderel would resolve to
        /// Galdelio.Assets.Code.Priderel first.
        /// </summary>
        CoreResultInfo ProcessExoticEffects(global::Priderel.Core.Event theEvent);
        void ProcessExoticEffectsString(string exoticEffect);
        Action ReturnGameEndEffect();
    }
}
