/*
 * Starts a greeting service on a free localhost port over the binding the first argument names,
 * guarded by the filter the second argument names, then calls it once through a channel factory
 * and prints the reply or the refusal.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;

using IPFiltering;

namespace IPFilterExample
{
	[ServiceContract]
	public interface IGreetingService
	{
		[OperationContract]
		string Greet(string name);
	}

	public class GreetingService : IGreetingService
	{
		public string Greet(string name)
		{
			return "Hello, " + name;
		}
	}

	/// <summary>
	/// Hosts a service behind a named filter of App.config, calls it once from this machine and prints what came back.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Exit code 2 marks wrong arguments; every outcome of the call itself returns 0.
			if (args.Length != 2 || (args[0] != "http" && args[0] != "tcp"))
			{
				Console.Error.WriteLine("usage: IPFilterExample.exe http|tcp <filter name>");
				return 2;
			}

			Binding binding = args[0] == "http" ? (Binding)new BasicHttpBinding() : new NetTcpBinding();
			binding.SendTimeout = TimeSpan.FromSeconds(5);
			string address = String.Format("{0}://localhost:{1}/", args[0] == "http" ? "http" : "net.tcp", GetFreePort());

			ServiceHost host = new ServiceHost(typeof(GreetingService));
			host.AddServiceEndpoint(typeof(IGreetingService), binding, address);
			// The behavior must be added before Open, since the host applies it while opening, and
			// an unknown filter name makes Open throw.
			host.Description.Behaviors.Add(new IPFilterServiceBehavior(args[1]));
			host.Open();

			ChannelFactory<IGreetingService> factory = new ChannelFactory<IGreetingService>(binding, address);

			try
			{
				Console.WriteLine(factory.CreateChannel().Greet("IPFiltering"));
			}
			catch (Exception e) when (e is FaultException || e is TimeoutException)
			{
				// Mono sends no fault over net.tcp: there the refused call times out.
				Console.WriteLine("Refused: {0}: {1}", e.GetType().Name, e.Message);
			}

			factory.Abort();
			host.Abort();
			return 0;
		}

		private static int GetFreePort()
		{
			// Port 0 lets the system choose a free port, which is read back and then released.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
