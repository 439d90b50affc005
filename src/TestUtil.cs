/*
 * Asserts that running the action throws. The caught exception must be of the expected type or a
 * subtype, and an action that finishes normally fails the test.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace IPFilterTests
{
	public static class TestUtil
	{
		public static void TestException(Action action, Type expectedExceptionType)
		{
			Exception exception = null;

			try
			{
				action();
			}
			catch (Exception e)
			{
				exception = e;
			}

			Assert.IsNotNull(exception);
			Assert.IsInstanceOfType(exception, expectedExceptionType);
		}
	}
}
