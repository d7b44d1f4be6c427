// Stand-in for the ActiveDs COM interop (Interop.ActiveDs from activeds.tlb), which no registry
// here serves: the large-integer value that Active Directory gives for times such as lastLogon.
// Nothing implements it here: Mono's System.DirectoryServices gives attribute values as strings.
namespace ActiveDs
{
    public interface IADsLargeInteger
    {
        int HighPart { get; }
        int LowPart { get; }
    }
}
