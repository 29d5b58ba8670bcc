/*
 * Adds nothing to QueuedGameServerModel; it is marked obsolete so that uses point to that base
 * class.
 */
using System;
using SelneTia.Framework.Models.Game.Impl;

namespace SelneTia.Framework.Mvp.Models.Game.Impl
{
    [Obsolete("QueuedGameServerModel should be used instead of GameServerModel. This model has been removed in Framework 2.0")]
    public class GameServerModel : QueuedGameServerModel
    {
    }
}
