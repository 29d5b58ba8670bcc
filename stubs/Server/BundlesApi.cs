// Stands in for the game's asset hosts: the asset bundle host (the init reply's assets.unity_asset_bundles_root), GET /bundles/<version>/<platform>/<file>, and the package host of the init reply's common_assets, GET /assets/<name>.zip.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    /// <summary>
    /// Metafiles.json (any version, any platform) is data/bundles/Metafiles.json: the bundles it
    /// lists, with hash, CRC and size. Each listed bundle answers with its name and then the names
    /// of its Assets, one a line, which the engine opens as a bundle holding those assets as blank
    /// ones; an unlisted file is not found. A package
    /// (/assets/NAME.zip) is a zip archive holding NAME.json, {}.
    /// </summary>
    public class BundlesApi
    {
        public const string Root = "/bundles/";
        public const string Packages = "/assets/";

        private readonly DataFiles _data;

        public BundlesApi(DataFiles data)
        {
            _data = data;
        }

        public bool Handles(string path)
        {
            return path.StartsWith(Root, StringComparison.Ordinal) || (path.StartsWith(Packages, StringComparison.Ordinal) && path.EndsWith(".zip", StringComparison.Ordinal));
        }

        public ServerReply Handle(ServerRequest request)
        {
            string file = request.Path.Substring(request.Path.LastIndexOf('/') + 1);
            if (request.Path.StartsWith(Packages, StringComparison.Ordinal))
            {
                ServerReply package = new ServerReply(null);
                package.Bytes = Package(Path.GetFileNameWithoutExtension(file));
                return package;
            }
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
                    string assets = info["Assets"] == null ? string.Empty : string.Concat(((JsonArray)info["Assets"]).Select(asset => "\n" + (string)asset));
                    reply.Bytes = Encoding.UTF8.GetBytes(name + assets);
                    return reply;
                }
            }
            return ServerReply.NotFound(request.Path);
        }

        private static byte[] Package(string name)
        {
            using (MemoryStream bytes = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(bytes, ZipArchiveMode.Create, true))
                {
                    using (StreamWriter entry = new StreamWriter(zip.CreateEntry(name + ".json").Open()))
                    {
                        entry.Write("{}");
                    }
                }
                return bytes.ToArray();
            }
        }
    }
}
