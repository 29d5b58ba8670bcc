/*
 * Wraps a sequence of album statuses as a JSON object with a single statuses array. Read turns
 * each array element into a UserAlbumStatus through the shared JSON helper. Write puts each entry
 * back as its own object inside the array by delegating to that entry's Write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Infrastructure.Rest;

namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class UserAlbumStatusesResponse : IUserAlbumStatusesResponse, CodeTitans.JSon.IJSonSerializable, CodeTitans.JSon.IJSonWritable, CodeTitans.JSon.IJSonReadable
    {
        private const String StatusesKey = "statuses";

        public UserAlbumStatusesResponse()
        {
        }

        public IEnumerable<IUserAlbumStatus> Statuses { get; set; }

        public virtual void Read(CodeTitans.JSon.IJSonObject input)
        {
            CodeTitans.JSon.IJSonObject inputChild;
            {
                List<IUserAlbumStatus> statuses;
                {
                    statuses = new List<IUserAlbumStatus>();
                    // Elements are added in array order. An empty array yields an empty list
                    // rather than null, so Statuses is set after every successful Read.
                    foreach (CodeTitans.JSon.IJSonObject itemChild in input[StatusesKey].ArrayItems)
                    {
                        inputChild = itemChild;
                        statuses.Add(global::SelneTia.CyleBex.Infrastructure.Rest.JSon.ToObject<global::SelneTia.CyleBex.Collectables.Model.Impl.UserAlbumStatus>(inputChild));
                    }
                }
                this.Statuses = statuses;
            }
        }

        /// <summary>
        /// Statuses must be non-null, since the foreach iterates it directly.
        /// </summary>
        public virtual void Write(CodeTitans.JSon.IJSonWriter output)
        {
            using (CodeTitans.JSon.IJSonWriterArrayItem arrayWriter = output.WriteArray(StatusesKey))
            {
                foreach (IUserAlbumStatus item in this.Statuses)
                {
                    global::SelneTia.CyleBex.Collectables.Model.Impl.UserAlbumStatus itemValue;
                    // Each entry must be the Impl UserAlbumStatus, or this cast throws
                    // InvalidCastException. Lists built by Read hold only that type.
                    itemValue = (global::SelneTia.CyleBex.Collectables.Model.Impl.UserAlbumStatus)item;
                    using (CodeTitans.JSon.IJSonWriterObjectItem itemWriter = arrayWriter.WriteObject())
                    {
                        itemWriter.Write(itemValue);
                    }
                }
            }
        }

        public override String ToString()
        {
            return ToJson();
        }

        public String ToJson()
        {
            CodeTitans.JSon.JSonWriter writer;
            writer = new CodeTitans.JSon.JSonWriter();
            using (CodeTitans.JSon.IJSonWriterObjectItem objectWriter = writer.WriteObject())
            {
                objectWriter.Write(this);
            }
            return writer.ToString();
        }
    }
    
}
