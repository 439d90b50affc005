/*
 * Runs the shared service-behavior test over TCP with the "DenyLoopback" filter, and expects the
 * loopback call to fail.
 */
using IPFiltering;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace IPFilterTests
{
	[TestClass]
	public class IPFilterServiceBehaviorTestTcpDeny : IPFilterServiceBehaviorTests
	{
		public IPFilterServiceBehaviorTestTcpDeny()
			: base(BindingType.Tcp, "DenyLoopback", IPFilterType.Deny)
		{}
	}
}
