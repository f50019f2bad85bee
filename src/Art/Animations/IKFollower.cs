/*
 * Pins this object to Target's position each frame and eases its z rotation toward Target's. Only
 * the z angles are read, so rotation on the other axes is dropped.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  public class IKFollower : MonoBehaviour
  {
    public float FollowSpeed;
    public Transform Target;

    Transform _self;

    void Awake()
    {
      _self = GetComponent<Transform>();
    }

    void Update()
    {
      _self.position = Target.position;
      _self.rotation = Quaternion.Lerp(Quaternion.Euler(0, 0, _self.eulerAngles.z), Quaternion.Euler(0, 0, Target.eulerAngles.z), FollowSpeed*Time.deltaTime);
    }
  }
}
