/*
 * Keeps an IPv4 range as a 32-bit address and mask, first octet highest, and tests addresses by
 * masking them. Wildcard octets become zero mask bytes and a CIDR suffix becomes leading one bits.
 * The same pair drives the size, the list of members, equality and the text form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace IPFiltering
{
	/// <summary>
	/// A range of IPv4 addresses: a single address (127.0.0.1), wildcard octets (10.*.1.*) or CIDR (192.168.1.0/24).
	/// </summary>
	public class IPRange
	{
		// Address and mask in network order: the first octet in the highest byte.
		private readonly uint _address;
		/// <summary>
		/// All ones by default, so a range made by the parameterless constructor matches only
		/// 0.0.0.0.
		/// </summary>
		private readonly uint _mask = uint.MaxValue;
		private readonly bool _isCidr;

		public IPRange()
		{
		}

		private IPRange(uint address, uint mask, bool isCidr)
		{
			_address = address & mask;
			_mask = mask;
			_isCidr = isCidr;
		}

		public int Count
		{
			// A /0 range has 32 host bits, and 1L << 32 does not fit in int, so checked throws
			// OverflowException.
			get { return checked((int)(1L << HostBits)); }
		}

		private int HostBits
		{
			get
			{
				int bits = 0;

				for (uint hostMask = ~_mask; hostMask != 0; hostMask >>= 1)
				{
					bits += (int)(hostMask & 1);
				}

				return bits;
			}
		}

		public static IPRange Parse(string value)
		{
			uint mask;
			int prefixLength;
			string[] parts = value.Split('/');
			// Wildcards are allowed only without a slash, so 10.*.0.0/16 is refused.
			uint address = ParseOctets(parts[0], parts.Length == 1, out mask);

			if (parts.Length == 1)
			{
				return new IPRange(address, mask, false);
			}

			if (parts.Length != 2 || !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out prefixLength) || prefixLength > 32)
			{
				throw CreateFormatException(value);
			}

			return new IPRange(address, PrefixToMask(prefixLength), true);
		}

		public static IPRange Create(IPAddress address, IPAddress mask)
		{
			return new IPRange(ToNetworkOrder(address), ToNetworkOrder(mask), true);
		}

		public static IPRange Create(IPAddress address, int prefixLength)
		{
			return new IPRange(ToNetworkOrder(address), PrefixToMask(prefixLength), true);
		}

		public bool IsMatch(IPAddress address)
		{
			// an IPv6 address matches only when it is an IPv4 address mapped into IPv6 (::ffff:127.0.0.1)
			return (address.AddressFamily == AddressFamily.InterNetwork || address.IsIPv4MappedToIPv6) && (ToNetworkOrder(address) & _mask) == _address;
		}

		/// <summary>
		/// Every address of the range, in the layout of IPAddress.Address: the first octet in the lowest byte.
		/// </summary>
		public IEnumerable<uint> GetAddressValues()
		{
			uint hostMask = ~_mask;
			uint host = 0;

			do
			{
				uint value = _address | host;
				yield return (value >> 24) | ((value >> 8) & 0xFF00) | ((value << 8) & 0xFF0000) | (value << 24);
				// the next combination of the host bits, in increasing order
				host = (host - hostMask) & hostMask;
			}
			while (host != 0);
		}

		public override bool Equals(object obj)
		{
			IPRange other = obj as IPRange;
			return other != null && other._address == _address && other._mask == _mask;
		}

		public override int GetHashCode()
		{
			return unchecked((int)_address * 31 + (int)_mask);
		}

		public override string ToString()
		{
			string[] octets = new string[4];

			for (int i = 0; i < octets.Length; i++)
			{
				int shift = 24 - 8 * i;
				// A zero mask byte prints as * only for wildcard ranges; CIDR ranges print the
				// octet and a prefix length taken from HostBits.
				octets[i] = !_isCidr && ((_mask >> shift) & 0xFF) == 0
					? "*"
					: ((_address >> shift) & 0xFF).ToString(CultureInfo.InvariantCulture);
			}

			string text = String.Join(".", octets);
			return _isCidr ? text + "/" + (32 - HostBits).ToString(CultureInfo.InvariantCulture) : text;
		}

		private static uint ParseOctets(string value, bool allowWildcard, out uint mask)
		{
			string[] octets = value.Split('.');
			uint address = 0;
			mask = 0;

			if (octets.Length != 4)
			{
				throw CreateFormatException(value);
			}

			foreach (string octet in octets)
			{
				byte octetValue;
				address <<= 8;
				mask <<= 8;

				if (allowWildcard && octet == "*")
				{
					continue;
				}

				if (!byte.TryParse(octet, NumberStyles.None, CultureInfo.InvariantCulture, out octetValue))
				{
					throw CreateFormatException(value);
				}

				address |= octetValue;
				mask |= 0xFF;
			}

			return address;
		}

		private static uint PrefixToMask(int prefixLength)
		{
			// The 64-bit shift keeps prefixes 0 and 32 defined: 24 gives 0xFFFFFF00, 0 gives 0, 32
			// gives 0xFFFFFFFF.
			return (uint)(0xFFFFFFFF00000000UL >> prefixLength);
		}

		private static uint ToNetworkOrder(IPAddress address)
		{
			byte[] bytes = (address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address).GetAddressBytes();
			return (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
		}

		private static FormatException CreateFormatException(string value)
		{
			return new FormatException(String.Format("'{0}' is not an IPv4 address, wildcard or CIDR range.", value));
		}
	}
}
