/*
 * Turns the camera toward the side of the player to move. Rotate computes the angle. Update then
 * waits Delay seconds and orbits the camera around Point about the vertical axis at Speed degrees
 * per second until that angle is covered. Finally it stores the resulting position and rotation in
 * UserInterface.
 */
using UnityEngine;

public class CameraNextRotator : MonoBehaviour {

    public Transform Point;
    public float Angle = 180;
    public float Speed = 30;
    public float Delay = 0.5f;
    private float timer;
    private bool rotate;
    private float currentAngle;
	void Start () {
	
	}
	
    void Update()
    {
    if (rotate)
        {
            if (timer < Delay)
            {
                timer += Time.deltaTime; 
                return;
            }
            // An angle of 0, when the camera already faces the right side, ends the turn on the
            // first frame after the delay.
            if (currentAngle >= Angle)
            {
                rotate = false;
                UserInterface.Instance.currentPosition = new Vector3(UserInterface.Instance.transform.position.x,UserInterface.Instance.transform.position.y,UserInterface.Instance.transform.position.z);
                UserInterface.Instance.currentEulerAngles = new Vector3(UserInterface.Instance.transform.eulerAngles.x, UserInterface.Instance.transform.eulerAngles.y, UserInterface.Instance.transform.eulerAngles.z);
                
                return;
            }
            float change = Speed * Time.deltaTime;
            // The last step is clamped so the total is exactly Angle: with Angle 180, 175 already
            // turned and a step of 10, only 5 is turned.
            if (currentAngle + change > Angle)
            {
                change = Angle - currentAngle;
            }
            currentAngle += change;

            
        transform.RotateAround(Point.position, Vector3.up, change);
        }
    }
    public void Rotate()
    {
        UserInterface.Instance.ReturnCamera();
        rotate = true;
        timer = 0;
        currentAngle = 0;
        Angle = GetAngle();
    }

    /// <summary>
    /// Angle needed to face the current player: white looks at yaw 0 (360), black at yaw 180.
    /// Example: black's turn from yaw 0 or 360 gives 180; white's turn from yaw 180 gives 180, from
    /// yaw 0 no turn.
    /// </summary>
    private float GetAngle()
    {
        float result = transform.rotation.eulerAngles.y;
        if (ChessGameMaster.Instance.Situation.CurrentPlayer == Player.White)
        {
            return (360 - result) % 360;
        }
        return (540 - result) % 360;
    }
}
