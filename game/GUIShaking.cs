/*
 * While shake is set, moves this element around its initial local position along a looping path,
 * and holds it at rest when shake is cleared or the script is disabled.
 */
using UnityEngine;

public class GUIShaking: MonoBehaviour
{
	public Vector3 initialLocalPos;
	
	public bool guiShake=true;
	public Vector2 shakeDistance=new Vector2(0.2f,0.3f);
	public float shakeSpeed=5;
	public bool shake;
	
	private Transform t;
	private float percentage;
	
	void Awake()
	{
		t=transform;		
	}
	
	void Update()
	{
		if(guiShake){
			// init percentage
			if(shake) percentage=1;
			else percentage=0;
			
			float vx=initialLocalPos.x+shakeDistance.x*Mathf.Sin(Time.time*shakeSpeed+Mathf.PI/2);
			float vxx=initialLocalPos.x*(1-percentage)+vx*percentage;
			
			// Y runs at twice the frequency of x, which is shifted a quarter turn, so with the
			// defaults the path is a figure-eight of ±0.2 by ±0.3.
			float vy=initialLocalPos.y+shakeDistance.y*Mathf.Sin(Time.time*(shakeSpeed*2));
			float vyy=initialLocalPos.y*(1-percentage)+vy*percentage;
			
			t.localPosition=new Vector3(vxx, vyy, t.localPosition.z);
		}
	}
	
	void OnDisable()
	{
		if(guiShake)
			t.localPosition=new Vector3(initialLocalPos.x, initialLocalPos.y, t.localPosition.z);
	}
	
}
