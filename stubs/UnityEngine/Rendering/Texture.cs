// Stands in for UnityEngine Texture, Texture2D, RenderTexture and Cubemap: image holders that keep their size and settings; no pixels are drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        private int _width;
        private int _height;

        public virtual int width
        {
            get { return _width; }
            set { _width = value; }
        }

        public virtual int height
        {
            get { return _height; }
            set { _height = value; }
        }

        public FilterMode filterMode { get; set; }

        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private readonly TextureFormat _format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            _format = textureFormat;
        }

        public TextureFormat format
        {
            get { return _format; }
        }

        /// <summary>
        /// Nothing is rendered, so there are no pixels to copy.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        private Color[] _pixels;

        /// <summary>
        /// The colours are kept; nothing draws them.
        /// </summary>
        public void SetPixels(Color[] colors)
        {
            _pixels = colors;
        }

        /// <summary>
        /// Takes the size of a PNG or JPEG image; its pixels are not decoded, as nothing draws them.
        /// Other data is not an image, and the texture keeps its size.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int imageWidth;
            int imageHeight;
            if (!ReadPngSize(data, out imageWidth, out imageHeight) && !ReadJpegSize(data, out imageWidth, out imageHeight))
            {
                return false;
            }
            width = imageWidth;
            height = imageHeight;
            return true;
        }

        private static bool ReadPngSize(byte[] data, out int imageWidth, out int imageHeight)
        {
            imageWidth = 0;
            imageHeight = 0;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i])
                {
                    return false;
                }
            }
            // The IHDR chunk comes first: its width and height follow the 8-byte chunk header.
            imageWidth = ReadBigEndian(data, 16, 4);
            imageHeight = ReadBigEndian(data, 20, 4);
            return imageWidth > 0 && imageHeight > 0;
        }

        private static bool ReadJpegSize(byte[] data, out int imageWidth, out int imageHeight)
        {
            imageWidth = 0;
            imageHeight = 0;
            if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            int offset = 2;
            while (offset + 9 < data.Length)
            {
                if (data[offset] != 0xFF)
                {
                    return false;
                }
                byte marker = data[offset + 1];
                int length = ReadBigEndian(data, offset + 2, 2);
                // Start-of-frame segments (C0 to CF, but not the DHT, JPG and DAC markers) hold the size.
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    imageHeight = ReadBigEndian(data, offset + 5, 2);
                    imageWidth = ReadBigEndian(data, offset + 7, 2);
                    return imageWidth > 0 && imageHeight > 0;
                }
                offset += 2 + length;
            }
            return false;
        }

        private static int ReadBigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
            : this(width, height, depth, format, RenderTextureReadWrite.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
            antiAliasing = 1;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public bool useMipMap { get; set; }

        public int antiAliasing { get; set; }

        public bool Create()
        {
            return true;
        }
    }

    public sealed class Cubemap : Texture
    {
    }
}
