// Stand-in for the NGUI UI toolkit: UIButtonPlayAnimation, which plays animations when clicked.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// On a click (the OnClick message, when trigger is OnClick) it plays each target Animation's default clip
/// forward or backward (playDirection; Toggle alternates, starting forward) at speed. A target on an inactive
/// object is first activated when ifDisabledOnPlay is EnableThenPlay, else skipped. When a played animation
/// stops, its object is deactivated if disableWhenFinished names the direction it played in; once all it played
/// have stopped, callWhenFinished is sent to eventReceiver, from its Update (a frame after the click at the
/// earliest, as the toolkit's animations tell their end).
/// </summary>
public class UIButtonPlayAnimation : MonoBehaviour
{
	/// <summary>The animations played.</summary>
	public List<Animation> target = new List<Animation>();
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	/// <summary>How fast the clips play (1 = as made).</summary>
	public float speed = 1f;
	/// <summary>Scene data: the object told callWhenFinished once the animations played have stopped.</summary>
	public GameObject eventReceiver;
	public string callWhenFinished;

	/// <summary>The animations started and not yet seen to stop, with the direction each plays in.</summary>
	private readonly List<KeyValuePair<Animation, Direction>> m_playing = new List<KeyValuePair<Animation, Direction>>();
	private Direction m_lastDirection = Direction.Toggle;
	/// <summary>Whether a play's end is still to be told.</summary>
	private bool m_notify;

	private void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			Play();
		}
	}

	private void Play()
	{
		Direction l_direction = playDirection;
		if (l_direction == Direction.Toggle)
		{
			l_direction = m_lastDirection == Direction.Forward ? Direction.Reverse : Direction.Forward;
		}
		m_lastDirection = l_direction;
		foreach (Animation l_animation in target)
		{
			if (l_animation == null)
			{
				continue;
			}
			if (!l_animation.gameObject.activeInHierarchy)
			{
				if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
				{
					continue;
				}
				NGUITools.SetActive(l_animation.gameObject, true);
			}
			foreach (AnimationState l_state in l_animation)
			{
				l_state.speed = Mathf.Abs(speed) * (int)l_direction;
			}
			l_animation.Play();
			m_playing.RemoveAll(l_entry => l_entry.Key == l_animation);
			m_playing.Add(new KeyValuePair<Animation, Direction>(l_animation, l_direction));
		}
		m_notify = true;
		Finish();
	}

	private void Update()
	{
		Finish();
		if (m_notify && m_playing.Count == 0)
		{
			m_notify = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>Deactivates, as disableWhenFinished asks, the objects whose animation has stopped.</summary>
	private void Finish()
	{
		for (int i = m_playing.Count - 1; i >= 0; i--)
		{
			Animation l_animation = m_playing[i].Key;
			Direction l_direction = m_playing[i].Value;
			if (l_animation != null && l_animation.isPlaying)
			{
				continue;
			}
			m_playing.RemoveAt(i);
			if (l_animation != null && (int)disableWhenFinished == (int)l_direction)
			{
				NGUITools.SetActive(l_animation.gameObject, false);
			}
		}
	}
}
