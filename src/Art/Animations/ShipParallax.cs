/*
 * Slides every transform in Trans along local x between Min and Max, easing toward the offset last
 * passed to SetOffset.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  public class ShipParallax : MonoBehaviour
  {
    public Transform[] Trans;

    public float Min;
    public float Max;

    float _offset = 0.0f;
    float _curOff = 0.0f;

    float crossfadeTime = 1.0f;

    public void SetOffset(float offset)
    {
      _offset = offset;
    }

    void Update()
    {
      _curOff = Mathf.Lerp(_curOff, _offset, Time.deltaTime*crossfadeTime);

      // The offset is mapped from −1..1 onto 0..1, so −1 gives Min, 0 gives the midpoint, and 1
      // gives Max.
      var amt = (_curOff + 1.0f) * 0.5f;
      float targ = Mathf.Lerp(Min, Max, amt);
      
      for (int i = 0; i < Trans.Length; i++)
      {
        Trans[i].localPosition = new Vector3(targ, Trans[i].localPosition.y, Trans[i].localPosition.z);
      }
    }
  }
}
