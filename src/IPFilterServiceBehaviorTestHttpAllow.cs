/*
 * Runs the shared service-behavior test over HTTP with the "LoopbackOnly" filter, and expects the
 * loopback call to succeed.
 */
using IPFiltering;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace IPFilterTests
{
	[TestClass]
	public class IPFilterServiceBehaviorTestHttpAllow : IPFilterServiceBehaviorTests
	{
		public IPFilterServiceBehaviorTestHttpAllow()
			: base(BindingType.Http, "LoopbackOnly", IPFilterType.Allow)
		{}
	}
}
