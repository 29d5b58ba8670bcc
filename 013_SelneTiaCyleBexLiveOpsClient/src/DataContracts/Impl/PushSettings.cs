/*
 * Push-channel settings with a plain URL, a secure URL and a channel name, all strings copied
 * straight between JSON and properties. Read takes only present, non-null keys, and Write writes
 * only non-null properties.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.LiveOpsClient.DataContracts.Impl
{
    public class PushSettings : IPushSettings, IJSonSerializable
    {

        private const string UrlKey = "url";
        /// <summary>
        /// This key is in camel case while the others are single words. Read and Write both use the
        /// constant, so it must match the incoming JSON's spelling.
        /// </summary>
        private const string SecureUrlKey = "secureUrl";
        private const string ChannelKey = "channel";
        
        public PushSettings() {}
        
        public string Url { get; set; }

        public string SecureUrl { get; set; }

        public string Channel { get; set; }

        public virtual void Read(IJSonObject input)
        {
            if (input.Contains(UrlKey) && !input[UrlKey].IsNull)
            {
                var jsonObject = input[UrlKey];
                Url = jsonObject.StringValue;
            }
            if (input.Contains(SecureUrlKey) && !input[SecureUrlKey].IsNull)
            {
                var jsonObject = input[SecureUrlKey];
                SecureUrl = jsonObject.StringValue;
            }
            if (input.Contains(ChannelKey) && !input[ChannelKey].IsNull)
            {
                var jsonObject = input[ChannelKey];
                Channel = jsonObject.StringValue;
            }
        }

        /// <summary>
        /// A null property is omitted rather than written as JSON null, which matches how Read
        /// skips null values.
        /// </summary>
        public virtual void Write(IJSonWriter output)
        {
            if(Url != null)
            {
                output.WriteMember(UrlKey, Url);
            }
            if(SecureUrl != null)
            {
                output.WriteMember(SecureUrlKey, SecureUrl);
            }
            if(Channel != null)
            {
                output.WriteMember(ChannelKey, Channel);
            }
        }

        public override string ToString()
        {
            return ToJson();
        }

        /// <summary>
        /// Wraps Write in a new root object and returns the text, which ToString also returns.
        /// </summary>
        public string ToJson()
        {
            var writer = new JSonWriter();
            using (var scope = writer.WriteObject())
                scope.Write(this);
            return writer.ToString();
        }   
    }
}
