/*
 * Lists the supported test binding kinds and the single-operation WCF contract that the filter
 * tests call.
 */
using System.ServiceModel;

namespace IPFilterTests
{
	public enum BindingType
	{
		Http,
		Tcp,
		NamedPipes
	}

	[ServiceContract]
	public interface ITestService
	{
		[OperationContract]
		object Test();
	}
}
