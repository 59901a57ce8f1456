/*
 * One purchase preview panel: write-only properties set its sprite and three labels, each ignored
 * when its reference is unassigned, and Activate or Deactivate toggle the GameObject.
 */
using UnityEngine;

public class PurchaseModalComponent : MonoBehaviour 
{
	[SerializeField]
	private UISprite m_sprite;

	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private UILabel m_HighLabel;

	[SerializeField]
	private UILabel m_LowLabel;

	public string SpriteName
	{
		set { 
			if(m_sprite == null) 
			{ 
				return;
			} 
		
			m_sprite.spriteName = value;
		}
	}

	public string ItemName
	{
		set
		{
			if(m_label == null)
			{
				return;
			}

			m_label.text = value;
		}
	}

	public string HighLabel
	{
		set
		{
			if(m_HighLabel == null)
			{
				return;
			}
			
			m_HighLabel.text = value;
		}
	}
	
	public string LowLabel
	{
		set
		{
			if(m_LowLabel == null)
			{
				return;
			}
			
			m_LowLabel.text = value;
		}
	}

	public void Activate()
	{
		this.gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Resizes the sprite to its source pixel size and marks the widget changed so the new size is
	/// redrawn.
	/// </summary>
	public void SetScale()
	{
		m_sprite.MakePixelPerfect();
		m_sprite.MarkAsChanged();
	}
}
