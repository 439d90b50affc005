using System.Linq;
using System.Net;

using IPFiltering.Configuration;

namespace IPFiltering
{
	/// <summary>
	/// Decides whether an address passes a named filter of the config file.
	/// </summary>
	public class IPFilterVerifier
	{
		private readonly IPFilterType _type;
		private readonly IPRange[] _ranges;

		public IPFilterVerifier(IPFilterElement filter)
		{
			_type = filter.Type;
			// An empty entry, such as one after a trailing comma, makes IPRange.Parse throw
			// FormatException.
			_ranges = filter.Hosts.Split(',').Select(host => IPRange.Parse(host.Trim())).ToArray();
		}

		public bool IsAllowed(IPAddress address)
		{
			bool isListed = _ranges.Any(range => range.IsMatch(address));
			// Under Deny, an address that no range matches passes.
			return _type == IPFilterType.Allow ? isListed : !isListed;
		}
	}
}
