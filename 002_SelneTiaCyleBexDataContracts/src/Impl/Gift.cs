/*
 * Reads a gift definition: its display text, its amount, the status, send and collect endpoints,
 * and the friend-targeting flags. Every key is read unconditionally, with no presence or null
 * checks.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class Gift : IGift
    {
        public string Title { get; private set; }

        public string Text { get; private set; }

        public long Amount { get; private set; }

        public string StatusUrl { get; private set; }

        public string SendUrl { get; private set; }

        public string CollectUrl { get; private set; }

        public string Action { get; private set; }

        public string ObjectId { get; private set; }

        public bool GiftsForNotPlayingFriends { get; private set; }

        public int GiftCappingPerFriend { get; private set; }

        public bool SelectAll { get; private set; }

        public void Read(IJSonObject input)
        {
            Title = input["title"].StringValue;
            Text = input["text"].StringValue;
            // Amount is read through the 32-bit accessor and then widened to the long property.
            Amount = input["amount"].Int32Value;
            StatusUrl = input["status_url"].StringValue;
            SendUrl = input["send_url"].StringValue;
            CollectUrl = input["collect_url"].StringValue;
            Action = input["action"].StringValue;
            ObjectId = input["object_id"].StringValue;
            GiftsForNotPlayingFriends = input["gifts_for_not_playing_friends"].BooleanValue;
            // The per-friend cap is copied as given; nothing here checks that it is positive.
            GiftCappingPerFriend = input["gift_capping_per_friend"].Int32Value;
            SelectAll = input["select_all"].BooleanValue;
        }
    }
}
