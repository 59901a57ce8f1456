/*
 * Collects client technical details such as versions, device, OS, languages, browser, graphics
 * driver and screen size; the initializers restate the default null and 0.
 */
namespace com.branevia.ballistic.model.user
{
	public class UserTechnicalInformation
	{
		
		private string   gameVersion				= null;
		private string   gameLanguage				= null;
		private string   clientDeviceType			= null;
		private string   clientOS					= null;
		private string   clientSystemLanguage		= null;
		private string   clientBrowserName			= null;
		private string   clientGraphicsDriver		= null;
		private string   clientUnityVersion			= null;
		private string   clientUnityType			= null;
		private int      clientScreenWidth			= 0;
		private int      clientScreenHeight			= 0;
		private string   clientDeviceModel			= null;	
		
		public UserTechnicalInformation ()
		{
		}
	}
}
