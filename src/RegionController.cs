/*
 * Changes the player's preferred region through PlatformManager, with two static flags that block
 * overlapping requests and record whether finishing needs a browser redirect. SetRegion starts a
 * change and HandleRegionChange, subscribed in Start, finishes it when the platform answers.
 */
using UnityEngine;
using System;
using com.branevia.platform;
using com.branevia.platform.model.response;
using Branevia.Integration.Rumble;

public class RegionController : MonoBehaviour
{
	void Start()
	{
		Singleton<PlatformManager>.Instance.onRegionChange += HandleRegionChange;
	}
    
	/// <summary>
	/// Refused when a change is running, the region is empty or not available, or it is already
	/// both preferred and current. Otherwise it returns whether a refresh is needed: a region that
	/// equals the current one but not the preferred one starts a change yet returns false, so
	/// callers cannot tell that from a refusal by the result alone.
	/// </summary>
	public bool SetRegion(string p_region)
	{
		if(IsChangingRegion || string.IsNullOrEmpty(p_region) || (Singleton<PlatformCanvas>.Instance.RAPI.Localization.AvailableRegions == null) || !Singleton<PlatformCanvas>.Instance.RAPI.Localization.AvailableRegions.ContainsKey(p_region) || (p_region.Equals(UserProfile.Instance.UserData.PreferredRegion) && p_region.Equals(Singleton<PlatformCanvas>.Instance.RAPI.Localization.CurrentRegion))) 
		{
			return false;
		}
		RequireBrowserRefresh = !p_region.Equals(Singleton<PlatformCanvas>.Instance.RAPI.Localization.CurrentRegion);
		IsChangingRegion = true;
		Debug.LogWarning("RegionController::SetRegion (p_region=" + p_region + ", refreshBrowser=" + RequireBrowserRefresh + ") Going to change preferred region.");
        Singleton<PlatformManager>.Instance.ChangeRegion(p_region, RequireBrowserRefresh);
        QCApplication.Instance.UI.Modal.Purchase.DisplayChangeRegion();
		return RequireBrowserRefresh;
	}
    
	public static bool IsChangingRegion   { get; private set; }
	
	public static bool RequireBrowserRefresh  { get; private set; }

	/// <summary>
	/// Responses are ignored unless a change was started. A successful change that needs a refresh
	/// redirects and leaves IsChangingRegion set; every other outcome clears it.
	/// </summary>
	private void HandleRegionChange(RegionChangeResponse response)
	{
		if(!IsChangingRegion) {
            return;
        }

        QCApplication.Instance.UI.Modal.Purchase.HideProcessingModal();
        if(response.Success) 
		{
            if(RequireBrowserRefresh == true) 
			{
                Singleton<PlatformManager>.Instance.RedirectToRegion(response.TargetRegion);
            } 
			else {
                IsChangingRegion = false;
            }
        } else {
            IsChangingRegion = false;
        }
	}
	
}
