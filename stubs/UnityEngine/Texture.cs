// Stand-in for the Unity engine: textures. Nothing is drawn; a texture keeps its size and the
// bytes it was given. There is no screen to read and no image encoder: ReadPixels leaves the
// texture blank, and EncodeToJPG returns the image bytes it was loaded from (none when blank).
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public byte[] rawData { get; private set; }

        public bool LoadImage(byte[] data)
        {
            rawData = data;
            return data != null && data.Length > 0;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToJPG()
        {
            return rawData ?? new byte[0];
        }
    }
}
