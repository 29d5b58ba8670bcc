/*
 * Holds one season: id, asset id, name, start and end times, completion message and rewards are
 * fixed at construction. The album list can be replaced later through the internal Albums setter.
 * No value is validated, and each property returns what the constructor or setter was given, so a
 * null album or reward sequence comes back as null.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Collectables.Tests.UnitTests.Editor.CoreTech.Domains.Mock
{
    internal class SeasonConfiguration : ISeasonConfiguration
    {
        private readonly int _id; 
        private readonly string _name;
        private readonly DateTime _seasonStartTs;
        private readonly DateTime _seasonEndTs;
        private IEnumerable<IAlbumConfiguration> _albums;
        private readonly string _completionMessage;
        private readonly IEnumerable<IReward> _rewards;
        private readonly int _assetId;

        /// <summary>
        /// The argument order differs from the field order: assetId comes last, after rewards, and
        /// startTime and endTime become StartTs and EndTs.
        /// </summary>
        internal SeasonConfiguration(int id, string name, DateTime startTime, DateTime endTime, IEnumerable<IAlbumConfiguration> albums, string completionMessage,  IEnumerable<IReward> rewards, int assetId)
        {
            _id = id;
            _name = name;
            _seasonStartTs = startTime;
            _seasonEndTs = endTime;
            _albums = albums;
            _completionMessage = completionMessage;   
            _rewards = rewards;
            _assetId = assetId;
        }
        
        public int Id                               { get { return _id; } }
        public int AssetId => _assetId;
        public string Name                          { get { return _name; } }

	    public DateTime                             StartTs                 { get { return _seasonStartTs; }                }
        public DateTime                             EndTs                   { get { return _seasonEndTs; }                  } 
        /// <summary>
        /// This is the only mutable member; assigning it swaps the whole album sequence.
        /// </summary>
        public IEnumerable<IAlbumConfiguration>   Albums                  { get { return _albums; } internal set { _albums = value; } }
        public string                               CompletionMessage       { get { return _completionMessage; }            }
        public IEnumerable<IReward>                 Rewards                 { get { return _rewards; }                      }               
    }
}
