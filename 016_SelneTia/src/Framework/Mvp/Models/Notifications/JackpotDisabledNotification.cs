/*
 * A notification with no data besides its Unique policy type.
 */
namespace SelneTia.Framework.Mvp.Models.Notifications
{
	public class JackpotDisabledNotification : INotification
	{
		public JackpotDisabledNotification()
		{
			PolicyType = PolicyTypes.Unique;
		}

        public System.Enum PolicyType { get; protected set; }
	}
}
