/*
 * Party member states: None, Invited, NotReady and Ready.
 */
namespace Branevia.Ballistic.Party
{
	public enum MemberState
	{
		None,
		Invited,
		NotReady,
		Ready
	}
}
