/*
 * Checks that opening a host whose behavior names a filter absent from the config section throws
 * InvalidOperationException, and that the message names the missing filter.
 */
using System;
using System.ServiceModel;

using IPFiltering;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace IPFilterTests
{
	[TestClass]
	public class IPFilterServiceBehaviorUnknownFilterTests
	{
		[TestMethod]
		public void TestOpenFailsWithFilterName()
		{
			ServiceHost host = new ServiceHost(typeof(TestService));
			host.AddServiceEndpoint(typeof(ITestService), new NetTcpBinding(), "net.tcp://localhost:8731/");
			host.Description.Behaviors.Add(new IPFilterServiceBehavior("NoSuchFilter"));

			InvalidOperationException exception = Assert.ThrowsException<InvalidOperationException>(() => host.Open());
			StringAssert.Contains(exception.Message, "NoSuchFilter");
		}
	}
}
