/*
 * Base class for jackpot templates; it reads the fields every template type shares from a JSON
 * object. The subclass fixes Type through the constructor, and it is never read from JSON here.
 * Subclasses override Read, call this one first, then read their own keys. Id, min wager and max
 * wager are read without a presence check, while the other fields are optional.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal abstract class JackpotTemplate : IJackpotTemplate
	{
		private const string IdKey = "id";
		private const string MinWagerKey = "min_wager";
		private const string MaxWagerKey = "max_wager";
		private const string NotificationTextKey = "notification_text";
		private const string ScalableKey = "scalable";
		private const string DisplayTypeKey = "display_type";
		private const string RequirementsKey = "requirements";
		private const string MaxJackpotAmountKey = "max_jackpot_amount";
		private const string NotificationThresholdsKey = "notification_thresholds";
		private const string LinkTypeKey = "link_type";

		public JackpotTemplate(JackpotTemplateType type)
		{
			Type = type;
		}

		public int Id { get; private set; }

		public JackpotTemplateType Type { get; private set; }

		public long MinWager { get; private set; }

		public long MaxWager { get; private set; }

		public string NotificationText { get; private set; }

		public bool IsScalable { get; private set; }

		public long MaxJackpotAmount { get; private set; }

		public JackpotDisplayType DisplayType { get; private set; }

		public ICollection<IRequirement> Requirements { get; private set; }

		public ICollection<INotificationThreshold> NotificationThresholds { get; private set; }

		public string LinkTypeName { get; private set; }

		public LinkType LinkType { get; private set; }

		public virtual void Read(IJSonObject input)
		{
			// These three keys are read without a Contains check, unlike every later field.
			Id = input[IdKey].Int32Value;
			MinWager = input[MinWagerKey].Int64Value;
			MaxWager = input[MaxWagerKey].Int64Value;
			if(input.Contains(NotificationTextKey))
			{
				NotificationText = input[NotificationTextKey].StringValue;
			}
			IsScalable = input.Contains(ScalableKey) && input[ScalableKey].BooleanValue;

			if (input.Contains(MaxJackpotAmountKey))
			{
				MaxJackpotAmount = input[MaxJackpotAmountKey].Int64Value;
			}

			if(input.Contains(DisplayTypeKey))
			{
				DisplayType = JackpotDisplayTypeFactory.Create(input[DisplayTypeKey].StringValue);
			}

			// Requirements and NotificationThresholds stay null, not empty, when their key is
			// absent or is not an array, so readers must check them for null.
			if(input.Contains(RequirementsKey) && input[RequirementsKey].IsArray)
			{
				List<IRequirement> requirements = new List<IRequirement>();

				foreach (IJSonObject requirementJson in input[RequirementsKey].ArrayItems)
				{
					// Each array element is turned into a requirement by RequirementsFactory.
					requirements.Add(RequirementsFactory.Create(requirementJson));
				}

				Requirements = requirements;
			}

			if(input.Contains(NotificationThresholdsKey) && input[NotificationThresholdsKey].IsArray)
			{
				List<INotificationThreshold> notifications = new List<INotificationThreshold>();

				foreach(IJSonObject notificationJson in input[NotificationThresholdsKey].ArrayItems)
				{
					NotificationThreshold threshold = new NotificationThreshold();
					threshold.Read(notificationJson);
					notifications.Add(threshold);
				}

				NotificationThresholds = notifications;
			}

			// LinkTypeName keeps the raw string and LinkType takes the value from LinkTypeFactory.
			// With no key, both are set to null and None, so a second Read clears the values from
			// an earlier one.
			if(input.Contains(LinkTypeKey))
            {
                LinkTypeName = input[LinkTypeKey].StringValue;
                LinkType = LinkTypeFactory.Create(input[LinkTypeKey]);
            }
            else
            {
                LinkTypeName = null;
                LinkType = LinkType.None;
            }
        }
	}
}
