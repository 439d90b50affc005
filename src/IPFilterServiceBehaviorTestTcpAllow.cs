/*
 * Runs the shared service-behavior test over TCP with the "LoopbackOnly" filter, and expects the
 * loopback call to succeed.
 */
using IPFiltering;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace IPFilterTests
{
	[TestClass]
	public class IPFilterServiceBehaviorTestTcpAllow : IPFilterServiceBehaviorTests
	{
		public IPFilterServiceBehaviorTestTcpAllow()
			: base(BindingType.Tcp, "LoopbackOnly", IPFilterType.Allow)
		{}
	}
}
