/*
 * Service implementation that returns a fixed non-null string, so any reply shows the call got
 * through the filter.
 */
using System.ServiceModel;

namespace IPFilterTests
{
	public class TestService : ITestService
	{
		public object Test()
		{
			return "test";
		}
	}
}
