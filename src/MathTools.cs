/*
 * Static numeric helpers for game code: a clamped step toward a target, a cross-product test for
 * which way one vector turns from another around an axis, and a Runge-Kutta step that advances a
 * position and speed under constant acceleration, per float or per Vector3 axis.
 */
using UnityEngine;

public class MathTools : MonoBehaviour
{
	public enum VectorOrientation
    {
   		ClockWise,
		CounterClockWise
	}

	/// <summary>
	/// Moves p_current by p_speed toward p_target without passing it; e.g. 0.9 toward 1 at 0.25
	/// gives 1.15, clamped to 1. Equal values take the else branch and end at the target.
	/// </summary>
	public static float IncrementTowards(float p_current, float p_target, float p_speed)
	{
		if (p_current < p_target) {
			p_current += p_speed;
			if(p_current > p_target)
			{
				p_current = p_target;
			}
		}
		else
		{
			p_current -= p_speed;
			if(p_current < p_target)
			{
				p_current = p_target;
			}
		}
		
		return p_current;
	}
	
	// Between 2 Vectors
	public static VectorOrientation GetVectorOrientation(Vector3 p_a, Vector3 p_b, Vector3 p_axis)
	{
		Vector3 l_cross = Vector3.Cross(p_a, p_b);
      	// A zero dot product, as for parallel vectors, falls through to CounterClockWise.
      	if(Vector3.Dot(l_cross, p_axis) > 0f)
        {
      		return VectorOrientation.ClockWise;
      	}
      	else
        {
      		return VectorOrientation.CounterClockWise;
      	}
	}
	
	// Runge Kutta Derivative
	struct RKDerivative
	{
		public float dx;
		public float dv;
	}
	
	// Runge Kutta State
	struct RKState
	{
		public float x;
		public float v;
		public float a;
	}
	
	private static RKDerivative RKEvaluate(RKState p_initial, float dt, RKDerivative d)
	{
		RKDerivative output;
 		
		output.dx = p_initial.v + d.dv*dt;
		output.dv = p_initial.a;
		
		return output;
	}
	
	public static void RungeKutta(ref float p_value, ref float p_speed, float p_acceleration, float p_step)
	{
		// Init
		RKState l_state = new RKState();
		
		l_state.x = p_value;
 		l_state.v = p_speed;
 		l_state.a = p_acceleration;
 		
		// Acceleration is constant, so every dv equals it and dx averages to v + a*step/2; with
		// v=2, a=4, step=0.5 this gives value += 1.5 and speed += 2.
		RKDerivative a = RKEvaluate(l_state, 0.0f*p_step, new RKDerivative());
 		RKDerivative b = RKEvaluate(l_state, 0.5f*p_step, a);
 		RKDerivative c = RKEvaluate(l_state, 0.5f*p_step, b);
 		RKDerivative d = RKEvaluate(l_state, 1.0f*p_step, c);
 		
		float l_dxdt = 1.0f/6.0f * (a.dx + 2.0f*(b.dx + c.dx) + d.dx);
 		float l_dvdt = 1.0f/6.0f * (a.dv + 2.0f*(b.dv + c.dv) + d.dv);
		
 		p_value = p_value + l_dxdt * p_step;
 		p_speed = p_speed + l_dvdt * p_step;
	}
	
	public static void RungeKutta(ref Vector3 p_value, ref Vector3 p_speed, Vector3 p_acceleration, float p_step)
	{
		// Each axis is integrated independently.
		RungeKutta(ref p_value.x, ref p_speed.x, p_acceleration.x, p_step);
		RungeKutta(ref p_value.y, ref p_speed.y, p_acceleration.y, p_step);
		RungeKutta(ref p_value.z, ref p_speed.z, p_acceleration.z, p_step);
	}
}
