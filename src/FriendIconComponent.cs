/*
 * Shows a friend's picture, keyed by gukey, on every assigned UITexture. SetGukey records the key
 * and asks FriendImageLoader for the image, which later calls UpdateTexture with the key and the
 * loaded object.
 */
using System;
using System.Collections.Generic;
using com.branevia.platform.socialNetwork;
using UnityEngine;

public class FriendIconComponent : MonoBehaviour  
{
    [SerializeField]
    private List<UITexture> m_textures;
    
	private string m_gukey;
    
    public void SetGukey(string p_gukey)
    {
		this.m_gukey = p_gukey;
        Singleton<FriendImageLoader>.Instance.LoadImage(p_gukey, UpdateTexture);
    }
    
    private void UpdateTexture(String p_gukey, System.Object p_texture)
    {
        // A callback for any key other than the latest one passed to SetGukey is logged and
        // dropped, so an earlier request finishing late cannot replace the newer picture.
        if(p_gukey != m_gukey)
        {
			//only update the texture when the image was loaded for myself.
            Debug.LogError(string.Format("FriendIconComponent::UpdateTexture Received wrong image gukey={0} p_gukey={1}" , m_gukey, p_gukey));
            return;
        }
        
        Texture texture;
		// Anything that is not a Texture, null included, falls back to the default friend icon.
		if(!(p_texture is Texture))
		{
			texture = ImageManager.Instance.GetDefaultFriendIcon();
		}
        else
        {
       		texture = (Texture) p_texture;     
        }
        
        if(m_textures == null || m_textures.Count <= 0)
        {
            return;
        }
        foreach(UITexture uiTexture in m_textures)
        {
            if(uiTexture == null)
            {
                continue;
            }
            
            // Each target gets a new material with the picture as its main texture; null entries
            // in the list are skipped.
            uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            uiTexture.material.mainTexture = texture;
        }
    }
    
}
