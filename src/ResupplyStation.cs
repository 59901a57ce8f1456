/*
 * Drives a resupply point as a state machine that Update advances once per frame. A body staying
 * in the trigger moves it from STANDBY to READY. Holding the Action key opens the kits (ACTIVATE);
 * ACTIVE then counts ActivationTime down, shows a percentage, and once the time has run out sends
 * one ResupplyRequest naming this GameObject. The matching network response starts the cooldown,
 * through ENTER_COOLDOWN and COOLING_DOWN back to STANDBY. Releasing the key or leaving the
 * trigger goes through DEACTIVATE instead, and each state change plays the medkit and ammo
 * animations.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic;
using com.branevia.ballistic.network.request;
using com.branevia.ballistic.network.response;
using UnityEngine;

public class ResupplyStation : MonoBehaviour
{
	float m_ActivationTimer = 0f;
	public float ActivationTime = 3f;

	enum States
	{
		STANDBY,
		READY,
		ACTIVATE,
		ACTIVE,
		DEACTIVATE,
		ENTER_COOLDOWN,
		COOLING_DOWN
	}

	private States m_State = States.STANDBY;
	private Dictionary<Animation, string> currentAnimation;

	private float m_cooldown;
	private float m_cooldownTime;

	private float m_stayingTime;

	private Animation m_medkit;
	private Animation m_ammokit;

	[SerializeField] 
	private TextMesh m_textMesh;

	public bool IsInsideArea { get; private set; }
	/// <summary>
	/// Progress for display. In ACTIVE it equals timer divided by ActivationTime: 1.5 s left of 3
	/// gives 0.5. In COOLING_DOWN it is the elapsed fraction: 6 s of 10 remaining gives 0.4. Every
	/// other state reports 1.
	/// </summary>
	public float ReadyAmount
	{
		get
		{
			switch (m_State)
			{
				case States.ACTIVE:
					return 1f - (ActivationTime - m_ActivationTimer) / ActivationTime;
				case States.COOLING_DOWN:
					return (m_cooldownTime - m_cooldown) / m_cooldownTime;
			}

			return 1f;
		}
	}

	void Start()
	{
		RegisterStation();
		SetupResupplyStation();

		// Entering STANDBY here enables the collider and starts the close and idle animations.
		ChangeState(States.STANDBY);

		if (NetworkManager.networkManager != null)
		{
			NetworkManager.networkManager.gameController.onResupplyResponse += ResupplyResponseHandler;
		}
	}

	private void SetupResupplyStation()
	{
		currentAnimation = new Dictionary<Animation, string>();
		
		// The collider must be a trigger for OnTriggerStay to report something inside.
		transform.collider.isTrigger = true;

		// Child Animation components are matched by object name. The medkit needs the clips idle,
		// open, charge, close, exit and cooldown; the ammo kit needs open and close.
		Animation[] objectAniamtion = gameObject.GetComponentsInChildren<Animation>();

		foreach (Animation aniamtion in objectAniamtion)
		{
			if (aniamtion.name.Equals("medkit"))
			{
				m_medkit = aniamtion;
				m_medkit["idle"].wrapMode = WrapMode.Loop;
				m_medkit["idle"].normalizedTime = 1f;
				m_medkit["idle"].weight = 1f;
				m_medkit["idle"].enabled = true;
			
				m_medkit["open"].wrapMode = WrapMode.Default;
				m_medkit["open"].normalizedTime = 1f;
				m_medkit["open"].weight = 1f;
				m_medkit["open"].enabled = true;
			
				m_medkit["charge"].wrapMode = WrapMode.PingPong;
				m_medkit["charge"].normalizedTime = 1f;
				m_medkit["charge"].weight = 1f;
				m_medkit["charge"].enabled = true;
			
				m_medkit["close"].wrapMode = WrapMode.Default;
				m_medkit["close"].normalizedTime = 1f;
				m_medkit["close"].weight = 1f;
				m_medkit["close"].enabled = true;
			
				m_medkit["exit"].wrapMode = WrapMode.Default;
				m_medkit["exit"].normalizedTime = 1f;
				m_medkit["exit"].weight = 1f;
				m_medkit["exit"].enabled = true;
			
				m_medkit["cooldown"].wrapMode = WrapMode.Loop;
				m_medkit["cooldown"].normalizedTime = 1f;
				m_medkit["cooldown"].weight = 1f;
				m_medkit["cooldown"].enabled = true;
			}
			
			
			if (aniamtion.name.Equals("ammo"))
			{
				m_ammokit = aniamtion;
				m_ammokit["open"].wrapMode = WrapMode.Default;
				m_ammokit["open"].normalizedTime = 1f;
				m_ammokit["open"].weight = 1f;
				m_ammokit["open"].enabled = true;
			
				m_ammokit["close"].wrapMode = WrapMode.Default;
				m_ammokit["close"].normalizedTime = 1f;
				m_ammokit["close"].weight = 1f;
				m_ammokit["close"].enabled = true;
			}

			// The search stops once both kits have been found.
			if (m_ammokit != null && m_medkit != null)
			{
				break;
			}
		}
	}

	private void ResupplyResponseHandler(ResupplyResponse p_response)
	{
		// Only the local player's response for a station whose name matches this GameObject's,
		// ignoring case, is handled; the request sends gameObject.name, so the two names line up.
		if (p_response.Sender.isMe == false
			|| string.Equals(gameObject.name.ToLower(), p_response.ResupplyLocationName.ToLower()) == false)
		{
			return;
		}

		// Both fields get the cooldown from the response: m_cooldown counts down, while
		// m_cooldownTime keeps the total for ReadyAmount.
		m_cooldown = m_cooldownTime = p_response.Cooldowns;

		ChangeState(States.ENTER_COOLDOWN);
	}

	private bool m_eventDispatched;

	private void DispatchNetworkEvent()
	{
		// The flag allows one request per activation while the key stays held; ENTER_COOLDOWN
		// clears it.
		if (m_eventDispatched == false)
		{
			m_eventDispatched = true;
			
			NetworkManager.networkManager.gameController.RaiseNetworkEvent(new ResupplyRequest(gameObject.name, true));
		}
	}

	void Update()
	{
		CheckState();

		if (IsInsideArea)
		{
			// This counts down the window that OnTriggerStay refreshes: if 0.2 s pass with no stay
			// call, the station counts as left.
			m_stayingTime -= Time.deltaTime;
			if (m_stayingTime <= 0f)
			{
				ExitResupplyStation();
			}
		}
	}

	private void CheckState()
	{
		switch (m_State)
		{
			case States.STANDBY:
				m_textMesh.text = "0";
				if (IsInsideArea)
				{
					ChangeState(States.READY);
				}
				break;

			case States.READY:
				m_textMesh.text = "0";
				// The key must be down on the frame being checked; until then the station stays
				// READY.
				if (OptionControls.GetKey(KeyType.Action) == false)
				{
					return;
				}
				ChangeState(States.ACTIVATE);
				break;

			case States.ACTIVATE:
				// Charging waits until both opening animations have stopped.
				if (IsWaitingAnimation())
				{
					return;
				}
				ChangeState(States.ACTIVE);
				break;

			case States.ACTIVE:
				if (OptionControls.GetKey(KeyType.Action) == false)
				{
					ChangeState(States.DEACTIVATE);
				}
				else
				{
					// Shows the elapsed percentage: with ActivationTime 3 and 1.2 s left, 1.8 *
					// 100 / 3 gives 60. Math.Min holds it at 100 once the timer passes zero.
					m_textMesh.text = Math.Min(100,(int)((ActivationTime - m_ActivationTimer) * 100 / ActivationTime)) + string.Empty;
					// The zero check comes before the decrement, so the request goes out on the
					// first frame after the timer has already reached zero.
					if (m_ActivationTimer <= 0f)
					{
						DispatchNetworkEvent();
					}
					m_ActivationTimer -= Time.deltaTime;
				}
				break;
			
			case States.DEACTIVATE:
			{
				m_textMesh.text = "0";
				if (IsWaitingAnimation())
				{
					return;
				}
				ChangeState(States.STANDBY);
			}
				break;

			case States.ENTER_COOLDOWN:
				// Cleared here so the next activation can send a request again.
				m_eventDispatched = false;
				if (IsWaitingAnimation())
				{
					return;
				}
				ChangeState(States.COOLING_DOWN);
				break;

			case States.COOLING_DOWN:
				m_cooldown -= Time.deltaTime;
				if (m_cooldown <= 0f)
				{
					ChangeState(States.STANDBY);
				}
				break;
		}
	}

	private void ChangeState(States p_state)
	{
		// The animation starts before m_State changes, because PlayAnimation looks only at the
		// target state.
		PlayAnimation(p_state);

		switch (p_state)
		{
			case States.STANDBY:
			{
				collider.enabled = true;
			}
				break;
			case States.READY:
				break;
			case States.ACTIVATE:
				// Each activation starts the countdown from the full ActivationTime.
				m_ActivationTimer = ActivationTime;
				break;
			case States.ENTER_COOLDOWN:
				break;
		}

		m_State = p_state;
	}

	void OnDestroy()
	{
		if (LocalCharacter.OFFLINE_MODE == false)
		{
			NetworkManager.networkManager.gameController.onResupplyResponse -= ResupplyResponseHandler;
		}
	}

	private void EnterResupplyStation()
	{
		// This variable is used to know when the player left the trigger, because
		// OnTriggerExit is not reliably raised when the trigger is left (OnTriggerStay is).
		m_stayingTime = 0.2f;

		if (IsInsideArea)
		{
			// if IsInsideArea is equal to "true", do not continue
			return;
		}
		
		IsInsideArea = true;
	}

	private void ExitResupplyStation()
	{
		if (IsInsideArea == false)
		{
			// if IsInsideArea is equal to "false", do not continue
			return;
		}
			
		IsInsideArea = false;
		
		// Predictive cancel the action
		switch (m_State)
		{
			case States.ACTIVATE:
			case States.ACTIVE:
				ChangeState(States.DEACTIVATE);
				break;

			// Leaving while READY goes straight back to STANDBY; the cooldown states are not
			// interrupted.
			case States.READY:
				ChangeState(States.STANDBY);
				break;
		}
	}

	private void OnTriggerStay(Collider p_collider)
	{
		EnterResupplyStation();
	}

	private void PlayAnimation(States animation)
	{
		// With either kit missing, no animation plays and IsWaitingAnimation returns true, so
		// ACTIVATE, DEACTIVATE and ENTER_COOLDOWN do not advance.
		if (m_medkit == null || m_ammokit == null)
		{
			return;
		}

		switch (animation)
		{
			case States.STANDBY:
				Play(m_ammokit, "close");
				Play(m_medkit, "idle");
				break;
			case States.READY:
				Play(m_ammokit, "close");
				Play(m_medkit, "idle");
				break;
			case States.ACTIVE:
				Play(m_medkit, "charge");
				break;
			case States.ACTIVATE:
				Play(m_ammokit, "open");
				Play(m_medkit, "open");
				break;
			case States.DEACTIVATE:
				Play(m_ammokit, "close");
				Play(m_medkit, "exit");
				break;
			case States.ENTER_COOLDOWN:
				Play(m_ammokit, "close");
				Play(m_medkit, "close");
				break;
			case States.COOLING_DOWN:
				Play(m_ammokit, "close");
				Play(m_medkit, "cooldown");
				break;
		}
	}

	private void Play(Animation animation, string animationName)
	{
		// The last clip is recorded per Animation and not replayed, so STANDBY and READY, which
		// both ask for close and idle, do not restart clips that are already playing.
		if (currentAnimation.ContainsKey(animation) == false
			|| currentAnimation[animation] != animationName)
		{
			animation.Play(animationName);
			currentAnimation[animation] = animationName;
		}
	}

	private bool IsWaitingAnimation()
	{
		return m_medkit == null
			|| m_medkit.isPlaying
			|| m_ammokit == null
			|| m_ammokit.isPlaying;
	}
	
	public static System.Collections.Queue Stations = new System.Collections.Queue();
	
	public void RegisterStation() 
	{
		Debug.Log ("ResupplyStation started: " + gameObject.name);
		// Every started station adds its GameObject name to this static queue, which all stations
		// share.
		Stations.Enqueue(gameObject.name);
	} 
}
