using System.Text;

// Writes MGFX v10 OpenGL effect blobs (the layout MonoGame's Effect reads) from hand-written GLSL.
// Uniform #defines, attributes, samplers and posFixup are generated from the records so they always match.
sealed class Mgfx
{
    record Par(string Name, byte Cls, byte Type, byte Cols, float[] Def, int Count, int Regs);
    readonly List<Par> pars = new();
    readonly List<(string Name, List<int> P, List<int> Off, int Size)> cbs = new();
    readonly List<byte[]> shaders = new();
    readonly List<(string Name, int Vs, int Ps)> techs = new();
    readonly string tag;
    public Mgfx(string tag) { this.tag = tag; }

    int Add(Par p) { pars.Add(p); return pars.Count - 1; }
    public Mgfx F(string n, float d = 0) { Add(new(n, 0, 3, 1, new[] { d }, 0, 1)); return this; }
    public Mgfx B(string n) { Add(new(n, 0, 1, 1, new[] { 0f }, 0, 1)); return this; }
    public Mgfx V(string n, params float[] d) { Add(new(n, 1, 3, (byte)d.Length, d, 0, 1)); return this; }
    public Mgfx M(string n) { Add(new(n, 2, 3, 4, new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }, 0, 4)); return this; }
    public Mgfx T(string n, bool cube = false) { Add(new(n, 3, (byte)(cube ? 9 : 7), 0, null, 0, 0)); return this; }
    public Mgfx A(string n, int cols, int count) { Add(new(n, (byte)(cols == 1 ? 0 : 1), 3, (byte)cols, new float[cols], count, count)); return this; }
    int Idx(string n) => pars.FindIndex(p => p.Name == n);

    public int Cb(string name, params string[] names)
    {
        var p = new List<int>(); var off = new List<int>(); int o = 0;
        foreach (var n in names) { p.Add(Idx(n)); off.Add(o); o += pars[Idx(n)].Regs * 16; }
        cbs.Add((name, p, off, o)); return cbs.Count - 1;
    }

    // attrs: "glslName:usage:index"; samplers: "glslName:param" (slot = position; TextureCube params become samplerCube)
    public int Shader(bool vs, string code, int[] cb, string[] attrs, params string[] samplers)
    {
        var g = new StringBuilder($"// {tag} {(vs ? "vs" : "ps")}\n");
        foreach (var c in cb)
        {
            var (name, ps, offs, size) = cbs[c];
            g.Append($"uniform vec4 {name}[{size / 16}];\n");
            for (int i = 0; i < ps.Count; i++)
            {
                var p = pars[ps[i]]; int r = offs[i] / 16; string s = $"{name}[{r}]";
                string sw = p.Cols switch { 1 => ".x", 2 => ".xy", 3 => ".xyz", _ => "" };
                string def = p.Count > 0 ? $"{p.Name}(i) {name}[{r}+(i)]{sw}"
                    : p.Cls == 2 ? $"{p.Name} mat4({s},{name}[{r + 1}],{name}[{r + 2}],{name}[{r + 3}])"
                    : p.Type == 1 ? $"{p.Name} ({s}.x != 0.0)" : $"{p.Name} {s}{sw}";
                g.Append($"#define {def}\n");
            }
        }
        if (vs) g.Append("uniform vec4 posFixup;\n#define FIXUP gl_Position.y = gl_Position.y * posFixup.y; gl_Position.xy += posFixup.zw * gl_Position.ww; gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;\n");
        foreach (var a in attrs) g.Append($"attribute vec4 {a.Split(':')[0]};\n");
        foreach (var s in samplers) g.Append($"uniform {(pars[Idx(s.Split(':')[1])].Type == 9 ? "samplerCube" : "sampler2D")} {s.Split(':')[0]};\n");
        g.Append(code);

        var w = new BinaryWriter(new MemoryStream());
        w.Write(vs);
        var src = Encoding.ASCII.GetBytes(g.ToString());
        w.Write(src.Length); w.Write(src);
        w.Write((byte)samplers.Length);
        for (int i = 0; i < samplers.Length; i++)
        {
            var s = samplers[i].Split(':'); int p = Idx(s[1]);
            w.Write((byte)(pars[p].Type == 9 ? 1 : 0)); w.Write((byte)i); w.Write((byte)i); w.Write(false);
            w.Write(s[0]); w.Write((byte)p);
        }
        w.Write((byte)cb.Length); foreach (var c in cb) w.Write((byte)c);
        w.Write((byte)attrs.Length);
        foreach (var a in attrs)
        {
            var s = a.Split(':');
            w.Write(s[0]); w.Write(byte.Parse(s[1])); w.Write(byte.Parse(s[2])); w.Write((short)0);
        }
        shaders.Add(((MemoryStream)w.BaseStream).ToArray()); return shaders.Count - 1;
    }

    public Mgfx Tech(string name, int vs, int ps) { techs.Add((name, vs, ps)); return this; }

    static void WritePar(BinaryWriter w, Par p, string name, bool element)
    {
        w.Write(p.Cls); w.Write(p.Type); w.Write(name); w.Write(""); w.Write(0);
        w.Write((byte)(p.Cls == 3 ? 0 : p.Cls == 2 ? 4 : 1)); w.Write(p.Cols);
        if (p.Count > 0 && !element)
        {
            w.Write(p.Count); for (int i = 0; i < p.Count; i++) WritePar(w, p, "", true);
            w.Write(0); return;
        }
        w.Write(0); w.Write(0);
        if (p.Def != null) foreach (var f in p.Def) w.Write(f);
    }

    public byte[] Build()
    {
        var w = new BinaryWriter(new MemoryStream());
        w.Write(cbs.Count);
        foreach (var (name, ps, offs, size) in cbs)
        {
            w.Write(name); w.Write((short)size); w.Write(ps.Count);
            for (int i = 0; i < ps.Count; i++) { w.Write(ps[i]); w.Write((ushort)offs[i]); }
        }
        w.Write(shaders.Count); foreach (var s in shaders) w.Write(s);
        w.Write(pars.Count); foreach (var p in pars) WritePar(w, p, p.Name, false);
        w.Write(techs.Count);
        foreach (var (name, vs, ps) in techs)
        {
            w.Write(name); w.Write(0); w.Write(1);
            w.Write("P0"); w.Write(0); w.Write(vs); w.Write(ps); w.Write(false); w.Write(false); w.Write(false);
        }
        var body = ((MemoryStream)w.BaseStream).ToArray();
        uint h = 2166136261; foreach (var b in body) h = (h ^ b) * 16777619;
        var o = new BinaryWriter(new MemoryStream());
        o.Write("MGFX"u8); o.Write((byte)10); o.Write((byte)0); o.Write(h); o.Write(body); o.Write("MGFX"u8);
        return ((MemoryStream)o.BaseStream).ToArray();
    }
}

