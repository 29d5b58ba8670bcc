/*
 * Reads an end location. The base records the raw type text and leaves Type Unknown. The factory
 * picks a lobby, game or game-category subclass by name, and each subclass sets its own Type and
 * reads its extra fields.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmEndLocation : ICrmEndLocation
	{
		internal const string TypeKey = "type";

		public CrmEndLocationType Type { get; protected set; }
		
		public string RawType { get; private set; }

		public virtual void Read(IJSonObject input)
		{
			Type = CrmEndLocationType.Unknown;
			if (input.Contains(TypeKey))
			{
				RawType = input[TypeKey].StringValue;
			}
		}
	}
	
	internal static class CrmEndLocationFactory
	{
		public static CrmEndLocation Create(string type)
		{
			switch (type)
			{
				case "lobby":
					return new CrmLobbyEndLocation();
				case "game":
					return new CrmGameEndLocation();
				case "game_category":
					return new CrmGameCategoryEndLocation();
			}

			// Unlisted type names, including null, fall back to the base class, whose Type stays
			// Unknown.
			return new CrmEndLocation();
		}
	}
}
