// Stand-in for UnityEngine.WWWForm (Unity engine): form fields sent URL-encoded, or as multipart/form-data once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's WWWForm, there is no AddField for an int or an Encoding, and no AddBinaryData
    /// that takes a file name or MIME type. Every binary part is therefore named from its field
    /// plus .dat and sent as application/octet-stream.
    /// </summary>
    public class WWWForm
    {
        private readonly List<string> _names = new List<string>();
        private readonly List<byte[]> _values = new List<byte[]>();
        private readonly List<string> _fileNames = new List<string>();
        private readonly string _boundary = "----UnityStandIn" + Guid.NewGuid().ToString("N");
        private bool _multipart;

        public void AddField(string fieldName, string value)
        {
            _names.Add(fieldName);
            _values.Add(Encoding.UTF8.GetBytes(value ?? string.Empty));
            _fileNames.Add(null);
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            _names.Add(fieldName);
            _values.Add(contents ?? new byte[0]);
            _fileNames.Add(fieldName + ".dat");
            _multipart = true;
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result["Content-Type"] = _multipart ? "multipart/form-data; boundary=\"" + _boundary + "\"" : "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream stream = new MemoryStream();
                for (int i = 0; i < _names.Count; i++)
                {
                    if (_multipart)
                    {
                        StringBuilder part = new StringBuilder();
                        part.Append("--").Append(_boundary).Append("\r\n");
                        part.Append("Content-Disposition: form-data; name=\"").Append(_names[i]).Append('"');
                        if (_fileNames[i] != null)
                        {
                            part.Append("; filename=\"").Append(_fileNames[i]).Append("\"\r\nContent-Type: application/octet-stream");
                        }
                        else
                        {
                            part.Append("\r\nContent-Type: text/plain; charset=\"utf-8\"");
                        }
                        part.Append("\r\n\r\n");
                        Write(stream, Encoding.UTF8.GetBytes(part.ToString()));
                        Write(stream, _values[i]);
                        Write(stream, Encoding.UTF8.GetBytes("\r\n"));
                    }
                    else
                    {
                        string pair = (i > 0 ? "&" : string.Empty) + Uri.EscapeDataString(_names[i]) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(_values[i]));
                        Write(stream, Encoding.UTF8.GetBytes(pair));
                    }
                }
                if (_multipart)
                {
                    Write(stream, Encoding.UTF8.GetBytes("--" + _boundary + "--\r\n"));
                }
                return stream.ToArray();
            }
        }

        private static void Write(Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
