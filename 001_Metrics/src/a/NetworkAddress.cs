using System.Net;

namespace a {

public static class NetworkAddress {
	/// <summary>
	/// True when there is no usable address: none at all, or a placeholder for none or any.
	/// </summary>
	public static bool A( IPAddress address ) {
		return	address == null || address.Equals( IPAddress.None ) || address.Equals( IPAddress.Any ) || address.Equals( IPAddress.IPv6Any );
	}

	public static string C( IPAddress address ) {
		return	address.ToString();
	}
}

}
