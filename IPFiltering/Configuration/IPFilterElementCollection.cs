/*
 * Holds the section's filters keyed by name, so the service behavior can find one by the name it
 * was given.
 */
using System.Configuration;

namespace IPFiltering.Configuration
{
	public class IPFilterElementCollection : ConfigurationElementCollection
	{
		public IPFilterElement this[int index]
		{
			get { return (IPFilterElement)BaseGet(index); }
		}

		/// <summary>The filter of that name, or null where the section holds none.</summary>
		public new IPFilterElement this[string name]
		{
			get { return (IPFilterElement)BaseGet(name); }
		}

		/// <summary>
		/// Called by the configuration system for each filter entry it reads.
		/// </summary>
		protected override ConfigurationElement CreateNewElement()
		{
			return new IPFilterElement();
		}

		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((IPFilterElement)element).Name;
		}
	}
}
