namespace UnityTest
{
	/// <summary>
	/// The result of one integration test, as the test runner callbacks pass it; nothing reads a
	/// member of it here.
	/// </summary>
	public class TestResult
	{
	}
}
