/*
 * Replays the Animation component's default clip over and over while the renderer is visible,
 * waiting a random Min to Max between starts, and stops that loop when the renderer becomes
 * invisible.
 */
#region using

using System.Collections;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using UnityEngine;

#endregion

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  [RequireComponent(typeof(Animation))]
  public class RandomisedAnimation : MonoBehaviour
  {
    private Animation _animation;
    [Header("Seconds until next anim")]
    public float Min;
    public float Max;

    Coroutine _animationCoroutine;

    void Awake()
    {
      _animation = GetComponent<Animation>();
    }

    void OnBecameVisible()
    {
      _animationCoroutine = StartCoroutine(PlayAnim());
    }

    void OnBecameInvisible()
    {
      StopCoroutine(_animationCoroutine);
    }
    

    IEnumerator PlayAnim()
    {
      while (true)
      {
        _animation.Play();

        yield return Yielders.Get(UnityEngine.Random.Range(Min, Max));
      }
    }
  }
}
