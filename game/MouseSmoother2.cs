/*
 * Smooths mouse deltas with a time-weighted running average instead of a buffer. Each call blends
 * the new delta, weighted by deltaTime, with the previous average, weighted by timeAverage, so
 * long frames pull harder toward new input. When acceleration is on, the averaged length above a
 * threshold is added to both sensitivities.
 */
using UnityEngine;
//
//   Performs the mouse smoothing calculation. The mouse sensitivity can be set as well as the mouse smoothing
//     steps and mouse smoothing weight amounts.
//   
//	 Set smoothing steps to one for no mouse smoothing. Smoothing steps greater than one will add mouse smoothing
//	to the mouse movement, which will be noticable during in-game play. Smoothing weight affects the weighted average
//	contribution of the current mouse movement based on past movement. A heavier weight will give more accuracy to past
//	mouse movement, normal weighting puts more emphasis on the current frame and recent frames equally. A weight of 1 will result
//	in an average of all current movement and past movement, estimated by mouseSmoothSteps amount.

//   Mouse acceleration adds additional speed to the mouse movement when moving fast. Not really applicable for gameplay. 
//	 Adjusting mouse acceleration settings, when enabled "MouseAcceleration", will let the user change the threshold before 
//	acceleration kicks in, as well as the appearance of the speed.
//
/// <summary> 
/// This class performs the mouse smoothing operation which is used in ThirdPersonControllerSmooth class
/// </summary> 

[System.Serializable]
public class MouseSmoother2
{
	//mouse sensitivity
	public Vector2 MouseSensitivity=new Vector2(5f,5f);

	//mouse smooth steps and weight values
	public float timeAverage = 0.05f;


	//mouse acceleration settings
	public bool MouseAcceleration=true;
	public float MouseAccelerationThreshold=0.1f;
	
	// Smoothed motion delta
	private Vector2 moveAvg = Vector2.zero;
   
	/// <summary>
	/// Function to reset
	/// </summary>
	public void Reset()
	{
		moveAvg = Vector2.zero;
	}

	/// <summary>
	/// Function to call to perform the mouse smoothing operation. 
	/// deltaTime given for same reasons as mouseMove.
	/// </summary>
	/// <param name="mouseMove">The mouse movement multiplied by delta time</param>
	/// <returns>Smoothed mouse movement</returns>
	public Vector2 UpdateMouseLook(Vector2 mouseMove, float deltaTime)
	{
		// Adjust the motion vector
		moveAvg = (mouseMove * deltaTime + moveAvg * timeAverage)
				/ ( deltaTime + timeAverage );

		// Build the final vector
		Vector2 smoothMouse = moveAvg;
		
		//acceleration portion		
		float acc = 0f;
		if (MouseAcceleration)
		{
			// The sign does not matter, since both values are squared below.
			float dX = smoothMouse.x;
			float dY = smoothMouse.y;
			// There is no frame-time scaling here. (0.06,0.08) gives exactly 0.1, which is not
			// above the threshold, so acc stays 0.
			acc = Mathf.Sqrt((dX * dX) + (dY * dY));
			acc=(acc <= MouseAccelerationThreshold) ? 0 : acc;
		}
		
		//apply sensitivity and acceleration to the mouse movement
		float finalX=smoothMouse.x*(MouseSensitivity.x+acc);
		float finalY=smoothMouse.y*(MouseSensitivity.y+acc);
		
		//return final mouse movement
		return new Vector2(finalX,finalY);
	}
}
