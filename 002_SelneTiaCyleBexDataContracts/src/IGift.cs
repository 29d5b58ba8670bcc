/*
 * Gift settings: title, text and amount; status, send and collect URLs; action and object id
 * strings; a per-friend cap; and flags for non-playing friends and select-all.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IGift
    {
        string Title { get; }

        string Text { get; }

        long Amount { get; }

        string StatusUrl { get; }

        string SendUrl { get; }

        string CollectUrl { get; }

        string Action { get; }

        string ObjectId { get; }

        bool GiftsForNotPlayingFriends { get; }

        int GiftCappingPerFriend { get; }

        bool SelectAll { get; }
    }
}
