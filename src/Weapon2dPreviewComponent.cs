/*
 * Shows a weapon icon loaded by name through TextureLoader. It switches between image and loading
 * states by firing OnClick on call-in and call-out objects.
 */
using UnityEngine;

public class Weapon2dPreviewComponent : MonoBehaviour {

	[SerializeField] private UITexture 				m_icon;
	[SerializeField] private AnimatedMaterialProperty m_bgGlow;
	[SerializeField] private GameObject				m_loading;
	[SerializeField] private GameObject 			m_container;

	[SerializeField] private GameObject				m_loadingCallIn;
	[SerializeField] private GameObject				m_loadingCallOut;
	[SerializeField] private GameObject				m_imgCallIn;
	[SerializeField] private GameObject				m_imgCallOut;

	private string m_waitingFor;

	void OnEnabled()
	{
		if (m_icon.mainTexture == null) 
		{ 
			Loading(); 
		}
	}

	void Loading() {
		m_imgCallOut.SendMessage("OnClick");
		m_loadingCallIn.SendMessage("OnClick");
	}
	
	public void ForceHide()
	{
		m_icon.gameObject.SetActive(false);         
	}
	
	public void CallOut()
	{
		m_imgCallOut.SendMessage("OnClick");  
		m_loadingCallOut.SendMessage("OnClick");  
	}

	public void SetWeaponTexture(string p_weaponModel, string p_weaponSkin)
	{
		// For example, model ak with skin gold requests
		// lockbox_prize_textures/weapon_icon_ak_gold.
		SetTexture("lockbox_prize_textures/weapon_icon_"+p_weaponModel+"_"+p_weaponSkin);
	}

	private void SetTexture(string p_textureName)
	{
		if (m_icon == null)
		{
			Debug.LogError("[DynamicIconComponent.SetTexture] No icon set! Object: " + gameObject.ToString());
			return;
		}
		
		// Ends any running loading call-out, then Loading hides the image and calls the loading
		// state in for the new request.
		m_loadingCallOut.SendMessage("OnClick");          
		Loading();
		
		// Only the latest requested name is kept, so OnTextureLoaded ignores callbacks for earlier
		// requests that arrive late.
		m_waitingFor = p_textureName;
		
		TextureLoader.Instance.GetTexture(p_textureName , TextureLoader.ImageFileFormat.Png, OnTextureLoaded);
	}

	public void OnTextureLoaded(string p_name, Texture2D p_texture)
	{
		if (p_name.Equals(m_waitingFor))
		{
			// A null texture leaves the loading state in place.
			if (p_texture != null)
			{         
				m_imgCallIn.SendMessage("OnClick");  
			 	m_icon.mainTexture = p_texture;
				m_loadingCallOut.SendMessage("OnClick");          
			}
		}
	}

	public void SetBg(Color p_color)
	{
		m_bgGlow.ColorValue = p_color;   	
		m_bgGlow.renderer.material.color = p_color;
	}
}
