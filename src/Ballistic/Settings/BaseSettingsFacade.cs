/*
 * Settings facades count as ready once the server controller reports a connection; subclasses can
 * override this.
 */
namespace Ballistic.Settings
{
	public abstract class BaseSettingsFacade 
	{
		protected BaseSettingsFacade() {}

		public virtual bool IsReady()
		{
			return NetworkManager.networkManager.serverController.isConnected;
		}
	}
}
