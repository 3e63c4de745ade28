/*
 * Each frame, faces target and moves right; with no target, only turns toward lookTarget.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{

    public Transform target;
	public Transform lookTarget;
	public float speed = 10;

    void Update()
    {
        if (target != null)
        {
            // 向きを変える
            transform.LookAt(target);
            // 自身から右方向に一定の速度で移動させる
            transform.Translate(Vector3.right / speed * Time.deltaTime);
        }
        else if (lookTarget != null)
		{
			 transform.LookAt(lookTarget);
		}
    }
}
