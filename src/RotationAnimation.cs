/*
 * Spins this object about z at Speed degrees per second, using a negative rate for clockwise. It
 * spins only while its renderer is visible, because Awake disables the component until
 * OnBecameVisible turns it on.
 */
using UnityEngine;

public class RotationAnimation : MonoBehaviour
{
  public enum RotDir{ Clockwise, Anticlockwise}

  public RotDir RotationDirection;
  [Range(0, 100)]
  public float Speed;

  Transform _trans;

  void Awake()
  {
    _trans = GetComponent<Transform>();
    enabled = false;
  }
    
  void Update()
  {
    _trans.Rotate(0f, 0f, (RotationDirection == RotDir.Clockwise ? -Speed : Speed) * Time.deltaTime);
  }

  void OnBecameVisible()
  {
    enabled = true;
  }

  void OnBecameInvisible()
  {
    enabled = false;
  }
}
