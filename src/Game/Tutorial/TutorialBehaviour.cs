/*
 * Tutorial prompt that stays active only if the tutorial service says it should be shown. On Start
 * it fills the input tokens in its text. Once the player enters its trigger it marks itself read,
 * and after that it deactivates when it leaves view.
 */
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.PlayerInput;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using TMPro;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.Tutorial
{
    public class TutorialBehaviour : MonoBehaviour
    {
        [Inject]
        private ITutorialService _tutorialService;
        [Inject]
        private IPlayerInput _playerInput;
        public int TutorialId;
        public TextMeshPro Text;
        private bool _hasBeenRead = false;

        void Awake()
        {
            gameObject.SetActive(_tutorialService.ShouldDisplayTutorial(TutorialId));
        }

        private void Start()
        {
            // Start runs only for an active object, so a tutorial hidden in Awake does this
            // replacement only if it is activated later.
            Text.text = InputHelper.ReplaceInputTokens(Text.text, _playerInput);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Only a player-tagged collider marks the tutorial read; other colliders entering the
            // trigger are ignored.
            if (other.HasTag(TagName.Player))
            {
                _tutorialService.MarkTutorialAsRead(TutorialId);
                _hasBeenRead = true;
            }
        }

        private void OnBecameInvisible()
        {
            // Unity calls this once no camera renders the object, so a read tutorial stays visible
            // until it leaves view.
            if (_hasBeenRead)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
