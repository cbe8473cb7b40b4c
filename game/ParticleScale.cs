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
		((ParticleEmitter)this.particleEmitter).minSize = ((ParticleEmitter)this.particleEmitter).minSize * this.particleScale;
		((ParticleEmitter)this.particleEmitter).maxSize = ((ParticleEmitter)this.particleEmitter).maxSize * this.particleScale;
		((ParticleEmitter)this.particleEmitter).worldVelocity = ((ParticleEmitter)this.particleEmitter).worldVelocity * this.particleScale;
		((ParticleEmitter)this.particleEmitter).localVelocity = ((ParticleEmitter)this.particleEmitter).localVelocity * this.particleScale;
		((ParticleEmitter)this.particleEmitter).rndVelocity = ((ParticleEmitter)this.particleEmitter).rndVelocity * this.particleScale;
		((ParticleEmitter)this.particleEmitter).angularVelocity = ((ParticleEmitter)this.particleEmitter).angularVelocity * this.particleScale;
		((ParticleEmitter)this.particleEmitter).rndAngularVelocity = ((ParticleEmitter)this.particleEmitter).rndAngularVelocity * this.particleScale;
	}
	
	public virtual void Update ()
	{
	}
	
	public virtual void Main ()
	{
	}
	
}
