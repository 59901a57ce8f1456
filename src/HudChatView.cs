using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Heads up display chat view.
/// </summary>
public class HudChatView : BallisticScreen
{
	#region CONSTANTS
	
	private const int INPUT_BACKGROUND_HEIGHT = 70;
	#endregion CONSTANTS

	#region UNITY_INSPECTOR_VARIABLES

	[SerializeField]
	private UIButtonPlayAnimation m_callInAnimation;
	[SerializeField]
	private UIButtonPlayAnimation m_callOutAnimation;
	[SerializeField]
	private UILabel m_chatField;
	[SerializeField]
	private UIInput m_inputField;
	[SerializeField]
	private UITable m_outputPanel;
	[SerializeField]
	private ChatLineComponent m_chatLine;
	[SerializeField]
	private GameObject m_inputBackground;
	[SerializeField]
	private List<UITweener> m_teamTweens;
	[SerializeField]
	private GameObject m_chatDisconnectedWarning;
	#endregion UNITY_INSPECTOR_VARIABLES

	#region CLASS_VARIABLES
	[SerializeField]
	private int m_maxChatLines = 10;
	public float FloodTimeDelay = 0.6f;
private Queue<ChatLineComponent> m_chatLineList;
	private bool m_teamChat;
	#endregion CLASS_VARIABLES

	#region CLASS_UTILITIES
	private int m_baseCount;
	#endregion CLASS_UTILITIES


	private bool started = false;
	private bool m_disconnected;

	/// <summary>
	/// Gets the controller.
	/// </summary>
	/// <value>The controller.</value>
	protected HudChatController m_controller
	{
		get
		{
			return base.m_controller as HudChatController;
		}
	}

