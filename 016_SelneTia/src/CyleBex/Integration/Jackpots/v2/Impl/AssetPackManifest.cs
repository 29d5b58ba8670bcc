/*
 * Reads an asset pack manifest from an XML string. The "assets" element gives the pack's path plus
 * its own type, size and CRC, and each "asset" element with attributes becomes an entry in Assets.
 * The nested Asset class maps attributes to properties in both cases, so the pack-level fields are
 * read the same way as each entry's. ParseManifest creates a manifest and parses it in one call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts.Assets;

namespace SelneTia.CyleBex.Integration.Jackpots.v2.Impl
{
    class AssetPackManifest : IAssetPackManifest
    {
        const string AssetsKey = "assets";
        const string AssetKey = "asset";
        const string PathKey = "path";
        
        public AssetPackManifest()
        {
        }

        public string Path { get; private set; }
        /// <summary>
        /// Null until Parse runs; after that it is a list, possibly empty.
        /// </summary>
        public IEnumerable<IAsset> Assets { get; private set; }
        public string FileExtension { get; private set; }
        public long FileSize { get; private set; }
        public string Crc32 { get; private set; }
        
        public void Parse(string xmlString)
        {
            var assets = new List<IAsset>();
            
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xmlString)))
                {
                    while (reader.Read())
                    {
                        // Elements without attributes are skipped. Nesting is not checked, so an
                        // "asset" element is collected wherever it appears.
                        if (reader.NodeType == XmlNodeType.Element && reader.HasAttributes)
                        {
                            if (reader.Name == AssetsKey)
                            {
                                Path = reader.GetAttribute(PathKey);
                                var asset = new Asset();
                                asset.SetAttributeFromReader(reader);
                                FileExtension = asset.FileExtension;
                                FileSize = asset.FileSize;
                                Crc32 = asset.Crc32;
                            }
                            else if (reader.Name == AssetKey)
                            {
                                var asset = new Asset();
                                asset.SetAttributeFromReader(reader);
                                assets.Add(asset);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Malformed XML or a non-numeric size ends parsing here. The failure is only
                // logged, and Assets keeps the entries read before it.
                Log.Warn(this, "Unable to parse xml {0}", ex);
            }

            Assets = assets;
        }

        public static IAssetPackManifest ParseManifest(string xmlString)
        {
            var manifest = new AssetPackManifest();
            manifest.Parse(xmlString);
            return manifest;
        }
        
        private class Asset : IAsset
        {
            const string NameKey = "name";
            const string TypeKey = "type";
            const string SizeKey = "size";
            const string CrcKey = "crc32";
            
            public Asset()
            {
            }

            public string Name { get; private set; }
            public string FileExtension { get; private set; }
            public long FileSize { get; private set; }
            public string Crc32 { get; private set; }

            /// <summary>
            /// Unknown attribute names are ignored, and a missing attribute leaves its property
            /// null or zero. The reader is left on the last attribute, and the caller's next Read
            /// moves on to the following node.
            /// </summary>
            public void SetAttributeFromReader(XmlReader reader)
            {
                for (int i = 0; i < reader.AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    switch (reader.Name)
                    {
                        case NameKey:
                            Name = reader.Value;
                            break;
                        case TypeKey:
                            FileExtension = reader.Value;
                            break;
                        case SizeKey:
                            // Int64.Parse throws on empty or non-numeric text such as size="12kb",
                            // and that aborts the whole Parse call.
                            FileSize = Int64.Parse(reader.Value);
                            break;
                        case CrcKey:
                            Crc32 = reader.Value;
                            break;
                    }   
                }
            }
        }
    }
}
