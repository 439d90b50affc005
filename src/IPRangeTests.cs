using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Net;
using IPFiltering;

namespace IPFilterTests
{
	[TestClass]
	public class IPRangeTests 
	{
		[TestMethod]
		public void TestIsMatch()
		{
			IPRange range;
			range = IPRange.Parse("10.*.1.*");
			Assert.IsTrue(range.IsMatch(IPAddress.Parse("10.1.1.11")));
			Assert.IsFalse(range.IsMatch(IPAddress.Parse("10.1.12.11")));

			range = IPRange.Parse("192.168.*.1");
			Assert.IsTrue(range.IsMatch(IPAddress.Parse("192.168.3.1")));
			Assert.IsFalse(range.IsMatch(IPAddress.Parse("192.68.12.1")));
			
			range = IPRange.Parse("192.168.1.0/24");
			Assert.IsTrue(range.IsMatch(IPAddress.Parse("192.168.1.1")));
			Assert.IsFalse(range.IsMatch(IPAddress.Parse("192.68.12.1")));		

			// an IPv4 address mapped into IPv6 is matched as IPv4; another IPv6 address matches no IPv4 range
			range = IPRange.Parse("32.1.13.184");
			Assert.IsTrue(range.IsMatch(IPAddress.Parse("::ffff:32.1.13.184")));
			Assert.IsFalse(range.IsMatch(IPAddress.Parse("2001:db8::1")));
		}

		[TestMethod]
		public void TestParse()
		{
			IPRange range;
			string actualParsedString;

			string parsedString = "10.*.1.*";
			range = IPRange.Parse(parsedString);
			actualParsedString = range.ToString();
			Assert.AreEqual(parsedString, actualParsedString);

			parsedString = "192.168.*.1";
			range = IPRange.Parse(parsedString);
			actualParsedString = range.ToString();
			Assert.AreEqual(parsedString, actualParsedString);

			parsedString = "192.168.1.*";
			range = IPRange.Parse(parsedString);
			actualParsedString = range.ToString();
			Assert.AreEqual(parsedString, actualParsedString);

			parsedString = "192.168.1.0/24";
			range = IPRange.Parse(parsedString);
			actualParsedString = range.ToString();
			Assert.AreEqual(parsedString, actualParsedString);

			parsedString = "192.168.1.0/24";
			range = IPRange.Parse("192.168.1.1/24");
			actualParsedString = range.ToString();
			Assert.AreEqual(parsedString, actualParsedString);
		}

		[TestMethod]
		public void TestParseRefusesOtherForms()
		{
			// The rejected forms are, in order: only three octets, an octet above 255, a
			// non-numeric octet, a wildcard combined with a prefix, a prefix above 32, and two
			// prefixes. Each value is passed as the assert message, so a failure names the input.
			foreach (string value in new[] { "10.1.1", "10.1.1.256", "10.1.x.1", "10.*.0.0/16", "10.0.0.0/33", "10.0.0.0/8/8" })
			{
				Assert.ThrowsException<FormatException>(() => IPRange.Parse(value), value);
			}
		}

		[TestMethod]
		public void TestGetAddresses()
		{
			IPRange range = IPRange.Parse("192.168.0.0/24");
			uint counter = 0;

			// The top byte of each yielded value must equal a counter that starts at 0 and rises
			// by one per value. Over the 256 addresses of this /24, that means the varying last
			// octet sits in the most significant byte and the addresses come out in ascending
			// order.
			foreach (uint ip in range.GetAddressValues())
			{
				Assert.AreEqual(counter, ip >> 24);
				counter++;
			}
		}

		[TestMethod]
		public void TestCount()
		{
			IPRange range;
			// For a prefix, Count is 2^(32 - prefix): /24 gives 256, /16 gives 65536, and /7 gives
			// 2^25 = 33554432. A single wildcard octet also gives 256.
			int expectedCount = 256;
			range = IPRange.Parse("192.168.0.0/24");
			Assert.AreEqual(expectedCount, range.Count);

			expectedCount = 65536;
			range = IPRange.Parse("192.168.0.0/16");
			Assert.AreEqual(expectedCount, range.Count);

			expectedCount = 33554432;
			range = IPRange.Parse("10.0.0.0/7");
			Assert.AreEqual(expectedCount, range.Count);

			expectedCount = 256;
			range = IPRange.Parse("192.168.0.*");
			Assert.AreEqual(expectedCount, range.Count);
		}

		[TestMethod]
		public void TestCreate()
		{
			IPRange range;
			string expectedString = "192.168.1.0/24";
			range = IPRange.Create(IPAddress.Parse("192.168.1.1"), IPAddress.Parse("255.255.255.0"));
			Assert.AreEqual(expectedString, range.ToString());
			expectedString = "192.168.1.0/24";
			range = IPRange.Create(IPAddress.Parse("192.168.1.110"), 24);
			Assert.AreEqual(expectedString, range.ToString());
		}

		[TestMethod]
		public void TestEquals()
		{
			// Equality compares the normalized network, so a range created from .0/24 equals one
			// parsed from .1/24, and their hash codes must match as well.
			IPRange range1 = IPRange.Create(IPAddress.Parse("192.168.1.0"), 24);
			IPRange range2 = IPRange.Parse("192.168.1.1/24");
			Assert.AreEqual(range1, range2);
		}

		[TestMethod]
		public void TestGetHashCode()
		{
			IPRange range1 = IPRange.Create(IPAddress.Parse("192.168.1.0"), 24);
			IPRange range2 = IPRange.Parse("192.168.1.1/24");
			Assert.AreEqual(range1.GetHashCode(), range2.GetHashCode());
		}

		[TestMethod]
		public void TestToString()
		{
			IPRange range;
			string actualParsedString;

			string parsedString = "0.0.0.0";
			range = new IPRange();
			actualParsedString = range.ToString();
			Assert.AreEqual(parsedString, actualParsedString);

			parsedString = "10.*.1.*";
			range = IPRange.Parse(parsedString);
			actualParsedString = range.ToString();
			Assert.AreEqual(parsedString, actualParsedString);

			parsedString = "192.168.*.1";
			range = IPRange.Parse(parsedString);
			actualParsedString = range.ToString();
			Assert.AreEqual(parsedString, actualParsedString);

			parsedString = "192.168.1.*";
			range = IPRange.Parse(parsedString);
			actualParsedString = range.ToString();
			Assert.AreEqual(parsedString, actualParsedString);

			parsedString = "192.168.1.0/24";
			range = IPRange.Parse(parsedString);
			actualParsedString = range.ToString();
			Assert.AreEqual(parsedString, actualParsedString);

			parsedString = "192.168.1.0/24";
			range = IPRange.Parse("192.168.1.1/24");
			actualParsedString = range.ToString();
			Assert.AreEqual(parsedString, actualParsedString);
		}
	}
}
