/*
 * Extends the base chat screen with one icon per open conversation, a counter and a player-name
 * label, with icons keyed by the gukey string. Public methods can run before Unity calls Start, so
 * each runs Start itself first, and the m_started flag limits the setup to one pass. Submitting
 * text clears the input without dropping its selection, hands the text to the controller and
 * selects the input again shortly after.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class ChatScreenView : BaseChatView {

	private const int OFFSET = 67;
	[SerializeField]
	private FriendIconTemplate m_friendTemplateIcon;
	[SerializeField]
	private UIGrid m_friendPanel;
	[SerializeField]
	private CounterComponent m_counter;
    [SerializeField]
    private UILabel m_lblPlayerName;
	
	private Dictionary<string, FriendIconTemplate> m_openTabs;

	private bool m_started;

	[SerializeField]
	private ScrollablePanel m_scrollPanel;

	protected ChatScreenController m_controller {
		get { return base.m_controller as ChatScreenController; }
	}

	#region INIT

	protected override void Start() {
		// Later calls return here so the base listeners are not registered and the tab map is not
		// rebuilt a second time.
		if(m_started) {
			return;
		}

		base.Start();

		m_started = true;
		m_generalText.text = string.Empty;
		m_lblPlayerName.text = string.Empty;
		m_generalInput.defaultText =  NGUILocalization.Localize("typehere");
		// The template stays hidden; only its clones are shown as tabs.
		m_friendTemplateIcon.gameObject.SetActive(false);

		m_openTabs = new Dictionary<string, FriendIconTemplate>();
	}
	
	#endregion

	protected override void HandleSubmit(string inputString) {
		ClearInput(false);

		// Invoke finds SetFocus by name after 0.1 seconds, so that method must keep its name.
		Invoke("SetFocus", 0.1f);

		m_controller.OnTextInput(inputString);
	}

	private void SetFocus() {
		m_generalInput.selected = true;
	}

	#region PUBLIC methods

	public void AddChatTab(string gukey) {
		
		if(!m_started) {
			Start ();
		}

		// A gukey that is already open is ignored, so each conversation has one icon.
		if (!m_openTabs.ContainsKey(gukey)) {

			FriendIconTemplate friendIcon = Instantiate(m_friendTemplateIcon) as FriendIconTemplate;
			friendIcon.transform.parent = m_friendPanel.gameObject.transform;
			friendIcon.transform.localPosition = new Vector3(0,0,0);
			friendIcon.transform.localRotation = Quaternion.identity;
			friendIcon.transform.localScale = new Vector3(1, 1, 1);
			friendIcon.SetUser(gukey);
			friendIcon.View = this;
			friendIcon.gameObject.SetActive(true);

			m_openTabs.Add(gukey, friendIcon);

			m_scrollPanel.SetNumberOfElements(m_openTabs.Count);

			RenameTab(gukey);

			// reset position
			m_friendPanel.repositionNow = true;
		}
	}

	public void RemoveChatTab(string gukey) {
		if(!m_started) {
			Start ();
		}

		FriendIconTemplate iconFriend;

		// The entry is removed before the icon is destroyed, and the scroll count follows the
		// remaining tabs.
		if ( m_openTabs.ContainsKey(gukey) && m_openTabs.TryGetValue(gukey, out iconFriend) ) {			
			m_openTabs.Remove(gukey);
			m_scrollPanel.SetNumberOfElements(m_openTabs.Count);

			Destroy(iconFriend.gameObject);
		}

		// reset position
		m_friendPanel.repositionNow = true;
	}

	public void ActiveChatTab(string p_gukey) {
		if(!m_started) {
			Start ();
		}

		if (m_openTabs.ContainsKey(p_gukey)) {
			m_openTabs[p_gukey].SetFocus();
		}
		else {
			// A missing tab is created first; after AddChatTab the key is present.
			AddChatTab(p_gukey);
			m_openTabs[p_gukey].SetFocus();
		}
	}

	public void MarkIconAsUnread(string p_gukey) {
		if(!m_started) {
			Start ();
		}

		if (m_openTabs.ContainsKey(p_gukey)) {
			m_openTabs[p_gukey].SetUnread();
		}
		else {
			AddChatTab(p_gukey);
			m_openTabs[p_gukey].SetUnread();
		}
	}
	
	public void ClearOutputText() {
        // Only the general buffer and label are reset; the team buffer and secondary label keep
        // their text, unlike ClearChat.
        m_chatMessages = new StringBuilder();
		m_generalText.text = string.Empty;
	}

	#endregion

	protected override void OnEnable() {
		base.OnEnable ();

		// Unity calls OnEnable before Start, so Start runs here to create m_openTabs before it is
		// read.
		if(!m_started) {
			Start ();
		}

		// The input can be clicked only while some tab is open.
		if(m_openTabs.Count > 0) {
			Invoke("SetFocus", 0.1f);
			this.m_generalInput.collider.enabled = true;
		}
		else {
			this.m_generalInput.collider.enabled = false;
		}
	}

	public void OnTemplateClick(string p_gukey) {
		Invoke("SetFocus", 0.1f);
		m_controller.OnTemplateClick(p_gukey);
	}

	public void SetCounterNumber(int p_number) {
		m_counter.SetNumber(p_number);
	}

	public void ShowCounter() {
		m_counter.Show();
	}
	
	public void HideCounter() {
		m_counter.Hide();
	}

	public void RenameTab(string p_gukey){
		if(!m_started) {
			Start ();
		}

		FriendIconTemplate tab;

		if ( m_openTabs.ContainsKey(p_gukey) && m_openTabs.TryGetValue(p_gukey, out tab) ) {

			// Names count down as time passes, e.g. at 12.5 seconds the name is "999987.5".
			tab.name = (1000000 - Time.time).ToString(); 		// Rename -> Name = time to avoid conflict
			m_friendPanel.repositionNow = true;
		}
	}

	internal void SetCurrentPlayerName(string p) {
		if(!m_started) {
			Start ();
		}

		this.m_lblPlayerName.text = p;
	}
}
