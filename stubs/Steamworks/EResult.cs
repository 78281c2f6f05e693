// Stand-in for Steamworks.EResult: only the results src reads, with Steam's numbers.
namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8
    }
}
