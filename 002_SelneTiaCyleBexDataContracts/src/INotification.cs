/*
 * A notification: id, title and body, a RunAt time held as a string, vibration and sound options,
 * promotion code, a reference string and an integer delay.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface INotification
    {
        int Id { get; }
        
        string Title { get; }
        
        string Body { get; }
        
        string RunAt { get; }
        
        bool Vibrate { get; }
        
        bool PlaySound { get; }
        
        string SoundName { get; }
        
        string PromotionCode { get; }
        
        string NotificationRef { get; }
        
        int Delay { get; }
    }
}
