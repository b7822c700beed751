/*
 * Builds MonoGame content files: the cube, sphere and plane builders add vertices and triangles to
 * a Mesh, which stores interleaved 36-byte vertices and 16-bit indices, and Xnb.Model writes that
 * mesh as a model with one bone, one part and three shared resources. Every asset goes through
 * Xnb.Write, which writes the header and reader list, runs the body callback, then patches the
 * file size. Root must be set before any asset is written.
 */
using System.Numerics;

// XNB container and the asset payloads (the layouts MonoGame's content readers take).
static class Xnb
{
    public const string C = "Microsoft.Xna.Framework.Content.";
    public static string Root;

    /// <summary>
    /// The primary object's type is 1, meaning readers[0], and shared resources follow the body in
    /// the order the body writes them.
    /// </summary>
    public static void Write(string asset, string[] readers, int shared, Action<BinaryWriter> body)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        // The int after the version and flags is a placeholder that is overwritten once the length
        // is known.
        w.Write("XNBd"u8); w.Write((byte)5); w.Write((byte)0); w.Write(0);
        w.Write7BitEncodedInt(readers.Length);
        // Each reader name is followed by a reader version of 0.
        foreach (var r in readers) { w.Write(r); w.Write(0); }
        w.Write7BitEncodedInt(shared);
        w.Write((byte)1);
        body(w);
        // Offset 6 is past the four signature bytes, the version byte and the flags byte; the size
        // counts the whole file, header included.
        w.Seek(6, SeekOrigin.Begin); w.Write((int)ms.Length);
        var path = Path.Combine(Root, asset + ".xnb");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, ms.ToArray());
    }

    // Premultiplied RGBA, SurfaceFormat.Color, one level.
    public static void TexBody(BinaryWriter w, int width, int height, byte[] rgba)
    {
        // Surface format 0 with one mip level; rgba should hold width * height * 4 bytes.
        w.Write(0); w.Write(width); w.Write(height); w.Write(1); w.Write(rgba.Length); w.Write(rgba);
    }

    public static void Texture(string asset, int width, int height, byte[] rgba) =>
        Write(asset, new[] { C + "Texture2DReader" }, 0, w => TexBody(w, width, height, rgba));

    public static void Effect(string asset, byte[] blob) =>
        Write(asset, new[] { C + "EffectReader" }, 0, w => { w.Write(blob.Length); w.Write(blob); });

    public static void Model(string asset, Mesh m, byte[] fx) =>
        Write(asset, new[] { C + "ModelReader", C + "VertexBufferReader", C + "VertexDeclarationReader", C + "IndexBufferReader", C + "EffectReader" }, 3, w =>
        {
            w.Write(1u); w.Write((byte)0); WriteIdentity(w);          // one unnamed root bone
            w.Write((byte)0); w.Write(0u);                            // no parent, no children
            w.Write(1); w.Write((byte)0); w.Write((byte)1);           // one mesh, no name, parent bone 0
            w.Write(0f); w.Write(0f); w.Write(0f); w.Write(m.Radius); // bounding sphere
            w.Write((byte)0); w.Write(1);                             // tag, one part
            // Vertex offset, vertex count, start index, primitive count; 36 indices give 12
            // triangles.
            w.Write(0); w.Write(m.VertexCount); w.Write(0); w.Write(m.Indices.Count / 3);
            // Part tag is null (0), then 1-based shared resource references: vertex buffer 1,
            // index buffer 2, effect 3.
            w.Write((byte)0); w.Write((byte)1); w.Write((byte)2); w.Write((byte)3);
            w.Write((byte)1); w.Write((byte)0);                       // root bone 0, model tag
            // shared 1: vertex buffer, Position/Normal/TextureCoordinate0/Color, stride 36
            w.Write((byte)2); w.Write(36); w.Write(4);
            // Each element is offset, format (2 Vector3, 1 Vector2, 4 Color), usage (0 Position, 3
            // Normal, 2 TextureCoordinate, 1 Color) and usage index; 12+12+8+4 gives the 36-byte
            // stride.
            foreach (var (off, fmt, use) in new[] { (0, 2, 0), (12, 2, 3), (24, 1, 2), (32, 4, 1) }) { w.Write(off); w.Write(fmt); w.Write(use); w.Write(0); }
            w.Write((uint)m.VertexCount); w.Write(m.Vertices.ToArray());
            // shared 2: 16-bit indices; shared 3: the effect
            w.Write((byte)4); w.Write(true); w.Write(m.Indices.Count * 2); foreach (var i in m.Indices) w.Write(i);
            w.Write((byte)5); w.Write(fx.Length); w.Write(fx);
        });

    /// <summary>
    /// Indices 0, 5, 10 and 15 are the diagonal of a row-major 4x4 matrix.
    /// </summary>
    static void WriteIdentity(BinaryWriter w) { for (int i = 0; i < 16; i++) w.Write(i % 5 == 0 ? 1f : 0f); }
}

