/*
 * Loads a player's square profile picture by gukey through BasicLoader. The URL is built from the
 * platform base URL, the gukey and the current player's access token. A null account or empty
 * gukey skips the request and calls the callback at once with null content.
 */
using com.branevia.platform.rapi;

namespace com.branevia.platform.socialNetwork
{
	public class FriendImageLoader
	{
		private FriendImageLoader()
		{
		}
		
		private string GetRequestURL(string gukey)
		{
			if(!string.IsNullOrEmpty(gukey))
				return Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.General.PlatformUrl + 
					string.Format(PLATFORM_ADDRESS, gukey, Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.Player.PlayerAccessToken);
			
			return null;
		}
		
		public void LoadImage(RumAccount account, System.Action<string, object> p_callback)
		{
			if(account != null)
			{
				LoadImage(account.Gukey, p_callback);			
			}
			else
			{
				// The key is null here because there is no account to give one.
				p_callback(null, null);
			}
		}
		
		public void LoadImage(string gukey, System.Action<string, object> p_callback)
		{
			if(!string.IsNullOrEmpty(gukey))
			{
				Singleton<BasicLoader>.Instance.LoadImage(gukey, GetRequestURL(gukey), p_callback);
			}
			else
			{
				p_callback(gukey, null);
			}
		}
		
		private const string PLATFORM_ADDRESS = "/social/{0}/picture?type=square&access_token={1}";
	}
}
