/*
 * Each frame copies this object's world position and Euler rotation onto Follower, so Follower
 * tracks it exactly with no smoothing.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  public class FollowPath : MonoBehaviour
  {
    public Transform Follower;

    Transform _trans;

    void Awake()
    {
      _trans = GetComponent<Transform>();
    }

    void Update()
    {
      Follower.eulerAngles = _trans.eulerAngles;
      Follower.position = _trans.position;
    }
  }
}
