using System;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Handlers
{
    /// <summary>
    /// A trigger circle that runs its action each time the player enters it.
    /// </summary>
    public class MessageHandler : MonoBehaviour
    {
        private Action _onEnter;

        public void Init(int radius, Action onEnter)
        {
            _onEnter = onEnter;
            var circleCollider = gameObject.AddComponent<CircleCollider2D>();
            circleCollider.radius = radius;
            circleCollider.isTrigger = true;
        }

        public void OnTriggerEnter2D(Collider2D col)
        {
            if (_onEnter != null && col.gameObject.HasTag(TagName.Player))
            {
                _onEnter();
            }
        }
    }
}
