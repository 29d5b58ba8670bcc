/*
 * Carries a numeric error code and a message text, read from and written to a flat JSON object
 * with "code" and "message" members. Read takes both keys without checks, and Write emits them in
 * the same order under the same keys, so text from ToJson has the shape Read consumes.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Rest;


namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class ErrorModel : IErrorModel, IJSonSerializable
    {
        private const string CodeKey = "code";

        private const string MessageKey = "message";
        public int Code { get; set; }

        public string Message { get; set; }

        public virtual void Read(IJSonObject input)
        {
            IJSonObject item = input[CodeKey];
            Code = item.Int32Value;
            item = input[MessageKey];
            Message = item.StringValue;
        }
        
        public virtual void Write(IJSonWriter output)
        {
            output.WriteMember(CodeKey, Code);
            output.WriteMember(MessageKey, Message);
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
