/*
 * Lists the outcomes a test result can record, with Inconclusive first at zero.
 */
namespace UnityTest
{
	public enum TestResultState
	{
		Inconclusive,
		NotRunnable,
		Skipped,
		Ignored,
		Success,
		Failure,
		Error,
		Cancelled,
	}
}
