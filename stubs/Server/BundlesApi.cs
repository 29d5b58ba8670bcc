// Stands in for the game's asset bundle host (the init reply's assets.unity_asset_bundles_root): GET /bundles/<version>/<platform>/<file>.
using System;
using System.Text;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    /// <summary>
    /// Metafiles.json (any version, any platform) is data/bundles/Metafiles.json: the bundles it
    /// lists, with hash, CRC and size. Each listed bundle answers with the bytes of its name, which
    /// the engine opens as a bundle holding no assets; an unlisted file is not found.
    /// </summary>
    public class BundlesApi
    {
        public const string Root = "/bundles/";

        private readonly DataFiles _data;

        public BundlesApi(DataFiles data)
        {
            _data = data;
        }

        public bool Handles(string path)
        {
            return path.StartsWith(Root, StringComparison.Ordinal);
        }

        public ServerReply Handle(ServerRequest request)
        {
            string file = request.Path.Substring(request.Path.LastIndexOf('/') + 1);
            JsonObject metafiles = _data.LoadObject("bundles/Metafiles");
            if (file == "Metafiles.json")
            {
                return new ServerReply(metafiles);
            }
            foreach (JsonNode info in (JsonArray)metafiles["BundleInfos"])
            {
                string name = (string)info["BundleName"];
                if (file == name || file == name + ".bundle")
                {
                    ServerReply reply = new ServerReply(null);
                    reply.Bytes = Encoding.UTF8.GetBytes(name);
                    return reply;
                }
            }
            return ServerReply.NotFound(request.Path);
        }
    }
}
