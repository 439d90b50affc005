/*
 * Runs the shared service-behavior test over HTTP with the "DenyLoopback" filter, and expects the
 * loopback call to fail.
 */
using IPFiltering;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace IPFilterTests
{
	[TestClass]
	public class IPFilterServiceBehaviorTestHttpDeny : IPFilterServiceBehaviorTests
	{
        public IPFilterServiceBehaviorTestHttpDeny()
            : base(BindingType.Http, "DenyLoopback", IPFilterType.Deny)
		{}
	}
}
