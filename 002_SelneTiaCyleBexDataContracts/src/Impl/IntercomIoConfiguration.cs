/*
 * Reads messaging widget settings: the app and API identifiers, the padding offsets, and the
 * corner where notifications appear. All five keys are required and read without presence checks.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class IntercomIoConfiguration : IIntercomIoConfiguration
    {
        /// <summary>
        /// The constant names do not match their key strings one to one: AppKey holds "app_id" and
        /// ApiIdKey holds "api_key".
        /// </summary>
        private const string AppKey = "app_id";
        private const string ApiIdKey = "api_key";
        private const string PositionKey = "position";
        private const string PaddingXKey = "padding_x";
        private const string PaddingYKey = "padding_y";

        public string AppId { get; private set; }

        public string ApiKey { get; private set; }

        public IntercomNotificationPosition Position { get; private set; }

        public int PaddingX { get; private set; }

        public int PaddingY { get; private set; }

        public void Read(IJSonObject input)
        {
            AppId = input[AppKey].StringValue;
            ApiKey = input[ApiIdKey].StringValue;
            PaddingX = input[PaddingXKey].Int32Value;
            PaddingY = input[PaddingYKey].Int32Value;

            // Matching is exact and case-sensitive, so "Top_Right" or "top-right" give Unknown;
            // each of the four corners has one accepted spelling.
            switch (input[PositionKey].StringValue)
            {
                case "top_right":
                    Position = IntercomNotificationPosition.TopRight;
                    break;
                case "top_left":
                    Position = IntercomNotificationPosition.TopLeft;
                    break;
                case "bottom_right":
                    Position = IntercomNotificationPosition.BottomRight;
                    break;
                case "bottom_left":
                    Position = IntercomNotificationPosition.BottomLeft;
                    break;
                default:
                    Position = IntercomNotificationPosition.Unknown;
                    break;
            }
        }
    }
}
