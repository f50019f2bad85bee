/*
 * Cycles the attached SpriteRenderer through Sprites forever from a coroutine started in Start,
 * showing one frame and then yielding Yielders.Get(.025f) before the next.
 */
using Galdelio.Assets.Code.Galdelio.Game.Data;
using System.Collections;
using System.Linq;
using UnityEngine;
namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteFrameAnim : MonoBehaviour
    {
        public Sprite[] Sprites;
        private int _curIndex;
        private SpriteRenderer _spriteRenderer;
        /// <summary>
        /// Awake runs before Start, so the renderer is cached before the loop first uses it.
        /// </summary>
        void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }
        void Start()
        {
            StartCoroutine(AnimWings());
        }
        IEnumerator AnimWings()
        {
            while (true)
            {
                _spriteRenderer.sprite = Sprites[_curIndex];
                // After the last frame the index wraps to zero, so with three sprites the order is
                // 0, 1, 2, 0.
                if (_curIndex < Sprites.Count() - 1)
                {
                    _curIndex++;
                }
                else
                {
                    _curIndex = 0;
                }
                yield return Yielders.Get(.025f);
            }
        }
    }
}
