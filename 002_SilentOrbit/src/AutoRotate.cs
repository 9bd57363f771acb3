/*
 * Each frame adds speed times the frame time to the z Euler angle, so speed is degrees per second.
 */
using UnityEngine;

public class AutoRotate : ChainsawBehaviour
{
    public float speed = 1;

	public AutoRotate() {
	}
	
	void Update()
    {
        Vector3 rot = transform.rotation.eulerAngles;

        rot.z += Time.deltaTime * speed;
        transform.rotation = Quaternion.Euler(rot);
    }
}
