/*
 * Abstract base for end-to-end tests of IPFilterServiceBehavior, where each subclass supplies a
 * binding type, a named filter and the expected outcome. Before each test, Init builds a binding,
 * picks a fresh localhost endpoint, hosts TestService there with the filter behavior attached, and
 * opens the host. TestFilter then connects a TestServiceClient to the same address over a binding
 * built the same way. A Deny expectation requires the call to throw, and an Allow expectation
 * requires a non-null reply.
 */
using System;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Net.NetworkInformation;

using IPFiltering;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Xml;

namespace IPFilterTests
{
	[TestClass]
	public abstract class IPFilterServiceBehaviorTests
	{
		private BindingType _bindingType;
		private String _filterName;
		private ServiceHost _host;
		private IPFilterType _expectedResult;
		private EndpointAddress _address;

		/// <summary>
		/// The three values are stored here, and Init and TestFilter read them, so every test in a
		/// subclass uses the same binding, filter and expectation.
		/// </summary>
		public IPFilterServiceBehaviorTests(BindingType bindingType, String filterName, IPFilterType expectedResult)
		{
			_bindingType = bindingType;
			_expectedResult = expectedResult;
			_filterName = filterName;
		}

		[TestInitialize]
		public void Init()
		{
			// Host and client each call GetBinding for the same binding type, so both sides get
			// identical timeouts, quotas and transport settings.
			Binding binding = GetBinding(_bindingType);
			_address = CreateRandomEndpoint(_bindingType);
			ServiceHost host = new ServiceHost(typeof(TestService), _address.Uri);

			host.AddServiceEndpoint(typeof(ITestService), binding, _address.Uri);
			// The filter behavior must be added before Open, because WCF applies service behaviors
			// while opening the host.
			host.Description.Behaviors.Add(new IPFilterServiceBehavior(_filterName));
			host.Open();
		}

		[TestCleanup]
		public void Cleanup()
		{
			_host = null;
		}

		[TestMethod]
		public void TestFilter()
		{
			TestServiceClient client = new TestServiceClient(GetBinding(_bindingType), _address);
			client.Open();
			
			// A denied caller must show up as an exception. Passing typeof(Exception) accepts any
			// exception type, because IsInstanceOfType also matches derived types.
			if (_expectedResult == IPFilterType.Deny)
			{
				TestUtil.TestException(() => Assert.IsNotNull(client.Test()), typeof(Exception));
			}
			else
			{
				Assert.IsNotNull(client.Test());
			}
		}

		/// <summary>
		/// Returns a localhost address for the binding type. Named pipes get a random 20-letter
		/// lowercase path instead of a port, and any value outside the three cases throws
		/// NotSupportedException.
		/// </summary>
		private static EndpointAddress CreateRandomEndpoint(BindingType bindingType)
		{
			switch (bindingType)
			{
			case BindingType.Tcp:
				return new EndpointAddress(String.Format("net.tcp://localhost:{0}/", GetPortNumber()));

			case BindingType.NamedPipes:
				return new EndpointAddress("net.pipe://localhost/ServiceTest/Test/" + RandomUtil.CreateRandomString(20, "abcdefghijklmnopqrstuvwxyz".ToCharArray()));

			case BindingType.Http:
				return new EndpointAddress(String.Format("http://localhost:{0}/", GetPortNumber()));


			default:
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Builds a binding with 30-second timeouts, int.MaxValue buffer and message limits, a 512
		/// KB buffer pool and fixed reader quotas. TCP and named pipes get buffered transfer with
		/// strong-wildcard host matching. Every other binding type falls through to the HTTP
		/// branch.
		/// </summary>
		private static Binding GetBinding(BindingType bindingType)
		{
			Binding binding = null;
			TimeSpan timeout = TimeSpan.FromSeconds(30);
			int maxPacketSize = int.MaxValue;
			XmlDictionaryReaderQuotas bindingQuotas = new XmlDictionaryReaderQuotas();

			bindingQuotas.MaxDepth = 32;
			bindingQuotas.MaxStringContentLength = 8192;
			bindingQuotas.MaxArrayLength = 16384;
			bindingQuotas.MaxBytesPerRead = 4096;
			bindingQuotas.MaxNameTableCharCount = 16384;

			if (bindingType == BindingType.Tcp)
			{
				binding = new NetTcpBinding()
				{
					HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
					MaxBufferSize = maxPacketSize,
					MaxBufferPoolSize = 512 * 1024,
					MaxReceivedMessageSize = maxPacketSize,
					TransferMode = TransferMode.Buffered,
					ReaderQuotas = bindingQuotas
				};
			}
			else if (bindingType == BindingType.NamedPipes)
			{
				binding = new NetNamedPipeBinding()
				{
					HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
					MaxBufferSize = maxPacketSize,
					MaxBufferPoolSize = 512 * 1024,
					MaxReceivedMessageSize = maxPacketSize,
					TransferMode = TransferMode.Buffered,
					ReaderQuotas = bindingQuotas
				};
			}
			else
			{
				BasicHttpBinding httpBinding = new BasicHttpBinding(BasicHttpSecurityMode.None);

				httpBinding.AllowCookies = false;
				httpBinding.BypassProxyOnLocal = false;
				httpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
				httpBinding.MaxBufferSize = maxPacketSize;
				httpBinding.MaxBufferPoolSize = 512 * 1024;
				httpBinding.MaxReceivedMessageSize = maxPacketSize;
				httpBinding.MessageEncoding = WSMessageEncoding.Text;
				httpBinding.TextEncoding = Encoding.UTF8;
				httpBinding.TransferMode = TransferMode.Buffered;
				httpBinding.UseDefaultWebProxy = true;
				httpBinding.ReaderQuotas = bindingQuotas;
				binding = httpBinding;
			}

			// The timeouts are set on the base Binding after the branches, so they apply to all
			// three binding kinds alike.
			binding.SendTimeout = timeout;
			binding.ReceiveTimeout = timeout;
			binding.OpenTimeout = timeout;
			binding.CloseTimeout = timeout;

			return binding;
		}

		/// <summary>
		/// Draws a port from 1024 to 65534 (Random.Next excludes its upper bound) and redraws until
		/// no active TCP listener reports that port. The listener list is fetched again on each
		/// redraw.
		/// </summary>
		private static int GetPortNumber()
		{
			Random random = new Random(Environment.TickCount);
			int portNumber = random.Next(1024, 65535);
			var activeTcpListeners = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
			
			while(activeTcpListeners.FirstOrDefault(f => f.Port == portNumber) != null)
			{
				portNumber = random.Next(1024, 65535);
				activeTcpListeners = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
			}
			
			return portNumber;
		}
	}
}
