using Priderel.Core;
using Priderel.Core.Result;
using Galdelio.Assets.Code.Galdelio.UI;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    /// <summary>
    /// Holds at most one pending end-game action, which is set from a quality-state string and
    /// cleared once it runs.
    /// </summary>
    public class ExoticEffectService : IExoticEffectService
    {
        private readonly IDeathInterstitialController _deathController;
        private readonly IUIDirector _uiDirector;
        private readonly ILogger _logger;

        public const string END_GAME = "[GAME_END_EFFECT]";
        //Could be more added here, but as its currently the only one, didnt feel the need to make this file excessivley heavy with lookups as of now

        /// <summary>
        /// stores a specific reference for end game exotic effect if found
        /// </summary>
        private System.Action _gameEndEffect;

        public ExoticEffectService(IDeathInterstitialController deathController, 
            IUIDirector uiDirector, ILogger logger)
        {
            _deathController = deathController;
            _uiDirector = uiDirector;
            _logger = logger;
            Init();
        }

        public void Init()
        {
            _gameEndEffect = null;
        }

        /// <summary>
        /// method - used to call any exotic effects via a storylet - triggered via choice effect
        /// </summary>
        /// <param name="theEvent"></param>
        /// <returns></returns>
        public CoreResultInfo ProcessExoticEffects(Event theEvent)
        {
            return new CoreResultInfo(success: true);
        }
        
        /// <summary>
        /// method for effects triggered via quality states - mostly used for overrides. 
        /// </summary>
        /// <param name="exoticEffect"></param>
        public void ProcessExoticEffectsString(string exoticEffect)
        {
            // Only an exact, case-sensitive match of END_GAME sets the action. Any other string is
            // ignored and leaves any pending action in place.
            if (exoticEffect == END_GAME)
            {
                _gameEndEffect = EndGame;
            }
        }
        
        /// <summary>
        /// method - returns system.action for result/ending of specific exotic effects (but also used just for end game)
        /// </summary>
        /// <returns></returns>
        public System.Action ReturnGameEndEffect()
        {
            // Returns null when no end-game effect is pending.
            return _gameEndEffect;
        }

        private void EndGame()
        {
            _logger.Log(("Exotic Effect For End Game Called"));
            // A crossfade with 2 as its first argument leads into the death interstitial. The
            // pending action is then cleared so it cannot fire twice.
            _uiDirector.Crossfade(2,_deathController.Init);
            _gameEndEffect = null;
        }
    }
}
