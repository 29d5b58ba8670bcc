/*
 * Turns a GdkRequest into a JSON request body: a top-level object with user_id, an optional
 * game_id and a gdk_params member. GetData runs the build once through the virtual Encode. Encode
 * writes the ids and then either the fields from the overridable EncodeGdkParams or the request's
 * raw JsonPayload. Derived classes add members by overriding EncodeGdkParams and calling the
 * protected Encode* helpers. The written text is then reparsed and rewritten with every object's
 * keys sorted, and that string is cached on the instance.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    /// <summary>
    /// Generic HTTP request class that builds a JSON request data with gdk_params node in it.
    /// </summary>
    internal abstract class GdkHttpRequest<T> : HttpJsonRequest where T : GdkRequest
    {
        #region fields

        /// <summary>
        /// Holds the cached body. It stays null until the first GetData call and is never reset.
        /// </summary>
        private string _dataAsJson;
        protected readonly T request;
        
        #endregion //fields

        #region .ctor

        protected GdkHttpRequest(T request)
        {
            this.request = request;
        }

        #endregion //.ctor

        #region methods

        /// <summary>
        /// Because the result is cached, changes made to the request after the first GetData call
        /// do not reach the body.
        /// </summary>
        public override string GetData()
        {
            if (_dataAsJson == null)
            {
                JSonWriter writer = new JSonWriter();
                writer.WriteObjectBegin();
                Encode(writer);
                writer.WriteObjectEnd();
                _dataAsJson = ConvertToOrderedJSon(writer.ToString());
            }
            return _dataAsJson;
        }

        protected virtual void Encode(IJSonWriter json)
        {
            EncodeUserAndGameId(json);

            // A null or empty JsonPayload means the gdk_params object is built member by member.
            // Otherwise the payload string is parsed and embedded as is, and EncodeGdkParams is
            // skipped.
            if (string.IsNullOrEmpty(request.JsonPayload))
            {
                json.WriteMember("gdk_params");
                json.WriteObjectBegin();
                EncodeGdkParams(json);
                json.WriteObjectEnd();
            }
            else
            {
                json.WriteJsonMember("gdk_params", request.JsonPayload);
            }
        }

        protected void EncodeUserAndGameId(IJSonWriter json)
        {
            // user_id is always written, even when it is null. game_id is added only when GameId
            // has a value.
            json.WriteMember("user_id", request.UserId);
            if (request.GameId != null)
            {
                json.WriteMember("game_id", request.GameId.Value);
            }
        }

        /// <summary>
        /// Overrides should call this base version first, so wager, token, gdk_session_id and
        /// game_signature are always present in the built object.
        /// </summary>
        public virtual void EncodeGdkParams(IJSonWriter json)
        {
            json.WriteMember("wager", request.Wager);
            json.WriteMember("token", request.Token);
            json.WriteMember("gdk_session_id", request.SessionId);
            json.WriteMember("game_signature", request.GameSignature);
        }

        /// <summary>
        /// A null win writes nothing, so the member is absent rather than written as null.
        /// </summary>
        protected void EncodeWin(IJSonWriter json, long? win)
        {
            if (win != null)
            {
                json.WriteMember("win", win.Value);
            }
        }

        protected void EncodeWagerPerLevel(IJSonWriter json)
        {
            // The array keeps the order of WagerPerLevel, for example [10, 20, 50]. The sort
            // further on reorders keys only, not array items.
            if (request.WagerPerLevel != null)
            {
                json.WriteMember("wager_per_level");
                json.WriteArrayBegin();
                foreach (long wagerPerLevel in request.WagerPerLevel)
                {
                    json.WriteValue(wagerPerLevel);
                }
                json.WriteArrayEnd();
            }
        }

        /// <summary>
        /// Both a null string and an empty string leave mission_results out of the body.
        /// </summary>
        protected void EncodeMissionResults(IJSonWriter json, string results)
        {
            if (!string.IsNullOrEmpty(results))
            {
                json.WriteMember("mission_results", results);
            }
        }

        /// <summary>
        /// Json parsed from http.HttpRequest is rejected by the backend as it is unordered
        /// This is why we need this method to order the results of json
        /// </summary>
        private static string ConvertToOrderedJSon(string unorderedJson)
        {
            JSonReader jSonReader = new JSonReader(unorderedJson);
            IJSonObject jsonObject = jSonReader.ReadAsJSonObject();
            JSonWriter writer = new JSonWriter();
            WriteOrderedJSonObject(null, jsonObject, writer);
            return writer.ToString();
        }

        /// <summary>
        /// The object's names are sorted with the default string comparer, and each value is
        /// written in that order. For example {"wager":5,"user_id":"7"} becomes
        /// {"user_id":"7","wager":5}.
        /// </summary>
        private static void WriteOrderedJSonObject(string objectName, IJSonObject data, IJSonWriter writer)
        {
            List<string> orderedTokenNames = new List<string>(data.Names);
            orderedTokenNames.Sort();

            // A null name is used for the root object and for objects inside arrays, which have no
            // member name to write.
            if (objectName != null)
            {
                writer.WriteMember(objectName);
            }
            writer.WriteObjectBegin();

            foreach (var tokenName in orderedTokenNames)
            {
                IJSonObject tokenValue = data[tokenName];
                // Arrays are checked before the general enumerable case, so they go to
                // WriteJSonArray. Any other enumerable value is treated as a nested object and
                // sorted recursively.
                if (tokenValue.IsArray)
                {
                    writer.WriteMember(tokenName);
                    WriteJSonArray(tokenValue, writer);
                }
                else if (tokenValue.IsEnumerable)
                {
                    WriteOrderedJSonObject(tokenName, tokenValue, writer);
                }
                else
                {
                    writer.WriteMember(tokenName);
                    // Scalars are written through WriteValueDynamic, which takes the value's JSON
                    // type from the parsed token.
                    writer.WriteValueDynamic(tokenValue);
                }
            }
            writer.WriteObjectEnd();
        }

        /// <summary>
        /// Array items keep their position. Only objects nested inside the array have their keys
        /// sorted, and nested arrays are handled recursively.
        /// </summary>
        private static void WriteJSonArray(IJSonObject jsonObject, IJSonWriter writer)
        {
            writer.WriteArrayBegin();
            foreach (IJSonObject nestedObject in jsonObject.ArrayItems)
            {
                if (nestedObject.IsArray)
                {
                    WriteJSonArray(nestedObject, writer);
                }
                else if (nestedObject.IsEnumerable)
                {
                    WriteOrderedJSonObject(null, nestedObject, writer);
                }
                else
                {
                    writer.WriteValueDynamic(nestedObject);
                }
            }
            writer.WriteArrayEnd();
        } 
	    #endregion //methods
    }
}
