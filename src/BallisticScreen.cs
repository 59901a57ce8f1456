/*
 * Base for a UI view whose visibility follows its GameObject's active state: OnEnable and
 * OnDisable set the flag and notify the attached BallisticScreenController. Show and Hide have two
 * paths. If a call-in or call-out object is set, they move it under the UI's CallInOutRoot and
 * fire its OnClick. Otherwise they toggle the GameObject directly.
 */
using UnityEngine;

public abstract class BallisticScreen : MonoBehaviour 
{
	/// <summary>
	/// Set only by OnEnable and OnDisable, so it changes when activation actually happens, not when
	/// Show or Hide is called.
	/// </summary>
	private bool _visible;

	[SerializeField] protected GameObject m_callIn = null;
	[SerializeField] protected GameObject m_callOut = null;

	private BallisticScreenController _controller = null;

	#region Virtual methods called from this class to be implemented to the derived classes
	/// <summary>
	/// Overrides must call base, or the visibility flag and controller notifications stop.
	/// </summary>
	protected virtual void OnEnable()
	{
		this._visible = true;

		if (this._controller != null) this._controller.OnViewEnabled();
	}
	
	protected virtual void OnDisable()
	{
		this._visible = false;
		
		if (this._controller != null) this._controller.OnViewDisabled();
	}
	
	protected virtual void Awake() {}

	protected virtual void Start() { }
	
	protected virtual void OnDestroy() {}

	/// <summary>
	/// Resets local scale, local position and world rotation, so the screen sits at the new
	/// parent's origin at unit scale.
	/// </summary>
	public virtual void SwitchParent(Transform p_newParent)
	{
		transform.parent = p_newParent;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		transform.rotation = Quaternion.identity;
	}


	#endregion
	
	#region Setters and Getters
	public void SetController(BallisticScreenController p_controller) 
	{
		// A first controller assigned while the screen is already active missed the OnEnable
		// notification, so it gets OnViewEnabled now. Replacing an existing controller does not
		// replay it.
		bool b_firstController = this._controller == null;
		
		this._controller = p_controller;
		
		// If it was a modal controler being assigned and it's state was already to visible when that happened
		if (b_firstController && this.IsVisible)
		{
			this._controller.OnViewEnabled();
		}
	}

	public bool IsVisible
	{ 
		get { return this._visible; }
	}
	
	protected BallisticScreenController m_controller { get { return this._controller; } }
	#endregion
	
	protected void ShowAndCheckVisibility(bool p_checkVisibility = true)
	{
		// An already visible screen is skipped unless the caller passes false to force the call-in
		// again.
		if (this.gameObject == null || (this._visible && p_checkVisibility))
		{
			return;
		}

		if (m_callIn != null) 
		{
			if (m_callIn.transform.parent != QCApplication.Instance.UI.CallInOutRoot.transform)
			{
				m_callIn.transform.parent = QCApplication.Instance.UI.CallInOutRoot.transform;
			}
			m_callIn.SendMessage("OnClick"); 
		}
		else NGUITools.SetActive(this.gameObject, true);
	}

	public virtual void Show()
	{
		this.ShowAndCheckVisibility();
	}

	private void CreateCallGameObject(bool p_isCallIn)
	{
		// Builds a call object named call_in_ or call_out_ plus this screen's name, holding a
		// UIButtonPlayAnimation on this screen's animation. Call-in enables the screen and plays
		// forward; call-out plays in reverse and disables the screen afterwards.
		GameObject tmpObj = new GameObject(string.Format((p_isCallIn ? "call_in_{0}" : "call_out_{0}"), this.name));
		Debug.Log("BallisticScreen::CreateCallGameObject "+ tmpObj.name);
		tmpObj.transform.parent = QCApplication.Instance.UI.CallInOutRoot.transform;
		UIButtonPlayAnimation tmpButton = tmpObj.AddComponent<UIButtonPlayAnimation>();
		tmpButton.speed = 1.0f;
		tmpButton.target = new System.Collections.Generic.List<Animation>();
		tmpButton.target.Add(this.animation);
		tmpButton.trigger = AnimationOrTween.Trigger.OnClick;

		if (p_isCallIn)
		{
			tmpButton.playDirection = AnimationOrTween.Direction.Forward;
			tmpButton.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
			tmpButton.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;

			this.m_callIn = tmpObj;
		}
		else
		{
			tmpButton.playDirection = AnimationOrTween.Direction.Reverse;
			tmpButton.ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;
			tmpButton.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
		
			this.m_callOut = tmpObj;
		}
	}

	public virtual void Hide()
	{
		if (this.gameObject == null || !this._visible)
		{
			return;
		}

		if (m_callOut != null) 
		{
			if (m_callOut.transform.parent != QCApplication.Instance.UI.CallInOutRoot.transform)
			{
				m_callOut.transform.parent = QCApplication.Instance.UI.CallInOutRoot.transform;
			}

			m_callOut.SendMessage("OnClick"); 
		}
		else NGUITools.SetActive(this.gameObject, false);		
	}

	protected void ClearController()
	{
		this._controller = null;
	}
}
