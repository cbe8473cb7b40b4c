/*
 * Scales a legacy particle emitter on this object once at start, multiplying minSize, maxSize and
 * every velocity setting by one factor. A value of 2 doubles them all and 1 leaves them unchanged.
 */
using UnityEngine;

[System.Serializable]
public class ParticleScale : MonoBehaviour
{
	/// <summary>
	/// A value of 0 would set every size and velocity to zero.
	/// </summary>
	public float particleScale = 1;
	
	/// <summary>
	/// Runs only once, so changing particleScale later has no effect on the emitter.
	/// </summary>
	public virtual void Start ()
	{
		this.particleEmitter.minSize = this.particleEmitter.minSize * this.particleScale;
		this.particleEmitter.maxSize = this.particleEmitter.maxSize * this.particleScale;
		this.particleEmitter.worldVelocity = this.particleEmitter.worldVelocity * this.particleScale;
		this.particleEmitter.localVelocity = this.particleEmitter.localVelocity * this.particleScale;
		this.particleEmitter.rndVelocity = this.particleEmitter.rndVelocity * this.particleScale;
		this.particleEmitter.angularVelocity = this.particleEmitter.angularVelocity * this.particleScale;
		this.particleEmitter.rndAngularVelocity = this.particleEmitter.rndAngularVelocity * this.particleScale;
	}
	
	public virtual void Update ()
	{
	}
	
	public virtual void Main ()
	{
	}
	
}
