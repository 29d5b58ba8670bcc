/*
 * Exception signalling that server calls were made out of the expected order.
 */
using System;

namespace SelneTia.Framework.Models.Game.Impl
{
    public class GameServerCallOrderException : Exception
    {
        public GameServerCallOrderException() : base("Server calls have been made out of turn")
        {
        }
    }
}
