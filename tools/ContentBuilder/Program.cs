/*
 * Generates game content and writes each asset as an .xnb through Xnb. Main sets Xnb.Root first,
 * because every builder writes beneath it. It then runs the model, texture, level, sound, song,
 * animation and font builders, and finally serializes the four standalone effects built by
 * Effects. Most art is computed in memory: coloured cubes and spheres, plain and checker textures,
 * synthesized tones and keyframed bone rotations. Level maps and songs are read from files next to
 * the tool, and the font rasterizes a TrueType file into a glyph atlas.
 */
using System.Numerics;
using StbImageSharp;
using StbTrueTypeSharp;

// Writes every .xnb TheNeverEndingGame loads into the directory given as the only argument.
// Art is placeholder; the level maps (levels/*.png) and songs (audio/*.ogg) are read from beside this tool.
static class Program
{
    /// <summary>
    /// Inputs are resolved from the tool's own directory, not the working directory.
    /// </summary>
    static readonly string Src = AppContext.BaseDirectory;

    static int Main(string[] args)
    {
        // Exits with 1 unless exactly one argument is given.
        if (args.Length != 1) { Console.Error.WriteLine("usage: ContentBuilder <outputContentDir>"); return 1; }
        Xnb.Root = args[0];
        Directory.CreateDirectory(Xnb.Root);
        // Songs uses File.Copy into Root/audio. File.Copy creates no folders, so that folder must
        // already exist when it runs.
        Models(); Textures(); Levels(); Sounds(); Songs(); Animations(); Font();
        Xnb.Effect("ParticleEffect", Effects.Particle());
        Xnb.Effect("BloomExtract", Effects.BloomExtract());
        Xnb.Effect("GaussianBlur", Effects.GaussianBlur());
        Xnb.Effect("BloomCombine", Effects.BloomCombine());
        Console.WriteLine($"ContentBuilder: content written to {Path.GetFullPath(Xnb.Root)}");
        return 0;
    }

    static void Models()
    {
        // The effect is built once and shared by every non-instanced model.
        var fx = Effects.Model(false);
        var cube = Mesh.Cube();
        foreach (var n in new[] { "rune", "treasure", "soulBecon", "bullet", "pick", "scatterGun", "e_skull", "skullB" }) Xnb.Model(n, cube, fx);
        Xnb.Model("arrow", Mesh.Cube(255, 230, 60), fx);
        Xnb.Model("crossHair", Mesh.Cube(255, 80, 80), fx);
        var sphere = Mesh.Sphere();
        foreach (var n in new[] { "sph", "sphn", "sphnE2", "sphnE2n" }) Xnb.Model(n, sphere, fx);
        Xnb.Model("plane", Mesh.Plane(), fx);
        // Block layers 0..4: rock, ore, blue stone, red stone, gold.
        var ifx = Effects.Model(true);
        byte[][] layer = { new byte[] { 120, 100, 85 }, new byte[] { 60, 200, 90 }, new byte[] { 70, 110, 230 }, new byte[] { 220, 60, 50 }, new byte[] { 240, 210, 60 } };
        // The interpolation yields aaa_00 through aaa_04, each a cube tinted with its layer colour
        // and using the instancing effect.
        for (int i = 0; i < 5; i++) Xnb.Model($"aaa_0{i}", Mesh.Cube(layer[i][0], layer[i][1], layer[i][2]), ifx);
    }

    // Premultiplied RGBA image; f(x, y) returns straight (non-premultiplied) r, g, b, a in 0..1.
    static byte[] Image(int w, int h, Func<int, int, Vector4> f)
    {
        // Four bytes per pixel, row-major.
        var d = new byte[w * h * 4];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
            {
                var c = Vector4.Clamp(f(x, y), Vector4.Zero, Vector4.One);
                int i = (y * w + x) * 4;
                // Each channel is multiplied by alpha and rounded. For example, straight (1, 0, 0,
                // 0.5) becomes bytes (128, 0, 0, 128).
                d[i] = (byte)(c.X * c.W * 255 + 0.5f); d[i + 1] = (byte)(c.Y * c.W * 255 + 0.5f);
                d[i + 2] = (byte)(c.Z * c.W * 255 + 0.5f); d[i + 3] = (byte)(c.W * 255 + 0.5f);
            }
        return d;
    }

    static void Plain(string name, int w, int h, float r, float g, float b, float a = 1) => Xnb.Texture(name, w, h, Image(w, h, (x, y) => new(r, g, b, a)));

    // Two-tone checker so tiling and scrolling show on models.
    static void Checker(string name, Vector3 c) =>
        Xnb.Texture(name, 32, 32, Image(32, 32, (x, y) => new((((x / 8) + (y / 8)) % 2 == 0 ? 1f : 0.8f) * c, 1)));

