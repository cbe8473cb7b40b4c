/*
 * Turns raw mouse deltas into smoothed, sensitivity-scaled look deltas, one call per frame. A list
 * keeps recent deltas. Each call trims it to MouseSmoothSteps, appends the new delta and takes a
 * weighted average from newest to oldest. Each older entry's weight is multiplied by
 * MouseSmoothWeight divided by a frame-rate factor. When acceleration is on, the averaged speed
 * above a threshold is added to both sensitivities.
 */
using UnityEngine;
using System.Collections.Generic;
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
public class MouseSmoother
{
	//mouse sensitivity
	public Vector2 MouseSensitivity=new Vector2(5f,5f);

	//mouse smooth steps and weight values
	public int MouseSmoothSteps=10;
	public float MouseSmoothWeight=0.5f;

	//mouse acceleration settings
	public bool MouseAcceleration=true;
	public float MouseAccelerationThreshold=0.4f;

	//The list of mouse changes over the current mouse smooth steps interval.
	private List<Vector2> m_MouseSmoothBuffer=new List<Vector2>();

	/// <summary>
	/// Function to reset the temporary mouse movement storage so new mouse movement can be stored.
	/// </summary>
	public void Reset()
	{
		m_MouseSmoothBuffer.Clear();
		for (int i = 0; i < MouseSmoothSteps; ++i)
		{
			m_MouseSmoothBuffer.Add(Vector2.zero);
		}
	}

	/// <summary>
	/// Function to call to perform the mouse smoothing operation.
	/// </summary>
	/// <param name="mouseMove">Current mouse movement</param>
	/// <returns>Smoothed mouse movement</returns>
	public Vector2 UpdateMouseLook(Vector2 mouseMove)
	{
		//guard new smoothing inputs:
		MouseSmoothSteps=Mathf.Clamp(MouseSmoothSteps,1,20);
		MouseSmoothWeight=Mathf.Clamp01(MouseSmoothWeight);
		
		//update the temporary mouse movement storage:
		while (m_MouseSmoothBuffer.Count > MouseSmoothSteps){
			m_MouseSmoothBuffer.RemoveAt(0);
		}

		//add current mouse movement to the smooth buffer
		m_MouseSmoothBuffer.Add(mouseMove);
		
		//assume 60 updates per second (25 for fixed time physics calc)
		float frameRateAdjust=Time.deltaTime*60f;
		float weight=1f;
		Vector2 avgMouseChange=Vector2.zero;
		float wsum=0f;
		//go from newest to oldest to calculate mouse smoothing:
		for (int i=m_MouseSmoothBuffer.Count-1;i>0;--i){
			// At 60 fps frameRateAdjust is 1, so with weight 0.5 the newest deltas weigh 1, 0.5,
			// 0.25. At 30 fps it is 2 and they weigh 1, 0.25, 0.0625, so older input fades over
			// about the same time.
			avgMouseChange+=m_MouseSmoothBuffer[i]*weight;
			wsum+=1f*weight;
			
			//increment the weight since frame before last was added to smooth movement. 
			//mouseSmoothWeight is adjusted by frame rate to make weight dependent only on time.
			weight*=MouseSmoothWeight/frameRateAdjust;
		}
		// The first term already adds 1, so this only matters when nothing was summed; it then
		// keeps the division from being by zero.
		wsum=Mathf.Max(wsum,1f);
		
		//average out the smooth mouse change by dividing by num steps
		Vector2 smoothMouse=avgMouseChange/wsum;


		
		//acceleration portion
		float acc=0f;
		float dAbsX=Mathf.Abs(smoothMouse.x);
		float dAbsY=Mathf.Abs(smoothMouse.y);
		if (MouseAcceleration){
			// Dividing by the frame factor compares movement per sixtieth of a second. Smoothed
			// (0.3,0.4) at 60 fps gives 0.5, above the 0.4 threshold, so 0.5 is added to both
			// sensitivities.
			acc = Mathf.Sqrt((dAbsX * dAbsX) + (dAbsY * dAbsY))/frameRateAdjust;
			acc=(acc <= MouseAccelerationThreshold) ? 0 : acc;
		}
		
		//apply sensitivity and acceleration to the mouse movement
		float finalX=smoothMouse.x*(MouseSensitivity.x+acc);
		float finalY=smoothMouse.y*(MouseSensitivity.y+acc);
		
		//return final mouse movement
		return new Vector2(finalX,finalY);
	}

}
