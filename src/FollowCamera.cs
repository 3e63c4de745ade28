using UnityEngine;

/// <summary>
/// Keeps the camera behind and above its target, easing toward that spot each frame, and looks
/// at the target.
/// </summary>
public class FollowCamera : MonoBehaviour
{
  public Transform target;
  public float distance = 7f;
  public float height = 5f;
  public float heightDamping = 2f;
  public float damping = 3f;
  // Height above the target's position that the camera looks at.
  public float lookHeight = 0.5f;

  void LateUpdate()
  {
    if (target == null) {
      return;
    }
    var t = target.position;
    var p = transform.position;
    var d = damping * Time.deltaTime;
    transform.position = new Vector3(
      Mathf.Lerp(p.x, t.x, d),
      Mathf.Lerp(p.y, t.y + height, heightDamping * Time.deltaTime),
      Mathf.Lerp(p.z, t.z - distance, d));
    transform.LookAt(new Vector3(t.x, t.y + lookHeight, t.z));
  }

  public void ChangeDelay(float distance, float height, float heightDamping, float damping, float lookHeight)
  {
    this.distance = distance;
    this.height = height;
    this.heightDamping = heightDamping;
    this.damping = damping;
    this.lookHeight = lookHeight;
  }
}
