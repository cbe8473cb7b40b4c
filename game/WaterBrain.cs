/*
 * Drives a water material every frame. It can optionally blend the wave direction toward a new
 * random one. It derives two scrolling wave offsets and texture matrices from _Speed and
 * _WaveScale, and cycles the caustics textures at framesPerSecond. GetDir keeps prevValue,
 * nextValue and prevTime between frames to interpolate the direction.
 */
using UnityEngine;
using System;

public class WaterBrain : MonoBehaviour 
{
	public Material material;
	private Texture causticsTexture;
	
	/**
	 * List of textures which will be animated for caustics effect
	 */
	public Texture[] caustics;
	 
	public bool randomWaveDirection;
	
	/**
	 * Frame rate for textures animation
	 */
	public float framesPerSecond = 10f;
		
	private Vector2 prevValue = Vector2.zero;
	private Vector2 nextValue = Vector2.zero;
	/// <summary>
	/// A negative start makes the first GetDir call pick an initial nextValue.
	/// </summary>
	private float prevTime = -100000f;
	public float timeFreq = 1.0f/60;
	public float waveSpeed = 3f;
		
	void Update() 
	{
		if(randomWaveDirection) {
			var dir = GetDir();
			var speedDirection = new Vector4(dir.x, dir.y, 0, 0);
			material.SetVector("_Speed", speedDirection);
		}

		var _Speed = material.GetVector("_Speed");
		float _WaveScale = material.GetFloat("_WaveScale");
		// The second layer uses 0.4 and 0.45 of _WaveScale, so the two wave layers scroll and tile
		// at different rates.
		var _WaveScale4 = new Vector4(_WaveScale, _WaveScale, _WaveScale*0.4f, 
			_WaveScale*0.45f);
		double t = Time.timeSinceLevelLoad/20;
		// Translate the waves
		Vector4 _WaveOffset = new Vector4(
			(float)Math.IEEERemainder(_Speed.x*_WaveScale4.x*t, 1),
			(float)Math.IEEERemainder(_Speed.y*_WaveScale4.y*t, 1),
			(float)Math.IEEERemainder(_Speed.z*_WaveScale4.z*t, 1),
			(float)Math.IEEERemainder(_Speed.w*_WaveScale4.w*t, 1)					
		);						
		material.SetVector("_WaveOffset", _WaveOffset);
		material.SetVector("_WaveScale4", _WaveScale4);
		Vector3 scale = renderer.bounds.size;
		// Tiling is multiplied by the renderer's world size on x and z.
		Vector3 waveScale = new Vector3(scale.x * _WaveScale4.x, scale.z * _WaveScale4.y, 1);
		Matrix4x4 textureOffsetMatrix = Matrix4x4.TRS(new Vector3(_WaveOffset.x, _WaveOffset.y, 0), Quaternion.identity, waveScale);
		material.SetMatrix("_WaveMatrix", textureOffsetMatrix);
		waveScale = new Vector3(scale.x * _WaveScale4.z, scale.z * _WaveScale4.w, 1);
		textureOffsetMatrix = Matrix4x4.TRS(new Vector3(_WaveOffset.z, _WaveOffset.w, 0), Quaternion.identity, waveScale);
		material.SetMatrix("_WaveMatrix2", textureOffsetMatrix);
		
		// For example, at 10 frames per second with 8 textures, time 2.35 gives frame 23 and
		// texture 7.
		int causticsPhase = (int)(Time.time*framesPerSecond) % caustics.Length;
		causticsTexture = caustics[causticsPhase];
		material.SetTexture("_Caustics", causticsTexture);
	}

	private Vector2 GetDir()
	{
		float time = Time.time;
		// A phase is one period of 1/timeFreq seconds, 60 by default. Each new phase moves
		// nextValue into prevValue and picks a fresh random target.
		int phase = (int)(time*timeFreq);
		int lastphase = (int)(prevTime*timeFreq);
		if(prevTime < 0) {
			nextValue = UnityEngine.Random.insideUnitCircle; 				
		}
		if(phase!=lastphase)
		{
			prevValue = nextValue;
			nextValue = UnityEngine.Random.insideUnitCircle;
		}
		prevTime = time;
		// The fraction through the current period, smoothstepped between the two targets and
		// scaled by waveSpeed.
		var position = (time*timeFreq-phase);
		return new Vector2(Mathf.SmoothStep(prevValue.x, nextValue.x, position), 
		                   Mathf.SmoothStep(prevValue.y, nextValue.y, position))*waveSpeed;
	}
}
