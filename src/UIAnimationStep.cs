/*
 * Steps a single animation clip between stops listed in StepTimes, where step i rests at clip time
 * StepTimes[i - 1] and step 0 rests at time 0. Next, Previous, SlideToSpecificIndex and a discrete
 * slider play the clip forward or backward from the current stop. Update stops it once the target
 * time is crossed, and Stop commits the index and fires OnStepChange. Calls made while a move is
 * playing are ignored, and SetIndex jumps without playing.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(Animation))]
[AddComponentMenu("NGUI/Interaction/UI Animation Step")]
public class UIAnimationStep : MonoBehaviour {
	
	public List<float> StepTimes;
	public bool Looping = false;
	public AnimationClip Clip;

	private int m_index = 0;
	public int Index
	{
		get
		{
			return m_index;
		}
	}
	public UISlider Slider;
	public bool ContinuousSlider = true;
	
	private Animation _animation;
	private Animation m_animation
	{
		get
		{
			if(_animation == null)
			{
				// Searched in children and cached; logs and yields null when no Animation exists.
				_animation = GetComponentInChildren<Animation>();
				if (_animation == null)
				{
					Debug.LogError("UIAnimationStep has not found animation. UIAnimationStep is stopping.");
					return null;
				}
			}
			
			return _animation;
		}
	}
	
	private bool m_isPlaying = false;
	private bool m_isForward = false;
	private float m_stoppingTime = 0f;
	private int m_targetIndex = 0;
	
	public EventHandler OnStepChange;
	
	void Start()
	{
		m_isPlaying = false;
		m_isForward = true;
		
		if (Clip == null)
		{
			Debug.LogError("Clip is not set. UIAnimationStep is stopping.");
			return;
		}
		
		if (m_animation.GetClip(Clip.name) == null)
		{
			m_animation.AddClip(Clip, Clip.name);
		}
	}
	
	/// <summary>
	/// Play next step if able to.
	/// </summary>
	public void Next()
	{
		if (m_isPlaying)
		{ 
			return;
		}
		
		int target = m_index + 1 ;
		
		// Past the last step, wraps to 0 when Looping, and that move then plays backward because 0
		// is below the current index.
		if(target >= StepTimes.Count)
		{
			if(Looping)
				target = 0;
			else
				return;
		}
		
		PlayAnimation(target);
	}
	
	public void Previous()
	{
		if (m_isPlaying)
		{
			return;
		}
		
		int target = m_index - 1;
		
		if (target < 0)
		{
			if (Looping)
				target = StepTimes.Count - 1;
			else
				return;
		}
		
		PlayAnimation(target);
	}
	
	public void SlideToSpecificIndex(int p_index)
	{
		if (m_isPlaying)
		{
			return;
		}
		
		if (p_index >= StepTimes.Count || p_index < 0)
		{
			return;
		}
		
		PlayAnimation(p_index);
	}
	
	public void SetIndex (int p_index)
	{
		if(m_isPlaying)
			return;
		
		if(p_index < 0)
			return;
		
		m_index = p_index;
		// Samples the pose at StepTimes[p_index] and stops, then advances the index one step to
		// match the next stop's rest time; for example SetIndex(1) leaves index 2 when that step
		// exists.
		m_animation[Clip.name].time = StepTimes[p_index];
		m_animation[Clip.name].wrapMode = WrapMode.Loop;
        m_animation[Clip.name].enabled = true;
        m_animation[Clip.name].weight = 1;
        m_animation.Sample();
        m_animation.Stop();
		if (m_index + 1 < StepTimes.Count)
		    m_index++;
	}
	
	public void OnSliderChange()
	{
		if (Slider == null)
		{
			Debug.LogError("Slider is null. UIAnimationStep is stopping now.");
			return;
		}
		
		if (ContinuousSlider)
		{
			m_animation[Clip.name].normalizedTime = Slider.sliderValue;
		}
		else
		{
			// Picks the first i whose threshold i / count exceeds the slider value, else count;
			// with 4 steps and value 0.6 this gives 3. Each call moves at most one step toward it.
			float f = (float)1 / ((float)StepTimes.Count);
			int i = 0;
			for (; i < StepTimes.Count; i ++)
			{
				if (Slider.sliderValue < f * i) break;
			}
			
			if(i > m_index)
				Next();
			else if(i < m_index)
				Previous();
		}
	}
	
	private void PlayAnimation(int p_index)
	{
		// Example with StepTimes 1, 2, 3: moving from index 1 to 2 starts at time 1 and stops at
		// time 2.
		float fTime = m_index == 0 ? 0 : StepTimes[m_index - 1];
		
		m_animation[Clip.name].time = fTime;
		
		m_stoppingTime = p_index == 0 ? 0 : StepTimes[p_index -1];
		m_targetIndex = p_index;
		// Playing direction follows whether the target lies above or below the current index.
		if (p_index > m_index)
		{
			m_animation[Clip.name].speed = 1;
			m_isForward = true;
		}
		else
		{
			m_animation[Clip.name].speed = -1;
			m_isForward = false;
		}
		m_animation[Clip.name].wrapMode = WrapMode.Loop;
        m_animation[Clip.name].enabled = true;
        m_animation[Clip.name].weight = 1;
        m_animation.Sample();
		m_isPlaying = m_animation.isPlaying;		
	}
	
	void Update ()
	{
		if(m_isPlaying)
		{
			if(m_isForward)
			{
				if(animation[Clip.name].time >= m_stoppingTime)
				{
					Stop();
				}
			}
			else
			{
				if(animation[Clip.name].time <= m_stoppingTime)
				{				
					Stop();
				}
			}
		}		
	}
	
	/// <summary>
	/// Index moves to the target step of the finished play. Listeners receive
	/// the new index.
	/// </summary>
	private void Stop()
	{	
		m_isPlaying = false;	
		animation[Clip.name].enabled = false;
		m_animation[Clip.name].time = m_stoppingTime;
		if(m_isForward)
		{
			m_index = m_targetIndex;
			if(Looping)
			{
				if(m_index >= StepTimes.Count)
					m_index = 0;
			}
		}
		else
		{
			m_index = m_targetIndex;
			if(Looping)
			{
				if(m_index < 0)
					m_index = StepTimes.Count -1;
			}
		}

		if (OnStepChange != null)
		{
			OnStepChange(m_index);
		}
	}
	
	public delegate void EventHandler (int index);
}
