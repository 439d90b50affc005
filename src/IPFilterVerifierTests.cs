using System.Net;
using IPFiltering;
using IPFiltering.Configuration;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace IPFilterTests
{
    [TestClass]
    public  class IPFilterVerifierTests
    {
        [TestMethod]
        public void Tests()
        {
            IPAddress listed = IPAddress.Parse("127.0.0.1");
            IPAddress unlisted = IPAddress.Parse("127.0.0.2");

            IPFilterVerifier allow = new IPFilterVerifier(IPFilterConfiguration.Default.Filters["LoopbackOnly"]);
            Assert.IsTrue(allow.IsAllowed(listed));
            Assert.IsFalse(allow.IsAllowed(unlisted));

            IPFilterVerifier deny = new IPFilterVerifier(IPFilterConfiguration.Default.Filters["DenyLoopback"]);
            Assert.IsFalse(deny.IsAllowed(listed));
            Assert.IsTrue(deny.IsAllowed(unlisted));
        }
    }
}
