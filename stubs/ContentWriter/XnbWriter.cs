// Stand-in for the XNA/MonoGame content pipeline's output stage: writes a DesktopGL .xnb file
// (uncompressed, format version 5) for the effects and models that cannot be built here.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ContentWriter
{
    /// <summary>One .xnb file: its type readers, a primary object and any shared resources.</summary>
    class XnbWriter
    {
        readonly List<string> readers = new List<string>();
        readonly List<byte[]> sharedResources = new List<byte[]>();

        public MemoryStream Body = new MemoryStream();
        public BinaryWriter Out;

        public XnbWriter()
        {
            Out = new BinaryWriter(Body, Encoding.UTF8);
        }

        /// <summary>The 1-based index a reader has in this file, added on first use.</summary>
        public int Reader(string name)
        {
            string full = "Microsoft.Xna.Framework.Content." + name +
                ", Microsoft.Xna.Framework.Graphics, Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553";
            int i = readers.IndexOf(full);
            if (i < 0)
            {
                readers.Add(full);
                i = readers.Count - 1;
            }
            return i + 1;
        }

        /// <summary>Adds a shared resource read by the named reader; returns its 1-based index.</summary>
        public int AddSharedResource(string readerName, byte[] data)
        {
            MemoryStream s = new MemoryStream();
            BinaryWriter w = new BinaryWriter(s);
            w.Write7BitEncodedInt(Reader(readerName));
            w.Write(data);
            sharedResources.Add(s.ToArray());
            return sharedResources.Count;
        }

        public void Save(string path)
        {
            MemoryStream content = new MemoryStream();
            BinaryWriter w = new BinaryWriter(content, Encoding.UTF8);
            w.Write7BitEncodedInt(readers.Count);
            foreach (string r in readers)
            {
                w.Write(r);
                w.Write(0);
            }
            w.Write7BitEncodedInt(sharedResources.Count);
            w.Write(Body.ToArray());
            foreach (byte[] resource in sharedResources)
                w.Write(resource);

            using (BinaryWriter file = new BinaryWriter(File.Create(path)))
            {
                file.Write(Encoding.ASCII.GetBytes("XNBd"));
                file.Write((byte)5);
                file.Write((byte)0);
                file.Write((int)(10 + content.Length));
                file.Write(content.ToArray());
            }
        }
    }
}
