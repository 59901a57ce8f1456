/*
 * Receives run progress: the start with its platform and tests, each test's start and finish, the
 * run's end, and an interruption with the tests not run.
 */
using System.Collections.Generic;

namespace UnityTest.IntegrationTestRunner
{
	//dependent, but not part of the InternalTestEngine.
	public interface ITestRunnerCallback
	{
		void RunStarted(string platform, List<TestResult> testsToRun);
		void RunFinished(List<TestResult> testResults);
		void TestStarted(TestResult test);
		void TestFinished(TestResult test);
		void TestRunInterrupted(List<TestResult> testsNotRun);
	}
}