static class Effects
{
    const string Varyings = "varying vec4 v_wpos; varying vec4 v_nrm; varying vec4 v_uv; varying vec4 v_col;\n";
    const string Fog = "float fog(vec3 p) { return fogFar > fogNear ? clamp((distance(p, cameraPos) - fogNear) / (fogFar - fogNear) * fogMod, 0.0, 1.0) : 0.0; }\n";
    static readonly string[] MeshAttrs = { "a_pos:0:0", "a_nrm:3:0", "a_uv:2:0", "a_col:1:0" };

    // The placeholder effect of every model; instancing adds technique "HardwareInstancing" (aaa_00..04).
    public static byte[] Model(bool instancing)
    {
        var fx = new Mgfx(instancing ? "model+instancing" : "model").M("World").M("View").M("Projection")
            .V("LightPosition", 0, 100, 0).V("cameraPos", 0, 0, 0).V("AmbientLightColor", 0, 0, 0, 1).V("LightColor", 1, 1, 1, 1)
            .F("texCoordScale", 1).F("texCoordOff").F("rotate").B("isBasic").F("fogNear", 1000).F("fogFar", 1000).F("fogMod", 1)
            .F("SpecularPower", 32).F("Shininess").F("index").V("AmbientLight", 0.65f, 0.65f, 0.65f).V("DiffuseLight", 0, 0, 0)
            .V("LightDirection", 0, -1, 0).V("fogColor", 0, 0, 0, 1).V("changeColor", 0, 0, 0, 0)
            .T("Texture").T("NormalMap").T("EnvMap", true);
        int vcb = fx.Cb("vs_uniforms_vec4", "World", "View", "Projection");
        int pcb = fx.Cb("ps_uniforms_vec4", "LightPosition", "cameraPos", "AmbientLightColor", "LightColor", "texCoordScale", "texCoordOff",
            "rotate", "isBasic", "fogNear", "fogFar", "fogMod", "SpecularPower", "Shininess", "index", "AmbientLight", "DiffuseLight",
            "LightDirection", "fogColor", "changeColor");
        int ps = fx.Shader(false, Varyings + Fog + @"void main() {
    vec2 uv = v_uv.xy * texCoordScale + vec2(texCoordOff * 0.01 + rotate * 0.02, 0.0);
    vec4 base = texture2D(s_tex, uv) * v_col;
    vec3 n = normalize(v_nrm.xyz);
    vec3 nm = texture2D(s_nrm, uv).xyz;
    if (!isBasic && nm.z > 0.5) n = normalize(n + 2.0 * (nm - vec3(0.5, 0.5, 1.0)));
    vec3 l = normalize(LightPosition - v_wpos.xyz);
    vec3 v = normalize(cameraPos - v_wpos.xyz + vec3(0.0, 0.001, 0.0));
    float d = max(dot(n, l), 0.0);
    float s = pow(max(dot(n, normalize(l + v)), 0.0), max(SpecularPower, 1.0));
    vec3 c = base.rgb * max(vec3(1.0) + AmbientLightColor.rgb + LightColor.rgb * d, 0.0) + LightColor.rgb * s;
    if (!isBasic) c += textureCube(s_env, reflect(-v, n)).rgb * Shininess * 0.1;
    gl_FragColor = vec4(mix(c + changeColor.rgb, fogColor.rgb, fog(v_wpos.xyz)), base.a);
}
", new[] { pcb }, new string[0], "s_tex:Texture", "s_nrm:NormalMap", "s_env:EnvMap");
        int vs = fx.Shader(true, Varyings + @"void main() {
    v_wpos = a_pos * World;
    v_nrm = vec4(normalize((vec4(a_nrm.xyz, 0.0) * World).xyz), 0.0);
    v_uv = a_uv; v_col = a_col;
    gl_Position = v_wpos * View * Projection;
    FIXUP
}
", new[] { vcb }, MeshAttrs);
        fx.Tech("Default", vs, ps);
        if (instancing)
        {
            int ips = fx.Shader(false, Varyings + Fog + @"void main() {
    float d = max(dot(normalize(v_nrm.xyz), -normalize(LightDirection)), 0.0);
    vec2 e = abs(v_uv.xy - 0.5) * 2.0;
    float edge = 1.0 - 0.4 * smoothstep(0.75, 1.0, max(e.x, e.y));
    vec3 c = v_col.rgb * edge * (AmbientLight + DiffuseLight * d) + changeColor.rgb;
    gl_FragColor = vec4(mix(c, fogColor.rgb, fog(v_wpos.xyz)), 1.0);
}
", new[] { pcb }, new string[0]);
            int ivs = fx.Shader(true, Varyings + @"void main() {
    mat4 inst = mat4(i_r0, i_r1, i_r2, i_r3);
    v_wpos = inst * (a_pos * World);
    v_nrm = vec4(normalize((inst * vec4((vec4(a_nrm.xyz, 0.0) * World).xyz, 0.0)).xyz), 0.0);
    v_uv = a_uv; v_col = a_col;
    gl_Position = v_wpos * View * Projection;
    FIXUP
}
", new[] { vcb }, MeshAttrs.Concat(new[] { "i_r0:7:0", "i_r1:7:1", "i_r2:7:2", "i_r3:7:3" }).ToArray());
            fx.Tech("HardwareInstancing", ivs, ips);
        }
        return fx.Build();
    }

