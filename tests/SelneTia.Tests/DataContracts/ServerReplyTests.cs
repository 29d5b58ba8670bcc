/*
 * Checks that server replies become contract models. Each test hands JSON text either to
 * Factory<T>.Deserialize, which reports a contract-level failure through its ParseException out
 * parameter, or to a JSonReader whose object is turned into a response by ToObject and written
 * back by ToJson for a round trip. Reply loads a fixture file that sits beside this source file,
 * and Json lets inline replies be written with single quotes. The tests cover member mapping,
 * defaults for absent or null members, choosing bonus and CRM types by their type member, and how
 * ApiException keeps an error body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using CodeTitans.JSon;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Collectables.Model.Impl;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Rest;
using Xunit;

namespace SelneTia.Tests.DataContracts
{
    /// <summary>
    /// Replies as the server sends them, read through the contracts' own Read code (and written
    /// back through their Write code).
    /// </summary>
    public class ServerReplyTests
    {
        /// <summary>
        /// CallerFilePath fills here with this source file's path at compile time, so the fixture
        /// is found beside the source whatever the working directory is when the tests run.
        /// </summary>
        private static string Reply(string name, [CallerFilePath] string here = "")
        {
            return File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), name));
        }

        private static string Json(string text)
        {
            // Every single quote becomes a double quote, so 'a' becomes "a"; inline replies
            // written for this helper must not hold apostrophes inside their string values.
            return text.Replace('\'', '"');
        }

        [Fact]
        public void InitReplyGivesTheConfiguration()
        {
            ParseException ex;
            // Deserialize gives the model and reports a contract failure through ex rather than
            // throwing, so ex is checked before any member is read.
            IInitData init = Factory<IInitData>.Deserialize(Reply("init.json"), out ex);

            Assert.Null(ex);
            Assert.Equal("silver", init.VipGroup);
            Assert.Equal(125000L, init.User.Balance);
            IConfiguration settings = init.Settings;
            Assert.Equal("http://127.0.0.1:8080", settings.BaseUrl);
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), settings.ServerTime);
            Assert.Equal("/users/ga-1", settings.Faye.Channel);
            Assert.Equal(3, settings.Crm.MaxCrmQueue);
            // A member left out and members sent as null keep their defaults.
            Assert.Equal("", settings.Gdk.ProcessSpinUrl);
            Assert.Null(settings.Crm.AvailableFor);
            Assert.Null(settings.IntercomIo);
            Assert.Null(init.Tutorial.GameConfiguration);
            Assert.Null(init.DisplayAdSettings);
        }

        [Fact]
        public void ReplyWithoutARequiredMemberIsReportedNotReturned()
        {
            ParseException ex;
            // Removing the member together with its trailing comma keeps the text valid JSON, so
            // the failure comes from the contract's missing key and not from the reader.
            IInitData init = Factory<IInitData>.Deserialize(Reply("init.json").Replace("\"vip_group\": \"silver\",", ""), out ex);

            // A missing required member gives a null model plus a ParseException that names the
            // contract type and wraps the KeyNotFoundException.
            Assert.Null(init);
            Assert.Equal(typeof(IInitData).FullName, ex.Type);
            Assert.IsType<KeyNotFoundException>(ex.InnerException);
            // Text that is not JSON never reaches the contract: the reader's error goes to the caller.
            Assert.Throws<JSonException>(() => Factory<IInitData>.Deserialize("{\"vip_group\": ", out ex));
        }

        [Fact]
        public void BonusesAreBuiltByTypeAndUnknownTypesDropped()
        {
            ParseException ex;
            // The third bonus has a type no contract knows, and it is dropped instead of failing
            // the whole parse, which leaves two bonuses.
            IBonusesStatus status = Factory<IBonusesStatus>.Deserialize(Json(
                "{'bonuses': [" +
                "{'id': 7, 'type': 'time_bonus', 'amount': 2500.9, 'time_left': 90, 'bars_count': 4, 'recurrence_interval': 3600}," +
                "{'id': 8, 'type': 'manual_vip_weekly_bonus', 'collected': true}," +
                "{'id': 9, 'type': 'no_such_bonus', 'amount': 1}]}"), out ex);

            Assert.Null(ex);
            Assert.Null(status.Error);
            Assert.Equal(2, status.Bonuses.Count());
            ITimeBonus time = Assert.IsAssignableFrom<ITimeBonus>(status.Bonuses.First());
            Assert.Equal(BonusType.TimeBonus, time.Type);
            // The sent amount 2500.9 comes out as the long 2500, so the fraction is cut off, not
            // rounded up.
            Assert.Equal(2500L, time.Amount);
            Assert.Equal(4, time.BarsCount);
            // The expiry is derived as the time the reply was received plus time_left, here 90
            // seconds after ReceivedAt.
            Assert.Equal(time.ReceivedAt.AddSeconds(90), time.ExpirationDate);
            IManualVipWeeklyBonus manual = Assert.IsAssignableFrom<IManualVipWeeklyBonus>(status.Bonuses.Last());
            // The manual bonus sends no amount, so Amount keeps its default of 0.
            Assert.Equal(0L, manual.Amount);
            Assert.True(manual.IsCollected);

            // A reply that holds only an error fills Error and leaves Bonuses null rather than
            // empty, so Error has to be checked before the list is iterated.
            IBonusesStatus failed = Factory<IBonusesStatus>.Deserialize(Json("{'error': {'code': 12, 'message': 'not logged in'}}"), out ex);
            Assert.Equal(12, failed.Error.Code);
            Assert.Null(failed.Bonuses);
        }

        [Fact]
        public void CrmItemGivesItsDeliveryMethodAndTarget()
        {
            ParseException ex;
            // The coins_amount of 5000000000 is above the int range, so it can only be held
            // because CoinsAmount is a long.
            ICrm crm = Factory<ICrm>.Deserialize(Json(
                "{'offer_id': 'offer-1', 'priority': 2, 'expiry_in': null, 'delivery_delay': 5, 'delivery_method': " +
                "{'type': 'image_popup', 'url': 'http://127.0.0.1:8080/crm/1.png', 'show_close_button': true, " +
                "'target': {'type': 'coins', 'coins_amount': 5000000000, 'end_location': {'type': 'lobby'}}}}"), out ex);

            Assert.Null(ex);
            Assert.Equal("offer-1", crm.OfferId);
            // An expiry_in sent as null leaves Expiration null instead of failing the read.
            Assert.Null(crm.Expiration);
            Assert.True(crm.IsDefault);
            // Nested parts are chosen by their type members: image_popup gives a popup, coins
            // gives a coins target, and an end_location of type lobby gives LobbyEndLocation.
            ICrmImagePopupDeliveryMethod popup = Assert.IsAssignableFrom<ICrmImagePopupDeliveryMethod>(crm.DeliveryMethod);
            Assert.Equal("http://127.0.0.1:8080/crm/1.png", popup.Url);
            ICrmCoinsTarget coins = Assert.IsAssignableFrom<ICrmCoinsTarget>(popup.Target);
            Assert.Equal(5000000000L, coins.CoinsAmount);
            Assert.Equal(CrmEndLocationType.LobbyEndLocation, coins.EndLocation.Type);
            // The item keeps its own text, which reads back to the same item.
            Assert.Equal("offer-1", Factory<ICrm>.Deserialize(crm.Json, out ex).OfferId);
        }

        [Fact]
        public void CollectablesBoxesReadAndWriteBack()
        {
            string text = Json(
                "{'album_id': 3, 'boxes': {'box_tiers': [{'id': 1, 'asset_id': 11, 'public_name': 'Gold box', " +
                "'is_live_ops': false, 'trade_price': null, 'multiplier': 2, 'trade_description': 'Trade 5 cards'}], " +
                "'unopened_boxes': {'1': 2, '4': 0}}}");

            // This path bypasses Factory and its ParseException; the second read parses the first
            // read's ToJson output, so the loop checks reading and writing together.
            BoxesResponse read = new JSonReader().ReadAsJSonObject(text).ToObject<BoxesResponse>();
            BoxesResponse again = new JSonReader().ReadAsJSonObject(read.ToJson()).ToObject<BoxesResponse>();

            foreach (BoxesResponse response in new[] { read, again })
            {
                Assert.Equal(3, response.AlbumId);
                IBoxTierConfiguration tier = Assert.Single(response.Boxes.BoxTiers);
                Assert.Equal("Gold box", tier.PublicName);
                Assert.Null(tier.TradePrice);
                Assert.Equal(2L, tier.Multiplier);
                // The JSON object keys '1' and '4' become int keys, and the box count of zero is
                // kept rather than dropped.
                Assert.Equal(new Dictionary<int, int> { { 1, 2 }, { 4, 0 } }, response.Boxes.UnopenedBoxes);
            }
            // A null TradePrice is left out of the written JSON instead of being written as null.
            Assert.DoesNotContain("trade_price", read.ToJson());
        }

        [Fact]
        public void CollectablesItemUpdatesReadAndWriteBack()
        {
            string updates = "'item_updates': {'7': 'Collected', '8': 'Shown'}";
            // Both responses read the same item_updates text, in which the state strings Collected
            // and Shown stand for COLLECTED and SHOWN.
            OpenedBoxResponse box = new JSonReader().ReadAsJSonObject(Json("{'album_id': 3, 'tier_id': 1, 'duplicate_balance': 4, " + updates + "}")).ToObject<OpenedBoxResponse>();
            ItemsStatusResponse items = new JSonReader().ReadAsJSonObject(Json("{'album_id': 3, " + updates + "}")).ToObject<ItemsStatusResponse>();

            var expected = new Dictionary<int, ItemState> { { 7, ItemState.COLLECTED }, { 8, ItemState.SHOWN } };
            // Each response is written and read again before the check, so the check passes only
            // if both directions keep the int keys and the states.
            Assert.Equal(expected, new JSonReader().ReadAsJSonObject(box.ToJson()).ToObject<OpenedBoxResponse>().ItemUpdates);
            Assert.Equal(expected, new JSonReader().ReadAsJSonObject(items.ToJson()).ToObject<ItemsStatusResponse>().ItemUpdates);
        }

        [Fact]
        public void ErrorBodyIsReadIntoItsModelOrKeptAsText()
        {
            // The third argument is the raw body; JSON that fits ErrorModel fills the typed
            // ErrorContent, while the HTML body leaves it null.
            var typed = new ApiException<ErrorModel>(422, "Validation Error", Json("{'code': 404, 'message': 'no active season'}"));
            var untyped = new ApiException<ErrorModel>(422, "Validation Error", "<html>Bad gateway</html>");

            Assert.Equal(404, typed.ErrorContent.Code);
            Assert.Equal("no active season", typed.ErrorContent.Message);
            Assert.Null(untyped.ErrorContent);
            // Seen through the base ApiException, ErrorContent is text, and a body that cannot be
            // parsed is kept behind an "Invalid Json: " prefix.
            Assert.Equal("Invalid Json: <html>Bad gateway</html>", ((ApiException)untyped).ErrorContent);
        }
    }
}