    /// <summary>
    /// A cosine palette with phases a third apart. For example, h = 0 gives (1, 0.25, 0.25).
    /// </summary>
    static Vector3 Hue(float h) => new(0.5f + 0.5f * MathF.Cos(6.2832f * h), 0.5f + 0.5f * MathF.Cos(6.2832f * (h - 0.333f)), 0.5f + 0.5f * MathF.Cos(6.2832f * (h - 0.667f)));

    static void Textures()
    {
        // Full-screen overlays with partial alpha, stored premultiplied by Image.
        Plain("diagBack", 1280, 720, 0.05f, 0.07f, 0.18f, 0.85f);
        Plain("how2play2", 1280, 720, 0.1f, 0.1f, 0.2f, 0.7f);
        Plain("srcover", 1280, 720, 0, 0, 0, 0.3f);
        Plain("how2play", 64, 64, 0.1f, 0.1f, 0.2f, 0.7f);
        Plain("ouch", 4, 4, 1, 1, 1);
        Plain("dim", 4, 4, 1, 1, 1);
        Plain("uiRed", 4, 4, 0.85f, 0.1f, 0.1f);
        Plain("uiBlue", 4, 4, 0.1f, 0.3f, 0.9f);
        string[] shots = { "shotSavage", "shotStasis", "shotVamp", "shotWouding" };
        // Hues i/4 spread the four shot textures a quarter turn apart around the palette.
        for (int i = 0; i < 4; i++) { var c = Hue(i / 4f); Plain(shots[i], 40, 40, c.X, c.Y, c.Z); }
        string[] runes = { "rune1t", "rune2", "rune3", "rune4", "rune5", "rune6", "rune7", "rune8", "rune9", "rune10",
                           "rune11", "rune12", "rune13", "rune14", "rune15", "rune16", "rune17", "rune18", "rune19", "rune20" };
        // The flat normal (0.5, 0.5, 1) decodes to straight up. Every "n" map built here shares
        // this one image.
        var flatNormal = Image(4, 4, (x, y) => new(0.5f, 0.5f, 1, 1));
        // Each rune gets a checker tinted with hue i/20 plus a normal map whose name adds "n". The
        // checker squares are 8 pixels, so pixel (9, 0) falls in an odd square at 0.8 brightness.
        for (int i = 0; i < runes.Length; i++) { Checker(runes[i], Hue(i / 20f)); Xnb.Texture(runes[i] + "n", 4, 4, flatNormal); }
        foreach (var n in new[] { "weapons/wep_cammo_n", "scatterN" }) Xnb.Texture(n, 4, 4, flatNormal);
        Checker("weapons/wep_cammo", new(0.45f, 0.5f, 0.3f));
        Checker("clouds2", new(0.6f, 0.65f, 0.75f));
        Checker("scatter", new(0.7f, 0.45f, 0.3f));
        Checker("clouds", new(0.8f, 0.8f, 0.85f));
        // Particle textures: white soft round blobs.
        foreach (var (n, k) in new[] { ("smoke", 1.5f), ("fire", 2.5f), ("explosionE", 4f) })
            Xnb.Texture(n, 64, 64, Image(64, 64, (x, y) =>
                new(1, 1, 1, MathF.Pow(Math.Max(0, 1 - new Vector2((x - 31.5f) / 32, (y - 31.5f) / 32).Length()), k))));
        // Cube map: faces +X -X +Y -Y +Z -Z, each a dim colour.
        Vector3[] faces = { new(0.5f, 0.2f, 0.2f), new(0.2f, 0.5f, 0.2f), new(0.6f, 0.6f, 0.7f), new(0.1f, 0.1f, 0.1f), new(0.2f, 0.2f, 0.5f), new(0.5f, 0.4f, 0.2f) };
        // The 16 matches the face edge: each face below is 16 × 16 × 4 = 1024 bytes.
        Xnb.Write("cubemapg2", new[] { Xnb.C + "TextureCubeReader" }, 0, w =>
        {
            w.Write(0); w.Write(16); w.Write(1);
            foreach (var c in faces) { w.Write(16 * 16 * 4); w.Write(Image(16, 16, (x, y) => new(c, 1))); }
        });
    }

