/*
 * Declares what a runner can ask of one test or test group: enabling, grouping, timeout, expected
 * exceptions, assertion handling, ignoring and platform exclusion; components also compare with
 * each other for sorting.
 */
using System;
using UnityEngine;

namespace UnityTest
{
	public interface ITestComponent : IComparable<ITestComponent>
	{
		void EnableTest(bool enable);
		bool IsTestGroup();

		GameObject gameObject
		{
			get;
		}
		
		string Name
		{
			get;
		}
		
		ITestComponent GetTestGroup();
		bool IsExceptionExpected(string exceptionType);
		bool ShouldSucceedOnException();
		double GetTimeout();
		bool IsIgnored();
		bool ShouldSucceedOnAssertions();
		bool IsExludedOnThisPlatform();
	}
}
