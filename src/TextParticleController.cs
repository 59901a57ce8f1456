/*
 * Spawns a TextParticle prefab at this object's position, gives it the inspector motion values and
 * a random horizontal speed, and starts it moving.
 */
using UnityEngine;

public class TextParticleController : MonoBehaviour 
{
	public TextParticle TextPrefab;
	
	public float StartYVelocity = 10.0f;
	public float Gravity = 100.0f;
	public float StartXAmplitude = 10.0f;
	public float XDrag = 100.0f;
	public float TimeToDestroy = 1.5f;
	
	public enum ParticleType
	{
		FloatUp, BounceDown, ShakeInPosition
	}
	
	public void Emit(string p_text , Color p_color , ParticleType p_type = ParticleType.BounceDown)
	{
		TextParticle txtParticle = (TextParticle) Instantiate(TextPrefab, this.transform.position , Quaternion.identity);
	
		// The horizontal speed is drawn from [-StartXAmplitude, StartXAmplitude]; a negative value
		// drifts left. With the defaults (vertical speed 10, gravity 100), the text peaks after
		// 0.1 s, 0.5 units up.
		txtParticle.Setup(p_text , p_color , p_type , StartYVelocity , Gravity , TimeToDestroy,
									XDrag , Random.Range(-StartXAmplitude , StartXAmplitude));	
	
		txtParticle.Emit();
	}
}
