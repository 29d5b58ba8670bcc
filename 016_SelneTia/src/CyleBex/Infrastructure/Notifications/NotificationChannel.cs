using System;
using SelneTia.CyleBex.Plugins.Notifications;

namespace SelneTia.CyleBex.Infrastructure.Notifications
{
  /// <summary>The channel to which notifications are sent.</summary>
  public struct NotificationChannel
  {
    /// <summary>Unique immutable ID for channel, used in notification data.</summary>
    public string Id;
    /// <summary>Visible name of this channel. This should ne updated by the client via locales.</summary>
    public string Name;
    /// <summary>
    /// A description of the channel's purpose. This should be updated by the
    /// client via locales.
    /// </summary>
    public string Description;
    /// <summary>
    /// An int-value representation of the channel's color. Format RGBA is expected.
    /// </summary>
    public int Colour;
    /// <summary>How much the platform should interrupt the user for any given notification.</summary>
    public ImportanceLevel Importance;
    /// <summary>Whether the platform should show app icon update badges on notifications.</summary>
    public bool Badges;

    /// <param name="id">Unique immutable ID for channel, used in notification data.</param>
    /// <param name="name">Visible name of this channel.</param>
    /// <param name="description">A description of the channel's purpose.</param>
    /// <param name="colour">An int-value representation of the channel's color. Format RGBA is expected.</param>
    /// <param name="importance">How much the platform should interrupt the user for any given notification.</param>
    /// <param name="badges">Whether the platform should show app icon update badges on notifications.</param>
    public NotificationChannel(
      string id,
      string name,
      string description,
      int colour,
      ImportanceLevel importance,
      bool badges)
    {
      // Only the string fields are checked for null. Colour and importance are not validated.
      if (id == null)
        throw new ArgumentNullException(nameof (id));
      if (name == null)
        throw new ArgumentNullException(nameof (name));
      if (description == null)
        throw new ArgumentNullException(nameof (description));
      this.Id = id;
      this.Name = name;
      this.Description = description;
      this.Colour = colour;
      this.Importance = importance;
      this.Badges = badges;
    }
  }
}
