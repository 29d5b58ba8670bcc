/*
 * Reads and writes a season configuration together with a list of per-album user statuses. Both
 * keys are read without a presence check, so Read relies on "season" and "user_albums_status"
 * being present, and an empty array gives an empty list rather than null. Write casts each value
 * back to the concrete class Read builds, so other implementations of the interfaces throw
 * InvalidCastException.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Rest;


namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class CollectablesResponse : ICollectablesResponse, IJSonSerializable
    {
        private const string SeasonKey = "season";

        private const string UserAlbumsStatusKey = "user_albums_status";
        public ISeasonConfiguration Season { get; set; }

        public IEnumerable<IUserAlbumStatus> UserAlbumsStatus { get; set; }

        public virtual void Read(IJSonObject input)
        {
            IJSonObject item = input[SeasonKey];
            Season = JSon.ToObject<SeasonConfiguration>(item);
            List<IUserAlbumStatus> userAlbumsStatus = new List<IUserAlbumStatus>();
            // The list is assigned only after the loop, so an element that fails to parse leaves
            // the previous UserAlbumsStatus in place while Season is already replaced.
            foreach (IJSonObject value in input[UserAlbumsStatusKey].ArrayItems)
            {
                item = value;
                userAlbumsStatus.Add(JSon.ToObject<UserAlbumStatus>(item));
            }
            UserAlbumsStatus = userAlbumsStatus;
        }
        
        public virtual void Write(IJSonWriter output)
        {
            SeasonConfiguration season = (SeasonConfiguration)Season;
            using (IJSonWriterObjectItem objectWriter = output.WriteObject(SeasonKey))
            {
                objectWriter.Write(season);
            }
            using (IJSonWriterArrayItem arrayWriter = output.WriteArray(UserAlbumsStatusKey))
            {
                // A null UserAlbumsStatus throws here, after the season object has already been
                // written.
                foreach (var item in UserAlbumsStatus)
                {
                    var obj = (UserAlbumStatus)item;
                    using (IJSonWriterObjectItem objectWriter = arrayWriter.WriteObject())
                    {
                        objectWriter.Write(obj);
                    }
                }
            }
        }

        public override string ToString()
        {
            return ToJson();
        }

        public string ToJson()
        {
            var ss = new JSonWriter();
            using (var s = ss.WriteObject())
                s.Write(this);
            return ss.ToString();
        }
    }
}
