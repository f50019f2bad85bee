/*
 * Makes each child's z rotation trail the one before it, with the first child trailing this
 * object, so turns ripple down the chain at a rate set by TimeOffset.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  public class SpriteFollowChain : MonoBehaviour
  {
    public Transform[] Children;
    float[] _startRot;

    public float TimeOffset;

    Transform _headTrans;

    void Awake()
    {
      _headTrans = GetComponent<Transform>();

      _startRot = new float[Children.Count()];

      for (int i = 0; i < Children.Count(); i++)
      {
        _startRot[i] = Children[i].localEulerAngles.z;
      }
    }

    void Update()
    {
      for (int i = 0; i < Children.Count(); i++)
      {
        var targ = i == 0 ? _headTrans : Children[i-1];

        // LerpAngle takes the shorter way around, so easing from 350° to 10° passes through 0°
        // rather than back through 180°.
        _startRot[i] = Mathf.LerpAngle(_startRot[i], targ.eulerAngles.z, TimeOffset*Time.deltaTime);
        Children[i].eulerAngles = new Vector3(0, 0, _startRot[i]);
      }
    }
  }
}
