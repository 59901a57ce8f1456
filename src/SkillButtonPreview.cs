/*
 * Wraps one skill icon button. It raises an event carrying itself when its button is clicked, and
 * switches the icon sprite by availability.
 */
using System;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero.skill;

public class SkillButtonPreview : MonoBehaviour {
	public UIButtonMultiTarget Button;
	public UISprite IconMaterial;
	public int SkillIndex;
	public string AssetName { get { return m_assetName; } set { m_assetName = value; } }
	
	public HeroSkill SkillId { get { return m_skillId; } set { m_skillId = value; } }
	
	public int ListIndex { get { return m_listIndex; } set { m_listIndex = value; } }

	public event Action<SkillButtonPreview> onSkillButtonPreviewClick;
	public enum State
	{
		None = -1,
		Available = 0,
		Unavailable = 1
	}
	private string m_assetName;
	private HeroSkill m_skillId;
	private int m_listIndex;

	public void Start()
	{
		Button.OnClickEvent += HandleClick;
	}

	/// <summary>
	/// Removes the handler added in Start; nothing in this class calls it.
	/// </summary>
	public void Destroy()
	{
		Button.OnClickEvent -= HandleClick;
	}

	private void HandleClick(UIButtonColorMultiTarget p_button)
	{
		if (onSkillButtonPreviewClick != null) onSkillButtonPreviewClick(this);
	}

	public void SetStatus(State p_state)
	{
		switch (p_state)
		{
			// Available also resizes the sprite to its pixel size. Unavailable sets the same
			// sprite without resizing, and None changes nothing.
			case State.Available:
				IconMaterial.spriteName = AssetName;
				IconMaterial.MakePixelPerfect();
				IconMaterial.MarkAsChanged();
				break;
			case State.Unavailable:

				IconMaterial.spriteName = AssetName;
				IconMaterial.MarkAsChanged();
				break;
		}
	}
}
