/*
 * Checks that IPFilterConfiguration.Default is not null and that its filter collection returns a
 * non-null entry at index 0.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

using IPFiltering.Configuration;

namespace IPFilterTests.Configuration
{
	[TestClass]
	public class IPFilterConfigurationTests
	{
		[TestMethod]
		public void TestDefaultProperty()
		{
			IPFilterConfiguration config = IPFilterConfiguration.Default;
			Assert.IsNotNull(config);
			Assert.IsNotNull(config.Filters[0]);
		}
	}
}
