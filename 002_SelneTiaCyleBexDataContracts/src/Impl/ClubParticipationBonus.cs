/*
 * Bonus subtype that adds only its own TypeId to the shared bonus fields.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class ClubParticipationBonus : Bonus, IClubParticipationBonus
	{
		public new const string TypeId = "club_participation_bonus";
	}
}
