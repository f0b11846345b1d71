// Stand-in for the Unity engine, kept to the members this project calls: pixels go bottom row
// first, and a PNG is a real one (RGBA, 8 bits a channel).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using static System.Buffers.Binary.BinaryPrimitives;

namespace UnityEngine;

public class Texture2D : Object
{
    int width, height;
    Color32[] pixels;
    public Texture2D(int width, int height) => (this.width, this.height, pixels) = (width, height, new Color32[width * height]);
    public Color32[] GetPixels32() => (Color32[])pixels.Clone();
    public void SetPixels32(Color32[] colors) => colors.CopyTo(pixels, 0);
    /// <summary>
    /// Does nothing here because the pixels live only in this array, while Unity's Apply uploads
    /// them to the GPU.
    /// </summary>
    public void Apply() { }

    public byte[] EncodeToPNG()
    {
        int stride = width * 4 + 1;
        var raw = new byte[stride * height];
        for (int i = 0; i < pixels.Length; i++)
        {
            var p = pixels[i];
            int at = (height - 1 - i / width) * stride + 1 + i % width * 4;
            (raw[at], raw[at + 1], raw[at + 2], raw[at + 3]) = (p.r, p.g, p.b, p.a);
        }
        var zlib = new MemoryStream();
        using (var z = new ZLibStream(zlib, CompressionLevel.Optimal)) z.Write(raw);
        var header = new byte[13];
        WriteInt32BigEndian(header, width);
        WriteInt32BigEndian(header.AsSpan(4), height);
        (header[8], header[9]) = (8, 6);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", zlib.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }
    static void Chunk(Stream png, string type, byte[] data)
    {
        var b = new byte[data.Length + 12];
        WriteInt32BigEndian(b, data.Length);
        Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
        data.CopyTo(b, 8);
        uint crc = ~0u;
        for (int i = 4; i < b.Length - 4; i++)
        {
            crc ^= b[i];
            for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
        }
        WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~crc);
        png.Write(b);
    }

    // Takes the image's size; reads 8-bit RGBA with any of the five row filters.
    public bool LoadImage(byte[] data)
    {
        var idat = new MemoryStream();
        int w = 0, h = 0;
        for (int at = 8, length; at + 8 <= data.Length; at += length + 12)
        {
            length = ReadInt32BigEndian(data.AsSpan(at));
            string type = Encoding.ASCII.GetString(data, at + 4, 4);
            if (type == "IDAT") idat.Write(data, at + 8, length);
            if (type != "IHDR") continue;
            (w, h) = (ReadInt32BigEndian(data.AsSpan(at + 8)), ReadInt32BigEndian(data.AsSpan(at + 12)));
            // Returns false for any PNG that is not 8-bit RGBA, while Unity also decodes other PNG
            // colour types and JPG data.
            if (data[at + 16] != 8 || data[at + 17] != 6) return false;
        }
        if (w == 0) return false;
        var raw = new MemoryStream();
        idat.Position = 0;
        using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
        byte[] r = raw.ToArray();
        int stride = w * 4;
        if (r.Length < (stride + 1) * h) return false;
        (width, height, pixels) = (w, h, new Color32[w * h]);
        byte[] line = new byte[stride], previous = new byte[stride];
        for (int y = 0; y < h; y++)
        {
            int filter = r[y * (stride + 1)];
            for (int i = 0; i < stride; i++)
            {
                int a = i >= 4 ? line[i - 4] : 0, b = previous[i], c = i >= 4 ? previous[i - 4] : 0;
                int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                line[i] = (byte)(r[y * (stride + 1) + 1 + i] + filter switch
                {
                    1 => a,
                    2 => b,
                    3 => (a + b) / 2,
                    4 => pa <= pb && pa <= pc ? a : pb <= pc ? b : c,
                    _ => 0
                });
            }
            for (int x = 0; x < w; x++)
                pixels[(h - 1 - y) * w + x] = new Color32(line[x * 4], line[x * 4 + 1], line[x * 4 + 2], line[x * 4 + 3]);
            (line, previous) = (previous, line);
        }
        return true;
    }
}
