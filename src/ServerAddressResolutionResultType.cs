/// <summary>
/// Outcomes of resolving a server address: a literal IP, an IP found by DNS lookup, a host not
/// found, or a malformed address.
/// </summary>
public enum ServerAddressResolutionResultType
{
    VALID_LITERAL_IP_ADDRESS,
    FOUND_IP_ADDRESS_FROM_DNS_LOOKUP,
    HOST_NOT_FOUND,
    MALFORMED_SERVER_ADDRESS
}
