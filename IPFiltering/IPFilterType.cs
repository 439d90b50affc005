
namespace IPFiltering
{
	/// <summary>
	/// For Deny, IPFilterVerifier inverts the match, so an empty match admits.
	/// </summary>
	public enum IPFilterType
	{
		/// <summary>Admits only the callers whose address is in the filter's ranges.</summary>
		Allow,
		/// <summary>Refuses the callers whose address is in the filter's ranges, and admits the rest.</summary>
		Deny
	}
}
