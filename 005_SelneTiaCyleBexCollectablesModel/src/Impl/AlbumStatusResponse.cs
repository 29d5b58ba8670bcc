using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Rest;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.Collectables.Model.Impl {
    /// <summary>
    /// Wrapper for the list of a user's album statuses under the "statuses" member.
    /// </summary>
    public class AlbumStatusResponse : IAlbumStatusResponse, IJSonSerializable {
        private const string StatusesKey = "statuses";
        
        public IEnumerable<IUserAlbumStatus> Statuses { get; set; }

        /// <summary>
        /// Reads the object's data from <see cref="CodeTitans.JSon.IJSonObject"/> representation.
        /// </summary>
        /// <param name="input"><see cref="CodeTitans.JSon.IJSonObject"/> instance that will be used to read the object's data.</param>
        public virtual void Read(IJSonObject input) {
            IJSonObject item;
            
            {
                var list = new List<IUserAlbumStatus>();
                
                // A missing "statuses" member fails the read; an empty array gives an empty list.
                foreach (IJSonObject arrayItem in input[StatusesKey].ArrayItems)
                {
                    item = arrayItem;
                    list.Add(JSon.ToObject<UserAlbumStatus>(item));
                }
                
                Statuses =
                    list;
            }
        }

        /// <summary>
        /// Writes the object's data to <see cref="CodeTitans.JSon.IJSonWriter"/> representation.
        /// </summary>
        /// <param name="output"><see cref="CodeTitans.JSon.IJSonWriter"/> instance that will be used to write the object's data.</param>
        public virtual void Write(IJSonWriter output) {
            using (var arrayItem = output.WriteArray(StatusesKey))
            {
                // The foreach cast means every element must be a UserAlbumStatus, and a null
                // Statuses throws, so Write only works on an instance filled by Read or given a
                // list.
                foreach (UserAlbumStatus item in Statuses)
                {
                    using(var objectItem = arrayItem.WriteObject())
                    {
                        objectItem.Write(item);
                    }
                }
            }
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString() {
            return ToJson();
        }
        
        /// <summary>
        /// Converts to JSON.
        /// </summary>
        /// <returns>Converted <see langword="this"/></returns>
        /// <remarks>Uses <see cref="T:CodeTitans.JSon.JSonWriter"/> to perform the conversion.</remarks>
        public string ToJson() {
            var writer = new JSonWriter();
            using(var objectItem = writer.WriteObject())
            {
                objectItem.Write(this);
            }
            return writer.ToString();
        }
    }
}
