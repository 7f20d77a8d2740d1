using UnityEngine;

/// <summary>
/// Orbits this object around RotatePoint; RotatePoint must be assigned or Update throws every
/// frame.
/// </summary>
public class RotateAroundScript : MonoBehaviour {
	
	public Transform RotatePoint;
	public float Speed = 1.0f;
	public Vector3 RotateVector = Vector3.up;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is in degrees per second, since it is scaled by frame time; a paused game
		// (timeScale 0) stops the orbit.
		transform.RotateAround (RotatePoint.position, RotateVector, Speed * Time.deltaTime);
	}
}
