// Stand-in for Google.GData.Client.AtomEntry: one entry of a feed (the base of ListEntry).
namespace Google.GData.Client
{
    public class AtomEntry
    {
    }
}
