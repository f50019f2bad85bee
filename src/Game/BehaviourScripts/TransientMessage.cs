/*
 * Shows a text message in the world near the player. Init sets the text and sizes the collider to
 * it. It then places the message at the first of three spots, 300 units along the player's up,
 * right and left, whose text-sized box overlaps no 2D collider. The text fades in over two
 * seconds, stays thirty seconds on a UniRx timer bound to this object, then fades out and raises
 * OnEnd. If no spot is free, the message stays transparent where it was.
 */
using UnityEngine;
using System;
using System.Collections;
using Priderel.Core.Result;
using TMPro;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Game.BehaviourScripts
{
    

    public class TransientMessage : MonoBehaviour
    {
        public TextMeshPro Text;
        public BoxCollider2D Collider;

        private Transform _trans;
        /// <summary>
        /// Same grey as _baseColor with alpha 0, so the fades change only opacity.
        /// </summary>
        private Color _clear = new Color(0.87f, 0.87f, 0.87f, 0);
        private Color _baseColor = new Color(0.87f, 0.87f, 0.87f);
        private const float FadeTime = 2;
        private const double MessageDuration = 30d;

        public Action OnEnd;
        public Action OnReturnToTitle;

        private void Awake()
        {
            _trans = GetComponent<Transform>();
        }

    private void Start()
        {
            Text.faceColor = _clear;
        }

        public void Init(Transform player, String text)
        {
            Text.faceColor = _clear;
            Text.text = text;
            // Rebuilds the mesh so Text.bounds reflects the new text before the collider and the
            // empty-space check read it.
            Text.ForceMeshUpdate();
            Collider.size = Text.bounds.size;
            var position = SuggestLocation(player);
            // With no free spot, the message is neither moved nor faded in, and OnEnd is not
            // raised.
            if (position.IsSuccess)
            {
                _trans.position = position.Content;
                StartCoroutine(FadeIn());
            }
        }

        private Result<Vector3> SuggestLocation(Transform player)
        {
            const float dist = 300f;
            // Candidates in order: the player's up, then right, then left, as world-space offsets.
            var positions = new[] { player.up * dist, player.right * dist, -player.right * dist };

            foreach (var pos in positions)
            {
                var newPos = player.position + pos;
                if (IsEmpty(newPos))
                    return Result<Vector3>.Success(newPos);
            }
            return Result<Vector3>.Failure("Couldn't find an empty space");
        }

        private IEnumerator FadeIn()
        {
            var cur = 0f;

            while (cur < FadeTime)
            {
                cur += Time.deltaTime;
                Text.faceColor = Color.Lerp(_clear, _baseColor, cur / FadeTime);
                yield return null;
            }
            // This timer is disposed with the object but still fires after a disable;
            // BeginFadeout checks activeSelf for that reason.
            Observable.Timer(TimeSpan.FromSeconds(MessageDuration)).Subscribe(x => BeginFadeout()).AddTo(this);
        }

        private void BeginFadeout()
        {
            if(!gameObject.activeSelf)
                StopAllCoroutines();
            else
                StartCoroutine(FadeOut());
        }

        private IEnumerator FadeOut()
        {
            var cur = 0f;
            while (cur < FadeTime)
            {
                cur += Time.deltaTime;
                Text.faceColor = Color.Lerp(_baseColor, _clear, cur / FadeTime);
                yield return null;
            }

            OnEnd?.Invoke();
        }

        /// <summary>
        /// Stops any running fade. Re-enabling does not resume it, so OnEnd comes only from a
        /// fade-out that completes.
        /// </summary>
        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private bool IsEmpty(Vector3 pos)
        {
            // Empty means no 2D collider on any layer overlaps an unrotated box of the text's size
            // centred there.
            return Physics2D.OverlapBox(pos, Text.bounds.size, 0f) == null;
        }
    }
}