    public static byte[] Particle()
    {
        var fx = new Mgfx("particles").M("View").M("Projection").V("ViewportScale", 0.5f, -0.5f).F("CurrentTime").F("Duration", 1)
            .F("DurationRandomness").F("EndVelocity", 1).V("Gravity", 0, 0, 0).V("MinColor", 1, 1, 1, 1).V("MaxColor", 1, 1, 1, 1)
            .V("RotateSpeed", 0, 0).V("StartSize", 1, 1).V("EndSize", 1, 1).T("Texture");
        int cb = fx.Cb("vs_uniforms_vec4", "View", "Projection", "ViewportScale", "CurrentTime", "Duration", "DurationRandomness",
            "EndVelocity", "Gravity", "MinColor", "MaxColor", "RotateSpeed", "StartSize", "EndSize");
        const string v = "varying vec4 v_col; varying vec4 v_uv;\n";
        int ps = fx.Shader(false, v + "void main() { gl_FragColor = texture2D(s_tex, v_uv.xy) * v_col; }\n", new int[0], new string[0], "s_tex:Texture");
        int vs = fx.Shader(true, v + @"void main() {
    float age = (CurrentTime - a_time.x) * (1.0 + a_rnd.x * DurationRandomness);
    float na = clamp(age / Duration, 0.0, 1.0);
    float sv = length(a_vel.xyz);
    vec3 p = a_pos.xyz + Gravity * age * na;
    if (sv > 0.0) p += normalize(a_vel.xyz) * (sv * na + (sv * EndVelocity - sv) * na * na / 2.0) * Duration;
    gl_Position = vec4(p, 1.0) * View * Projection;
    float size = mix(mix(StartSize.x, StartSize.y, a_rnd.y), mix(EndSize.x, EndSize.y, a_rnd.y), na) * Projection[1][1];
    float r = mix(RotateSpeed.x, RotateSpeed.y, a_rnd.w) * age;
    vec2 c = vec2(a_corner.x * cos(r) + a_corner.y * sin(r), a_corner.y * cos(r) - a_corner.x * sin(r));
    gl_Position.xy += c * size * ViewportScale;
    v_col = mix(MinColor, MaxColor, a_rnd.z);
    v_col.a *= na * (1.0 - na) * (1.0 - na) * 6.7;
    v_uv = vec4((a_corner.xy + 1.0) / 2.0, 0.0, 0.0);
    FIXUP
}
", new[] { cb }, new[] { "a_corner:0:0", "a_pos:0:1", "a_vel:3:0", "a_rnd:1:0", "a_time:2:0" });
        return fx.Tech("Particles", vs, ps).Build();
    }

