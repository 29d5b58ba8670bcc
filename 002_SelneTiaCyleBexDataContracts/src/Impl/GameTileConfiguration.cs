/*
 * Parses a lobby game tile from JSON, on top of the tile size that TileConfiguration reads.
 * Several numeric and string keys are required, while cabinet type, substatus, topper, footer,
 * unlock level and lightning requirement are optional. Every string code is mapped to an enum
 * through an exact, case-sensitive switch, and unrecognised or absent values fall to the Unknown
 * member. Topper and footer also keep their raw string, so codes without an enum member are still
 * available by name.
 */
using CodeTitans.JSon;
using System;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    /// <summary>
    /// Read is the only writer, since all setters are private, so a tile's values change only by
    /// calling Read again.
    /// </summary>
    internal class GameTileConfiguration : TileConfiguration, IGameTileConfiguration
    {
        private const string LightningRequiredKey = "lightning_required";

        public int GameTileId { get; private set; }

        public int GameId { get; private set; }

        public GameStatus Status { get; private set; }

        public GameSubstatus Substatus { get; private set; }

        public GameCabinet CabinetType { get; private set; }

        public string TopperName { get; private set; }

        public GameTopper Topper { get; private set; }

        public string FooterName { get; private set; }

        public GameFooter Footer { get; private set; }

        public int BigWinMultiplier { get; private set; }

        public int XpMultiplier { get; private set; }

        public string Sider { get; private set; }

        public int UnlockLevel { get; private set; }

        public int LightningRequired { get; private set; }

        public override void Read(IJSonObject input)
        {
            // Runs first so TileSize is set from tile_size before the tile-specific keys are read.
            base.Read(input);

            // These five keys are read without a presence check, unlike the optional keys below.
            GameTileId = input["id"].Int32Value;
            GameId = input["game_id"].Int32Value;
            XpMultiplier = input["xp_multiplier"].Int32Value;
            BigWinMultiplier = input["big_win_multiplier"].Int32Value;
            Sider = input["sider"].StringValue;
            // Defaulted before the optional check, so an absent cabinet_type yields Unknown, and a
            // second read into the same instance does not keep the old value.
            CabinetType = GameCabinet.Unknown;

            if (input.Contains("cabinet_type"))
            {
                // Matching is exact: only the lowercase snake_case spellings map, so "Helix" or
                // "double-arc" fall to Unknown.
                switch (input["cabinet_type"].StringValue)
                {
                    case "viridian":
                        CabinetType = GameCabinet.Viridian;
                        break;
                    case "verve":
                        CabinetType = GameCabinet.Verve;
                        break;
                    case "helix":
                        CabinetType = GameCabinet.Helix;
                        break;
                    case "double_arc":
                        CabinetType = GameCabinet.DoubleArc;
                        break;
                    default:
                        CabinetType = GameCabinet.Unknown;
                        break;
                }
            }

            // Status has no presence check. Both snake_case and camelCase spellings are accepted
            // for the two-word states, so "coming_soon" and "comingSoon" both give ComingSoon.
            switch (input["status"].StringValue)
            {
                case "coming_soon":
                case "comingSoon":
                    Status = GameStatus.ComingSoon;
                    break;
                // "unlocked" and "enabled" are treated as the same state.
                case "unlocked":
                case "enabled":
                    Status = GameStatus.Enabled;
                    break;
                case "locked":
                    Status = GameStatus.Locked;
                    break;
                // "level_locked" and "levelLocked" both give LevelLocked, while "LevelLocked" with
                // a capital first letter gives Unknown.
                case "level_locked":
                case "levelLocked":
                    Status = GameStatus.LevelLocked;
                    break;
                case "disabled":
                    Status = GameStatus.Disabled;
                    break;
                // "secret" appears both as a status here and as a substatus below; the two come
                // from separate keys and are set independently.
                case "secret":
                    Status = GameStatus.Secret;
                    break;
                default:
                    Status = GameStatus.Unknown;
                    break;
            }

            // Substatus is reset on every read, and both absent and unrecognised values give
            // Unknown.
            Substatus = GameSubstatus.Unknown;
            if (input.Contains("substatus"))
            {
                switch (input["substatus"].StringValue)
                {
                    case "secret":
                        Substatus = GameSubstatus.Secret;
                        break;
                    case "early_access":
                        Substatus = GameSubstatus.EarlyAccess;
                        break;
                    case "coming_soon":
                        Substatus = GameSubstatus.ComingSoon;
                        break;
                    default:
                        Substatus = GameSubstatus.Unknown;
                        break;
                }
            }

            // Topper resets to Unknown on each read, but TopperName is assigned only inside the
            // check, so it stays null on a fresh instance when the key is absent.
            Topper = GameTopper.Unknown;
            if (input.Contains("topper"))
            {
                // The raw name is kept even when no enum member matches; for example, "superSpin"
                // gives TopperName "superSpin" with Topper Unknown.
                TopperName = input["topper"].StringValue;

                switch (TopperName)
                {
                    case "highRoller":
                        Topper = GameTopper.HighRoller;
                        break;
                    case "none":
                        Topper = GameTopper.None;
                        break;
                    case "normal":
                        Topper = GameTopper.Normal;
                        break;
                    case "newGame":
                        Topper = GameTopper.NewGame;
                        break;
                    case "sneakPreview":
                        Topper = GameTopper.SneakPreview;
                        break;
                    // The wire value "featured" maps to FeaturedGame here, while the footer switch
                    // maps the same string to Featured.
                    case "featured":
                        Topper = GameTopper.FeaturedGame;
                        break;
                    case "vipExclusive":
                        Topper = GameTopper.VipExclusive;
                        break;
                    case "mightyCash":
                        Topper = GameTopper.MightyCash;
                        break;
                    case "mapProgression":
                        Topper = GameTopper.MapProgression;
                        break;
                    case "fastCash":
                        Topper = GameTopper.FastCash;
                        break;
                    case "cashmanCraze":
                        Topper = GameTopper.CashmanCraze;
                        break;
                    case "cashmanFever":
                        Topper = GameTopper.CashmanFever;
                        break;
                    case "mightyCashDoubleUp":
                        Topper = GameTopper.MightyCashDoubleUp;
                        break;
                    case "jackpotWishes":
                        Topper = GameTopper.JackpotWishes;
                        break;
                    case "lightningCash":
                        Topper = GameTopper.LightningCash;
                        break;
                    case "libertyLink":
                        Topper = GameTopper.LibertyLink;
                        break;
                    default:
                        Topper = GameTopper.Unknown;
                        break;
                }
            }

            // Follows the topper pattern: Footer resets to Unknown, and FooterName changes only
            // when the key is present.
            Footer = GameFooter.Unknown;
            if (input.Contains("footer"))
            {
                FooterName = input["footer"].StringValue;

                // The footer codes differ from the topper codes. "earlyAccess", "comingSoon" and
                // "hot" exist only here, and "normal" or "mightyCash" give Footer Unknown.
                switch (FooterName)
                {
                    case "highRoller":
                        Footer = GameFooter.HighRoller;
                        break;
                    case "none":
                        Footer = GameFooter.None;
                        break;
                    case "newGame":
                        Footer = GameFooter.NewGame;
                        break;
                    case "sneakPreview":
                        Footer = GameFooter.SneakPreview;
                        break;
                    case "earlyAccess":
                        Footer = GameFooter.EarlyAccess;
                        break;
                    case "vipExclusive":
                        Footer = GameFooter.VipExclusive;
                        break;
                    case "comingSoon":
                        Footer = GameFooter.ComingSoon;
                        break;
                    case "tournament":
                        Footer = GameFooter.Tournament;
                        break;
                    case "featured":
                        Footer = GameFooter.Featured;
                        break;
                    case "mostPopular":
                        Footer = GameFooter.MostPopular;
                        break;
                    case "missionGame":
                        Footer = GameFooter.MissionGame;
                        break;
                    case "socialMachine":
                        Footer = GameFooter.SocialMachine;
                        break;
                    case "timeLimited":
                        Footer = GameFooter.TimeLimited;
                        break;
                    case "hot":
                        Footer = GameFooter.Hot;
                        break;
                    case "cold":
                        Footer = GameFooter.Cold;
                        break;
                    default:
                        Footer = GameFooter.Unknown;
                        break;
                }
            }

            // An explicit JSON null is skipped, leaving UnlockLevel at its current value, which is
            // 0 on a fresh instance.
            if (input.Contains("unlock_level") && !input["unlock_level"].IsNull)
            {
                UnlockLevel = input["unlock_level"].Int32Value;
            }

            // Presence is checked but JSON null is not, unlike unlock_level above.
            if (input.Contains(LightningRequiredKey))
            {
                LightningRequired = input[LightningRequiredKey].Int32Value;
            }
        }
    }
}
