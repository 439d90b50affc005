/*
 * Looks up a named filter when the host applies dispatch behaviors, builds a verifier from it, and
 * registers this same instance as the message inspector on every endpoint of the host. Each
 * incoming request then has its caller's address read and tested by that verifier, and a refused
 * address ends the request with a fault. The verifier field is set only in ApplyDispatchBehavior,
 * so inspection relies on that having run first, which the host does while it opens.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

using IPFiltering.Configuration;

namespace IPFiltering
{
	/// <summary>
	/// Admits or refuses a service's callers by their IP address, with a named filter of the config file.
	/// </summary>
	public class IPFilterServiceBehavior : IServiceBehavior, IDispatchMessageInspector
	{
		private readonly string _filterName;
		private IPFilterVerifier _verifier;

		public IPFilterServiceBehavior(string filterName)
		{
			_filterName = filterName;
		}

		public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
		{
			// An unknown name yields null from the collection's indexer; the exception below then
			// stops the host from opening.
			IPFilterElement filter = IPFilterConfiguration.Default.Filters[_filterName];

			if (filter == null)
			{
				throw new InvalidOperationException(String.Format("The IP filter '{0}' is not in the configuration section '{1}'.", _filterName, IPFilterConfiguration.SectionName));
			}

			_verifier = new IPFilterVerifier(filter);

			foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
			{
				foreach (EndpointDispatcher endpointDispatcher in channelDispatcher.Endpoints)
				{
					endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
				}
			}
		}

		public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
		{
		}

		public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
		{
			object property;
			// Mono sets the property over http but not over net.tcp, and hands no channel here:
			// the operation context's channel holds the caller's address.
			string host = request.Properties.TryGetValue(RemoteEndpointMessageProperty.Name, out property)
				? ((RemoteEndpointMessageProperty)property).Address
				: OperationContext.Current.Channel.RemoteAddress.Uri.DnsSafeHost;
			// IPAddress.Parse throws on a host name, so whichever source supplied the text must
			// give a literal address.
			IPAddress address = IPAddress.Parse(host);

			if (!_verifier.IsAllowed(address))
			{
				throw new FaultException(String.Format("The address {0} is refused by the IP filter '{1}'.", address, _filterName));
			}

			// No correlation state is needed, since BeforeSendReply does nothing.
			return null;
		}

		public void BeforeSendReply(ref Message reply, object correlationState)
		{
		}
	}
}
