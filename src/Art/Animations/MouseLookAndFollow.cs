using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  public class MouseLookAndFollow : MonoBehaviour
  {
    public float FollowSpeed = 5.0f;

    Transform _trans;

    void Awake()
    {
      _trans = GetComponent<Transform>();
    }

    void Update()
    {
      var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      // Drops the camera's z so the target lies on the z = 0 plane.
      var target = new Vector3(mousePos.x, mousePos.y);

      _trans.position = Vector3.Lerp(_trans.position, target, Time.deltaTime * FollowSpeed);

      // The angle is of the line from this object to the target. Subtracting 90 points local up,
      // not right, along it.
      float angle = Mathf.Atan2(target.y - _trans.position.y, target.x - _trans.position.x) * Mathf.Rad2Deg;

      _trans.rotation = Quaternion.Euler(0,0,angle-90);
    }
  }
}
