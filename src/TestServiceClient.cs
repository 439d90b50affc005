/*
 * WCF client proxy for ITestService, which forwards Test through the channel that ClientBase
 * creates for the given binding and address.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace IPFilterTests
{
	public class TestServiceClient : ClientBase<ITestService>, ITestService
	{
		public TestServiceClient(Binding binding, EndpointAddress endpoint)
			: base(binding, endpoint)
		{ }

		public object Test()
		{
			return Channel.Test();
		}
	}
}
