using System.Configuration;

namespace IPFiltering.Configuration
{
	/// <summary>
	/// The &lt;ipFilter&gt; section of the application's config file, with its named filters:
	/// &lt;ipFilter&gt;&lt;filters&gt;&lt;add name="LoopbackOnly" type="Allow" hosts="127.0.0.1" /&gt;&lt;/filters&gt;&lt;/ipFilter&gt;
	/// </summary>
	public class IPFilterConfiguration : ConfigurationSection
	{
		public const string SectionName = "ipFilter";

		/// <summary>
		/// Null where the config file declares no ipFilter section, and then reading Filters throws
		/// NullReferenceException.
		/// </summary>
		public static IPFilterConfiguration Default
		{
			get { return (IPFilterConfiguration)ConfigurationManager.GetSection(SectionName); }
		}

		/// <summary>
		/// Maps the child &lt;filters&gt; element, whose &lt;add&gt; entries become IPFilterElement
		/// instances.
		/// </summary>
		[ConfigurationProperty("filters")]
		public IPFilterElementCollection Filters
		{
			get { return (IPFilterElementCollection)this["filters"]; }
		}
	}
}
