/*
 * An end location with no fields of its own: it reads the raw type and sets Type to
 * LobbyEndLocation.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmLobbyEndLocation : CrmEndLocation, ICrmLobbyEndLocation
	{
		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmEndLocationType.LobbyEndLocation;
		}
	}
}