    // Pixel-shader-only effects for SpriteBatch.Begin(..., effect): the technique has VS -1, so SpriteBatch's own
    // vertex shader (varyings vFrontColor/vTexCoord0) stays bound. The sprite texture is slot 0.
    static byte[] Post(Mgfx fx, string tech, string code, params string[] samplers) =>
        fx.Tech(tech, -1, fx.Shader(false, "varying vec4 vTexCoord0;\n" + code, new[] { 0 }, new string[0], samplers)).Build();

    public static byte[] BloomExtract()
    {
        var fx = new Mgfx("bloom extract").F("BloomThreshold", 0.25f).T("Texture");
        fx.Cb("ps_uniforms_vec4", "BloomThreshold");
        return Post(fx, "BloomExtract", "void main() { vec4 c = texture2D(s_tex, vTexCoord0.xy); gl_FragColor = clamp((c - BloomThreshold) / (1.0 - BloomThreshold), 0.0, 1.0); }\n", "s_tex:Texture");
    }

    public static byte[] GaussianBlur()
    {
        var fx = new Mgfx("gaussian blur").A("SampleWeights", 1, 15).A("SampleOffsets", 2, 15).T("Texture");
        fx.Cb("ps_uniforms_vec4", "SampleWeights", "SampleOffsets");
        return Post(fx, "GaussianBlur", @"void main() {
    vec4 c = vec4(0.0);
    for (int i = 0; i < 15; i++) c += texture2D(s_tex, vTexCoord0.xy + SampleOffsets(i)) * SampleWeights(i);
    gl_FragColor = c;
}
", "s_tex:Texture");
    }

    public static byte[] BloomCombine()
    {
        var fx = new Mgfx("bloom combine").F("BloomIntensity", 1.25f).F("BaseIntensity", 1).F("BloomSaturation", 1).F("BaseSaturation", 1)
            .T("Texture").T("BaseTexture");
        fx.Cb("ps_uniforms_vec4", "BloomIntensity", "BaseIntensity", "BloomSaturation", "BaseSaturation");
        return Post(fx, "BloomCombine", @"vec4 sat(vec4 c, float s) { return mix(vec4(dot(c.rgb, vec3(0.3, 0.59, 0.11))), c, s); }
void main() {
    vec4 bloom = sat(texture2D(s_tex, vTexCoord0.xy), BloomSaturation) * BloomIntensity;
    vec4 base = sat(texture2D(s_base, vTexCoord0.xy), BaseSaturation) * BaseIntensity;
    gl_FragColor = base * (1.0 - clamp(bloom, 0.0, 1.0)) + bloom;
}
", "s_tex:Texture", "s_base:BaseTexture");
    }
}
