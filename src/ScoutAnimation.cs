/*
 * Plays a fly-off or fly-back animator state while staying pinned to the player's position, then
 * destroys the object. StartAnimation must be called before Update runs, because Update reads the
 * player transform and the animator.
 */
using UnityEngine;

public class ScoutAnimation : MonoBehaviour
{
  Animator _animator;
  bool _selfDestruct;
  private Transform _playerTransform;
  private bool _returning;

  public void StartAnimation(bool returning, Transform playerTransform)
  {
    _returning = returning;
    _playerTransform = playerTransform;
    _animator = GetComponent<Animator>();
    _animator.Play(returning ? "FlyBack" : "FlyOff");
  }

  void Update()
  {
    transform.position = _playerTransform.position;

    if (!_selfDestruct)
    {
      // Once the layer-0 state is anything other than Empty, destruction is scheduled after that
      // state's length, and the flag makes sure this happens only once.
      if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Empty"))
      {
        _selfDestruct = true;
        Destroy(gameObject, GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
      }
    }
  }
}
