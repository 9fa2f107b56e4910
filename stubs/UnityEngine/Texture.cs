// Stand-in for the Unity engine: textures. Nothing is drawn; a texture keeps its size and the
// bytes it was given.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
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
    }
}
