using System.Configuration;

namespace IPFiltering.Configuration
{
	/// <summary>
	/// A named filter: its type, and the address ranges it lists, separated by commas, in any notation that IPRange.Parse takes.
	/// </summary>
	public class IPFilterElement : ConfigurationElement
	{
		/// <summary>
		/// The key the collection looks filters up by, so each name stands for one filter.
		/// </summary>
		[ConfigurationProperty("name", IsKey = true, IsRequired = true)]
		public string Name
		{
			get { return (string)this["name"]; }
		}

		/// <summary>
		/// Read as an IPFilterType, so the attribute takes Allow or Deny.
		/// </summary>
		[ConfigurationProperty("type", IsRequired = true)]
		public IPFilterType Type
		{
			get { return (IPFilterType)this["type"]; }
		}

		/// <summary>
		/// IPFilterVerifier splits this on commas and trims each entry.
		/// </summary>
		[ConfigurationProperty("hosts", IsRequired = true)]
		public string Hosts
		{
			get { return (string)this["hosts"]; }
		}
	}
}
