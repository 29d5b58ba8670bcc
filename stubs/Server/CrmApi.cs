// Stands in for the game's CRM image host: GET /crm/<name>.png answers a blank placeholder image for every CRM image a push (data/pushes), the init reply (data/init.json) or data/crm_images.json names.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    /// <summary>
    /// An offer's image is downloaded from the URL its delivery method names. The host keeps no
    /// pictures: an image some data file names (the pushes, init, crm_images.json) answers as a white PNG of ImageWidth by
    /// ImageHeight pixels; one no data file names is not found.
    /// </summary>
    public class CrmApi
    {
        public const string Root = "/crm/";
        public const string ActionPath = "/api/crm/action";
        public const string Clicked = "clicked";
        public const int ImageWidth = 600;
        public const int ImageHeight = 400;

        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        private readonly DataFiles _data;
        private readonly string _directory;
        private readonly ServerState _state;
        private byte[] _image;

        public CrmApi(DataFiles data, string dataDirectory, ServerState state)
        {
            _data = data;
            _directory = dataDirectory;
            _state = state;
        }

        public bool Handles(string path)
        {
            return path.StartsWith(Root, StringComparison.Ordinal);
        }

        public ServerReply Handle(ServerRequest request)
        {
            if (!request.Path.EndsWith(".png", StringComparison.Ordinal) || !IsNamed(request.Path))
            {
                return ServerReply.NotFound(request.Path);
            }
            ServerReply reply = new ServerReply(null);
            reply.Bytes = _image ?? (_image = BlankPng(ImageWidth, ImageHeight));
            return reply;
        }

        /// <summary>
        /// An offer's action logged (POST /api/crm/action, which the Atlas calls then record and
        /// answer with the user): taking (clicked) an offer of coins that a push sent pays the
        /// target's coins_amount once for its token; any other action or offer pays nothing.
        /// </summary>
        public void PayOffer(ServerRequest request)
        {
            if (request.Get("event_type") != Clicked)
            {
                return;
            }
            JsonObject target = PushedTarget(request.Get("offer_id"));
            if (target == null || (string)target["type"] != "coins" || target["coins_amount"] == null)
            {
                return;
            }
            lock (_state)
            {
                if (_state.Payments.Add("crm:" + (string)target["token"]))
                {
                    _state.Balance += ServerState.ToLong(target["coins_amount"]);
                    _state.Record("crm offer " + request.Get("offer_id") + " paid " + target["coins_amount"]);
                }
            }
        }

        // The target of the offer a push (data/pushes) sent with that offer id, or null.
        private JsonObject PushedTarget(string offerId)
        {
            string pushes = Path.Combine(_directory, "pushes");
            if (offerId == null || !Directory.Exists(pushes))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(pushes, "*.json"))
            {
                JsonObject push = _data.Load("pushes/" + Path.GetFileNameWithoutExtension(file)) as JsonObject;
                if (push != null && (string)push["offer_id"] == offerId && push["delivery_method"] is JsonObject)
                {
                    return push["delivery_method"]["target"] as JsonObject;
                }
            }
            return null;
        }

        // Whether a data file (the init reply, a push, crm_images.json) names the image (as
        // {{base_url}}/crm/NAME.png).
        private bool IsNamed(string path)
        {
            foreach (string file in Directory.GetFiles(_directory, "*.json", SearchOption.AllDirectories))
            {
                if (File.ReadAllText(file).Contains("{{base_url}}" + path))
                {
                    return true;
                }
            }
            return false;
        }

        // A white greyscale PNG: its header, one deflated data chunk and its end.
        private static byte[] BlankPng(int width, int height)
        {
            byte[] rows = new byte[(width + 1) * height];
            for (int i = 0; i < rows.Length; i++)
            {
                // Each row starts with its filter byte (none).
                rows[i] = i % (width + 1) == 0 ? (byte)0 : (byte)255;
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(Signature, 0, Signature.Length);
                using (MemoryStream header = new MemoryStream())
                {
                    WriteInt(header, width);
                    WriteInt(header, height);
                    // 8 bits a pixel, greyscale, deflate, no filter, not interlaced.
                    header.Write(new byte[] { 8, 0, 0, 0, 0 }, 0, 5);
                    WriteChunk(png, "IHDR", header.ToArray());
                }
                using (MemoryStream data = new MemoryStream())
                {
                    using (ZLibStream zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
                    {
                        zlib.Write(rows, 0, rows.Length);
                    }
                    WriteChunk(png, "IDAT", data.ToArray());
                }
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            WriteInt(png, data.Length);
            png.Write(typeBytes, 0, typeBytes.Length);
            png.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, typeBytes), data) ^ 0xFFFFFFFFu;
            WriteInt(png, (int)crc);
        }

        private static uint Crc(uint crc, byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc;
        }

        private static void WriteInt(Stream stream, int value)
        {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
    }
}