    // 100x100 maps (colour codes as the game's level load reads them), read from PNG and written opaque.
    static void Levels()
    {
        // Each of caverns 1 to 10 has two maps; for example, n = 3 reads L_03.png and L_03C.png.
        for (int n = 1; n <= 10; n++)
            foreach (var name in new[] { $"L_{n:00}", $"L_{n:00}C" })
            {
                // Decoding to RGBA gives 4 bytes per pixel whatever the PNG stores, which the
                // alpha loop relies on.
                var img = ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(Src, "levels", name + ".png")), ColorComponents.RedGreenBlueAlpha);
                if (img.Width != 100 || img.Height != 100) throw new InvalidDataException(name + " must be 100x100");
                // Starting at index 3 in steps of 4 touches only alpha bytes.
                for (int i = 3; i < img.Data.Length; i += 4) img.Data[i] = 255;
                Xnb.Texture("levels/" + name, 100, 100, img.Data);
            }
    }

    // 16-bit mono 22050 Hz: a tone gliding from f0 to f1 mixed with some noise, with a fast attack and decay.
    static void Sounds()
    {
        // Fields per sound: name, start and end frequency in Hz, duration in seconds and noise
        // fraction.
        var list = new (string, float, float, float, float)[]
        {
            ("enemyBite", 200, 90, 0.25f, 0.3f), ("enemyHit", 400, 200, 0.12f, 0.2f), ("enemyHit2", 500, 250, 0.12f, 0.2f),
            ("enemyHit3", 600, 300, 0.12f, 0.2f), ("gem", 880, 1760, 0.2f, 0), ("shot", 1200, 300, 0.15f, 0.4f),
            ("shot2", 900, 200, 0.15f, 0.4f), ("pick", 1500, 1200, 0.08f, 0.6f), ("footStep", 120, 80, 0.06f, 0.8f),
            ("footStep2", 140, 90, 0.07f, 0.8f), ("hit", 300, 300, 0.15f, 0.1f), ("enemyDied", 400, 60, 0.3f, 0.2f),
            ("xx3", 660, 990, 0.25f, 0), ("Menu_UD", 1000, 1000, 0.06f, 0), ("sfx_land2", 150, 60, 0.15f, 0.6f),
            ("reload", 700, 900, 0.2f, 0.3f), ("swapguns", 500, 700, 0.15f, 0.1f),
        };
        // One generator state runs through all sounds in list order, so reordering or adding
        // entries changes the noise of later sounds.
        uint seed = 1;
        foreach (var (name, f0, f1, dur, noise) in list)
        {
            // For example, 0.25 s gives 5512 samples, or 11024 bytes.
            int n = (int)(22050 * dur);
            var pcm = new byte[n * 2];
            double ph = 0;
            for (int i = 0; i < n; i++)
            {
                float t = (float)i / n;
                // Phase accumulates the instantaneous frequency, which glides linearly from f0 to
                // f1.
                ph += 2 * Math.PI * (f0 + (f1 - f0) * t) / 22050;
                seed = seed * 1664525 + 1013904223;
                // The top 16 bits of the LCG state, 0 to 65535, scaled to roughly −1 to 1.
                float s = (1 - noise) * (float)Math.Sin(ph) + noise * ((seed >> 16) / 32768f - 1);
                // Amplitude ramps up over the first 110 samples (about 5 ms), then decays with (1
                // − t)², peaking at 12000 to stay below the 16-bit limit.
                short v = (short)(s * 12000 * Math.Min(1, i / 110f) * (1 - t) * (1 - t));
                // Little-endian 16-bit samples.
                pcm[2 * i] = (byte)v; pcm[2 * i + 1] = (byte)(v >> 8);
            }
            Xnb.Write("audio/" + name, new[] { Xnb.C + "SoundEffectReader" }, 0, w =>
            {
                // An 18-byte PCM WAVEFORMATEX: mono, 22050 Hz, 44100 bytes per second (2 bytes per
                // sample), block align 2, 16 bits, no extra data.
                w.Write(18); w.Write((ushort)1); w.Write((ushort)1); w.Write(22050); w.Write(44100); w.Write((ushort)2); w.Write((ushort)16); w.Write((ushort)0);
                // Data size and data, then loop start 0, loop length of all n samples, and the
                // duration in milliseconds.
                w.Write(pcm.Length); w.Write(pcm); w.Write(0); w.Write(n); w.Write((int)(dur * 1000));
            });
        }
    }

    static void Songs()
    {
        // Each song copies its .ogg beside the .xnb.
        foreach (var (name, ms) in new[] { ("zM", 3000), ("MS", 3000) })
        {
            File.Copy(Path.Combine(Src, "audio", name + ".ogg"), Path.Combine(Xnb.Root, "audio", name + ".ogg"), true);
            // Type id 2 is the 1-based position of Int32Reader in the reader list, which the
            // duration value in milliseconds needs.
            Xnb.Write("audio/" + name, new[] { Xnb.C + "SongReader", Xnb.C + "Int32Reader" }, 0, w => { w.Write(name + ".ogg"); w.Write((byte)2); w.Write(ms); });
        }
    }

    // Row-major XNA rotation matrices (row vectors: v * M).
    static float[] RotX(float a) => new[] { 1, 0, 0, 0, 0, MathF.Cos(a), MathF.Sin(a), 0, 0, -MathF.Sin(a), MathF.Cos(a), 0, 0, 0, 0, 1f };
    /// <summary>
    /// The same layout as RotX, rotating in the XY plane.
    /// </summary>
    static float[] RotZ(float a) => new[] { MathF.Cos(a), MathF.Sin(a), 0, 0, -MathF.Sin(a), MathF.Cos(a), 0, 0, 0, 0, 1, 0, 0, 0, 0, 1f };

    // Bones: 0 root, 2/3 left/right hip, 5/6 knees, 4 upper back, 8/9 shoulders, 13/14 elbows.
    // X rotations: positive bends a knee (shin back), negative swings a hip or shoulder forward; Z: positive moves the left arm out.
    static void Animations()
    {
        // The four poses are keyed at 0, 0.2, 0.4 and 0.6 s within the 0.8 s loop.
        var run = new List<(float, int, float[])>();
        for (int k = 0; k < 4; k++)
        {
            float t = k * 0.2f, s = k == 0 ? 1 : k == 2 ? -1 : 0; // left leg forward, passing, right leg forward, passing
            run.Add((t, 2, RotX(-0.6f * s))); run.Add((t, 3, RotX(0.6f * s)));
            // Only the knee of the trailing leg bends fully (0.9); the other stays at 0.2.
            run.Add((t, 5, RotX(s < 0 ? 0.9f : 0.2f))); run.Add((t, 6, RotX(s > 0 ? 0.9f : 0.2f)));
            // The shoulders swing opposite to the hips, and the elbows stay bent at −0.8
            // throughout.
            run.Add((t, 8, RotX(0.6f * s))); run.Add((t, 9, RotX(-0.6f * s)));
            run.Add((t, 13, RotX(-0.8f))); run.Add((t, 14, RotX(-0.8f)));
        }
        Anim("run", 0.8f, run);
        var jump = new List<(float, int, float[])>();
        // Each of the three keys is written for both sides, so side 0 and 1 select bones 2/3, 5/6
        // and 8/9.
        foreach (var (t, hip, knee, arm) in new[] { (0f, -0.7f, 1.2f, 0.4f), (0.15f, 0f, 0f, -2.8f), (0.45f, -0.3f, 0.5f, -1.2f) })
            foreach (var side in new[] { 0, 1 })
            { jump.Add((t, 2 + side, RotX(hip))); jump.Add((t, 5 + side, RotX(knee))); jump.Add((t, 8 + side, RotX(arm))); }
        Anim("Jump", 0.6f, jump);
        var swing = new List<(float, int, float[])>();
        // Only the right shoulder (9), right elbow (14) and upper back (4) move, from raised
        // overhead (−3.5) down to −0.5.
        foreach (var (t, sh, el, back) in new[] { (0f, -3.5f, -1.2f, -0.2f), (0.15f, -2.4f, -0.6f, 0f), (0.3f, -0.9f, -0.1f, 0.25f), (0.45f, -0.5f, -0.1f, 0.2f) })
        { swing.Add((t, 9, RotX(sh))); swing.Add((t, 14, RotX(el))); swing.Add((t, 4, RotX(back))); }
        Anim("swingHammer", 0.5f, swing);
        var faint = new List<(float, int, float[])>();
        foreach (var (t, tilt, arms, knee) in new[] { (0f, 0f, 0.3f, 0f), (0.3f, -0.5f, 0.9f, 0.3f), (0.6f, -1f, 1.3f, 0.5f), (0.9f, -1.4f, 1.4f, 0.3f) })
        {
            // The root tilts back step by step while the arms spread through opposite Z angles on
            // the two mirrored sides.
            faint.Add((t, 0, RotX(tilt))); faint.Add((t, 8, RotZ(arms))); faint.Add((t, 9, RotZ(-arms)));
            faint.Add((t, 5, RotX(knee))); faint.Add((t, 6, RotX(knee)));
        }
        Anim("Faint", 1f, faint);
    }

    // Reader: CustomAvatarAnimation.CustomAvatarAnimationDataReader (game assembly); payload as that reader reads it.
    static void Anim(string name, float length, List<(float T, int Bone, float[] M)> keys) =>
        Xnb.Write(name, new[] { "CustomAvatarAnimation.CustomAvatarAnimationDataReader, TheNeverEndingGame" }, 0, w =>
        {
            // Times are written as TimeSpan ticks; for example, 0.8 s is 8,000,000.
            w.Write(name); w.Write(TimeSpan.FromSeconds(length).Ticks);
            w.Write(keys.Count);
            foreach (var k in keys) { w.Write(k.Bone); w.Write(TimeSpan.FromSeconds(k.T).Ticks); foreach (var f in k.M) w.Write(f); }
            w.Write(1); w.Write(0L);
        });

    // spriteFont1: ASCII 32..126 from DejaVu Sans, default character '?'.
    static unsafe void Font()
    {
        // The font file is read from an absolute system path, not from the tool's folder.
        var font = StbTrueType.CreateFont(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"), 0);
        float scale = StbTrueType.stbtt_ScaleForPixelHeight(font, 18);
        int asc, desc, gap;
        StbTrueType.stbtt_GetFontVMetrics(font, &asc, &desc, &gap);
        // desc is negative, so asc − desc + gap spans the full line height in pixels.
        int ascent = (int)MathF.Round(asc * scale), lineSpacing = (int)MathF.Round((asc - desc + gap) * scale);
        const int W = 256;
        var atlas = new byte[W * W];
        var bounds = new List<int[]>(); var crops = new List<int[]>(); var kern = new List<float[]>();
        int px = 1, py = 1, rowH = 0;
        for (int c = 32; c < 127; c++)
        {
            int x0, y0, x1, y1, adv, lsb;
            StbTrueType.stbtt_GetCodepointBitmapBox(font, c, scale, scale, &x0, &y0, &x1, &y1);
            StbTrueType.stbtt_GetCodepointHMetrics(font, c, &adv, &lsb);
            int gw = x1 - x0, gh = y1 - y0;
            // Shelf packing with 1-pixel gaps: when a glyph no longer fits in the 256-wide row, it
            // starts a new row below the tallest glyph so far.
            if (px + gw + 1 > W) { px = 1; py += rowH + 1; rowH = 0; }
            fixed (byte* p = atlas) StbTrueType.stbtt_MakeCodepointBitmap(font, p + py * W + px, gw, gh, W, scale, scale, c);
            // y0 is negative above the baseline, so ascent + y0 places the glyph's top inside its
            // line cell.
            bounds.Add(new[] { px, py, gw, gh }); crops.Add(new[] { 0, ascent + y0, gw, lineSpacing });
            // Left bearing, width and right bearing; the three always sum to the scaled advance.
            kern.Add(new[] { (float)x0, gw, adv * scale - x0 - gw });
            px += gw + 1; rowH = Math.Max(rowH, gh);
        }
        // The atlas height is trimmed to the rows actually used.
        int h = py + rowH + 1;
        var rgba = new byte[W * h * 4];
        // Coverage is copied into all four channels, which is premultiplied white.
        for (int i = 0; i < W * h; i++) rgba[4 * i] = rgba[4 * i + 1] = rgba[4 * i + 2] = rgba[4 * i + 3] = atlas[i];
        const string Fw = "Microsoft.Xna.Framework.", Mg = ", MonoGame.Framework]]";
        Xnb.Write("spriteFont1", new[] { Xnb.C + "SpriteFontReader", Xnb.C + "Texture2DReader",
            Xnb.C + "ListReader`1[[" + Fw + "Rectangle" + Mg, Xnb.C + "RectangleReader",
            Xnb.C + "ListReader`1[[System.Char, System.Private.CoreLib]]", Xnb.C + "CharReader",
            Xnb.C + "ListReader`1[[" + Fw + "Vector3" + Mg, Xnb.C + "Vector3Reader" }, 0, w =>
        {
            // The byte prefixes are 1-based indices into the reader list: 2 Texture2D, 3 the
            // Rectangle list, 5 the Char list and 7 the Vector3 list.
            w.Write((byte)2); Xnb.TexBody(w, W, h, rgba);
            foreach (var list in new[] { bounds, crops }) { w.Write((byte)3); w.Write(list.Count); foreach (var r in list) foreach (var v in r) w.Write(v); }
            // 127 − 32 = 95 characters, matching the glyph loop above.
            w.Write((byte)5); w.Write(95); for (int c = 32; c < 127; c++) w.Write((char)c);
            w.Write(lineSpacing); w.Write(0f);
            w.Write((byte)7); w.Write(kern.Count); foreach (var k in kern) foreach (var v in k) w.Write(v);
            // '?' is the default character for anything outside ASCII 32 to 126.
            w.Write(true); w.Write('?');
        });
    }
}
