/*
 * DoRotate moves the camera onto the target, offsets it by Height and Depth and aims it at the
 * target; Update then orbits it around that target about the vertical axis at Speed degrees per
 * second until Stop is called.
 */
using UnityEngine;

public class CameraObjectRotator : MonoBehaviour {
    bool rotate;
    public Transform Center;
    public float Speed;
    public float Height;
    public float Depth;
	// Use this for initialization
	void Start () {
	
	}

    public void DoRotate(Transform position)
    {
        transform.position += position.position - transform.position;
        transform.position += new Vector3(0, Height, Depth);
        transform.LookAt(position.position);
        rotate = true;
        Center = position;
    }
    public void Stop()
    {
        rotate = false;
    }
	// Update is called once per frame
	void Update () {
        if (rotate)
        {
            transform.RotateAround(Center.transform.position, Vector3.up, Speed * Time.deltaTime);
        }
	}
}