sealed class Mesh
{
    public readonly MemoryStream Vertices = new();
    public readonly List<ushort> Indices = new();
    /// <summary>
    /// Positions and normals are kept for the winding test in Tri and for the vertex count.
    /// </summary>
    readonly List<(Vector3 P, Vector3 N)> pn = new();
    public int VertexCount => pn.Count;
    /// <summary>
    /// Largest vertex distance from the origin, so the bounding sphere is centered at the origin.
    /// </summary>
    public float Radius;
    readonly byte[] color;
    public Mesh(byte r, byte g, byte b) { color = new[] { r, g, b, (byte)255 }; }

    public int Vertex(Vector3 p, Vector3 n, float u, float v)
    {
        var w = new BinaryWriter(Vertices);
        foreach (var f in new[] { p.X, p.Y, p.Z, n.X, n.Y, n.Z, u, v }) w.Write(f);
        w.Write(color);
        pn.Add((p, n)); Radius = Math.Max(Radius, p.Length());
        return pn.Count - 1;
    }

    // Clockwise as seen from outside (the side the normals point to), since the default state culls counter-clockwise.
    public void Tri(int a, int b, int c)
    {
        var cr = Vector3.Cross(pn[b].P - pn[a].P, pn[c].P - pn[a].P);
        if (Vector3.Dot(cr, pn[a].N + pn[b].N + pn[c].N) > 0) (b, c) = (c, b);
        // Indices are written as 16 bits, so a mesh can address at most 65536 vertices.
        Indices.Add((ushort)a); Indices.Add((ushort)b); Indices.Add((ushort)c);
    }

    public void Quad(int a, int b, int c, int d) { Tri(a, b, c); Tri(a, c, d); }

    public static Mesh Cube(byte r = 255, byte g = 255, byte b = 255)
    {
        var m = new Mesh(r, g, b);
        Vector3[] axes = { Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ };
        for (int f = 0; f < 6; f++)
        {
            // f runs through +X, -X, +Y, -Y, +Z, -Z; for example, f = 3 gives -Y.
            var n = axes[f / 2] * (f % 2 == 0 ? 1 : -1);
            var u = axes[(f / 2 + 1) % 3]; var v = Vector3.Cross(n, u);
            // Each face gets its own four corners so normals stay flat, giving 24 vertices; su and
            // sv from -1 to 1 map to UVs 0 to 1, with v flipped.
            int Corner(float su, float sv) => m.Vertex(n + su * u + sv * v, n, (su + 1) / 2, (1 - sv) / 2);
            m.Quad(Corner(-1, -1), Corner(1, -1), Corner(1, 1), Corner(-1, 1));
        }
        return m;
    }

    public static Mesh Sphere(int rings = 16, int segments = 24)
    {
        var m = new Mesh(255, 255, 255);
        // The seam column j = segments repeats j = 0 with u = 1, so the defaults give 17 * 25 =
        // 425 vertices.
        for (int i = 0; i <= rings; i++)
            for (int j = 0; j <= segments; j++)
            {
                double t = Math.PI * i / rings, p = 2 * Math.PI * j / segments;
                var n = new Vector3((float)(Math.Sin(t) * Math.Cos(p)), (float)Math.Cos(t), (float)(Math.Sin(t) * Math.Sin(p)));
                m.Vertex(n, n, (float)j / segments, (float)i / rings);
            }
        for (int i = 0; i < rings; i++)
            for (int j = 0; j < segments; j++)
            {
                // a is vertex (i, j) and c is the vertex below it on the next ring.
                int a = i * (segments + 1) + j, c = a + segments + 1;
                // The pole rows are skipped because a and a + 1 coincide there and would give
                // degenerate triangles.
                if (i > 0) m.Tri(a, a + 1, c + 1);
                if (i < rings - 1) m.Tri(a, c + 1, c);
            }
        return m;
    }

    // Flat square at y = 0 spanning ±100 in X and Z, texture repeated 50 times.
    public static Mesh Plane()
    {
        var m = new Mesh(255, 255, 255);
        int V(float x, float z) => m.Vertex(new Vector3(x, 0, z), Vector3.UnitY, (x + 100) / 4, (z + 100) / 4);
        m.Quad(V(-100, -100), V(100, -100), V(100, 100), V(-100, 100));
        return m;
    }
}