	/// <summary>
	/// Gets a value indicating whether the chat is being used to talk to the team.
	/// </summary>
	/// <value><c>true</c> if in team chat; otherwise, <c>false</c>.</value>
	public bool TeamChat
	{
		get
		{
			return this.m_teamChat;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="HudChatView"/> has focus.
	/// </summary>
	/// <value><c>true</c> if has focus; otherwise, <c>false</c>.</value>
	public bool HasFocus
	{
		get
		{
			return this.m_inputField != null && this.m_inputField.selected;
		}
	}

	public string InputText
	{
		get
		{
			return this.m_inputField.text.Replace("|", string.Empty);
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		// Start can run early from SetTeam, AddChatContent, EnableInput, Show or Hide; the flag
		// stops the base start and the submit hookup from running a second time when Unity calls
		// it.
		if (this.started)
			return;
		base.Start();
		this.started = true;

		// The template line stays hidden; only its clones are shown in the output table.
		this.m_chatLine.gameObject.SetActive(false);
		this.m_inputField.onSubmit = HandleSubmit;
		// Clones are named with a counter that counts down from this value, so each newer line
		// gets a smaller name than the one before.
		this.m_baseCount = 0xffff;

	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	/// <summary>
	/// Sets the team.
	/// </summary>
	/// <param name="p_team">P_team.</param>
	public void SetTeam(Team p_team)
	{
		if (!this.started)
			this.Start();
		SetTeam(p_team, this.m_teamTweens);
	}

	private void SetTeam(Team p_team, List<UITweener> p_teamTweens)
	{
		if (p_teamTweens == null || p_teamTweens.Count == 0)
			return;

		foreach (UITweener teamTween in p_teamTweens)
		{
			if (p_team == Team.MFA)
			{
				teamTween.Play(false);
			}
			else
			{
				teamTween.Play(true);
			}
		}
	}

	private void HandleSubmit(string p_text)
	{
		this.m_controller.SendMessage(p_text, this.m_teamChat);
		this.ClearInput(false);
	}

	/// <summary>
	/// Clears the chat.
	/// </summary>
	private void ClearChat()
	{
		this.m_inputField.text = string.Empty;
	}

	/// <summary>
	/// Adds the output text.
	/// </summary>
	/// <param name="p_channel">P_channel.</param>
	/// <param name="p_sender">P_sender.</param>
	/// <param name="p_message">P_message.</param>
	/// <param name="p_origin">P_origin.</param>
	/// <param name="p_teamOnly">P_team only.</param>
	/// <param name="p_teamMessage">P_team message.</param>
	public void AddChatContent(BaseChatController.ChatChannel p_channel, string p_sender, string p_message, GameChatOrigin p_origin, bool p_teamOnly, bool p_teamMessage)
	{
		if (!this.started)
			this.Start();
		if (this.m_chatLineList == null) this.m_chatLineList = new Queue<ChatLineComponent> ();
		var chatLineInstance = GameObject.Instantiate(this.m_chatLine) as ChatLineComponent;
		this.m_chatLineList.Enqueue (chatLineInstance);
		chatLineInstance.Setup(p_channel, p_sender, p_message, p_origin, p_teamOnly, p_teamMessage, this.m_controller.IsEndGame);
		chatLineInstance.transform.parent = this.m_outputPanel.transform;
		chatLineInstance.transform.localPosition = Vector3.zero;
		chatLineInstance.transform.localScale = Vector3.one;
		chatLineInstance.gameObject.SetActive(true);
		// UITable sorts children by name, so the falling counter decides where this line sits
		// among the others.
		chatLineInstance.name = m_baseCount.ToString();

		this.m_outputPanel.repositionNow = true;


		// The queue keeps creation order, so the oldest clones are destroyed first until at most
		// m_maxChatLines remain; with 10, the eleventh message drops the first.
		while (m_chatLineList.Count > m_maxChatLines) 
		{
			ChatLineComponent tempChatLine = m_chatLineList.Dequeue ();
			GameObject.Destroy (tempChatLine.gameObject);
		}

		m_baseCount--;
	}

	private void CheckTextTransfer()
	{
		string chatText = m_inputField.label.text;
		if (string.IsNullOrEmpty(chatText)) return;
		// A single character is not passed on to the controller.
		if (chatText.Length <= 1)return;
		this.m_controller.TransferChatText (chatText.Replace("|", string.Empty), m_teamChat);
	}
	/// <summary>
	/// Enables the typing field.
	/// </summary>
	/// <param name="p_teamOnly">If set to <c>true</c> p_team only.</param>
	/// <param name="p_color">P_color.</param>
	public void EnableInput(bool p_teamOnly, GameChatOrigin p_color)
	{
		if (!this.started)
			this.Start();

		// While disconnected, the prompt and any typed text are cleared and the field is not
		// selected.
		if (m_disconnected == true)
		{
			ClearInput(false);
			m_chatField.text = string.Empty;
			return;
		}


		this.m_teamChat = p_teamOnly;
		string chatText = "ingame_general_message";
		if (p_teamOnly)
		{
			chatText = "ingame_team_message";
		}

		this.m_chatField.text = NGUILocalization.Localize(chatText);

		// Selection waits 0.1 seconds instead of happening in this call.
		Invoke("EnableTextInput",0.1f);
	}

	public void EnableTextInput()
	{
		m_inputField.selected = true;
	}

	/// <summary>
	/// Clears the input text.
	/// </summary>
	public void ClearInput(bool p_checkTextTransfer = true)
	{
		// The text is cleared before selection changes. p_checkTextTransfer is not read here.
		m_inputField.text = string.Empty;
		if (!this.m_controller.IsEndGame)
		{
			this.m_inputField.selected = false;
		} 
		else
		{
			// At end of game the field is selected again one frame later rather than left
			// unselected.
			StartCoroutine(ReenableInputRoutine());
		}
	}

	private IEnumerator ReenableInputRoutine()
	{
		yield return null;
		this.m_inputField.selected = true;
		yield return null;
	}

	/// <summary>
	/// Determines whether this instance is text being typed.
	/// </summary>
	/// <returns><c>true</c> if this instance is text being typed; otherwise, <c>false</c>.</returns>
	public bool isTextBeingTyped()
	{
		return m_inputField.selected;
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update()
	{
		if (this.m_inputBackground != null)
		{
			var backgroundScale = new Vector3(this.m_inputBackground.transform.localScale.x, 0, this.m_inputBackground.transform.localScale.z);
			// Height grows with the label's relative height: 20 units per unit of height, on top
			// of a base of 70. With a relative height of 2, that gives 110.
			backgroundScale.y = this.m_inputField.label.relativeSize.y * 20f + INPUT_BACKGROUND_HEIGHT;

			this.m_inputBackground.transform.localScale = backgroundScale;
		}
	}

	public override void Show()
	{
		if (!this.started)
			this.Start();
		if (this.IsVisible)
			return;
		// The base enable logic is run by hand, and the call-in animation is triggered by faking a
		// click on it.
		base.OnEnable();

		if (m_callInAnimation != null)
			m_callInAnimation.SendMessage("OnClick");
	}

	public override void Hide()
	{
		if (!this.started)
			this.Start();
		if (!this.IsVisible)
			return;
		base.OnDisable();

		if (m_callOutAnimation != null)
			m_callOutAnimation.SendMessage("OnClick");
	}

	public void Disconnected(bool p_disconnected)
	{
		if (p_disconnected)
		{
			m_disconnected = true;
			m_chatDisconnectedWarning.SetActive(true);
			m_chatLine.gameObject.SetActive(false);
		}
		else
		{
			m_disconnected = false;
			m_chatDisconnectedWarning.SetActive(false);
			m_chatLine.gameObject.SetActive(false);
		}

	}
}
