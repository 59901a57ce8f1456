/*
 * Holds no state; it has only an empty constructor.
 */
namespace com.branevia.ballistic.model.user
{
	public class UserUnlockableInformation
	{
		public UserUnlockableInformation ()
		{
		}
	}
}
