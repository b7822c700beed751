// Stands in for the Xbox 360 controller, for machines without a gamepad.
//
// A .NET startup hook: run the game with DOTNET_STARTUP_HOOKS=<path to ControllerHook.dll>
// and the game itself stays unchanged. Inside the game's own SDL (the one MonoGame loaded)
// it attaches an SDL virtual game controller, which MonoGame opens as GamePad PlayerIndex.One.
// If CONTROLLER_SCRIPT names a file, it then plays that file, one step a line:
//     <seconds to wait after the previous step> <control> <value>    # comment
// Controls: A B X Y Back Start LeftShoulder RightShoulder DPadUp DPadDown DPadLeft DPadRight
// (value 1 = pressed, 0 = released), LeftStickX LeftStickY RightStickX RightStickY (-1..1,
// XNA's convention: X right and Y up are positive), LeftTrigger RightTrigger (0..1).

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

internal static class StartupHook
{
    const string Sdl = "SDL2"; // resolved to the library found by LoadSdl
    const uint InitJoystick = 0x200, InitGameController = 0x2000;
    const int TypeGameController = 1; // SDL_JOYSTICK_TYPE_GAMECONTROLLER

    // Index = SDL_GameControllerButton; SDL's built-in mapping for a virtual game controller
    // gives its buttons in this order. Null: a button the script does not drive.
    static readonly string[] Buttons = { "A", "B", "X", "Y", "Back", null /* Guide */, "Start",
        null /* LeftStick */, null /* RightStick */, "LeftShoulder", "RightShoulder",
        "DPadUp", "DPadDown", "DPadLeft", "DPadRight" };
    // Index = SDL_GameControllerAxis, likewise.
    static readonly string[] Axes = { "LeftStickX", "LeftStickY", "RightStickX", "RightStickY",
        "LeftTrigger", "RightTrigger" };

    // Own writers on stdout and stderr. Console.Out/Error can deadlock against a main thread that
    // sets Console.OutputEncoding meanwhile (lock order; the dotnet CLI does it at its start).
    static readonly TextWriter Out = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
    static readonly TextWriter Err = new StreamWriter(Console.OpenStandardError()) { AutoFlush = true };

    [DllImport(Sdl)] static extern uint SDL_WasInit(uint flags);
    [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
    [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
    [DllImport(Sdl)] static extern int SDL_JoystickInstanceID(IntPtr joystick);
    [DllImport(Sdl)] static extern IntPtr SDL_JoystickFromInstanceID(int instanceId);
    [DllImport(Sdl)] static extern void SDL_LockJoysticks();
    [DllImport(Sdl)] static extern void SDL_UnlockJoysticks();
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
    [DllImport(Sdl)] static extern IntPtr SDL_GetError();

    public static void Initialize()
    {
        new Thread(Run) { IsBackground = true, Name = "ControllerHook" }.Start();
    }

    static void Run()
    {
        try
        {
            IntPtr lib = LoadSdl();
            NativeLibrary.SetDllImportResolver(typeof(StartupHook).Assembly,
                (name, _, _) => name == Sdl ? lib : IntPtr.Zero);

            // Wait until the game has SDL's joystick and game controller subsystems up.
            const uint both = InitJoystick | InitGameController;
            while ((SDL_WasInit(both) & both) != both)
                Thread.Sleep(20);

            int index = SDL_JoystickAttachVirtual(TypeGameController, Axes.Length, Buttons.Length, 0);
            if (index < 0)
                throw new Exception("SDL_JoystickAttachVirtual failed: " + SdlError());
            IntPtr joystick = SDL_JoystickOpen(index);
            if (joystick == IntPtr.Zero)
                throw new Exception("SDL_JoystickOpen failed: " + SdlError());

            string script = Environment.GetEnvironmentVariable("CONTROLLER_SCRIPT");
            if (!string.IsNullOrEmpty(script))
                Play(script, SDL_JoystickInstanceID(joystick));
        }
        catch (Exception e)
        {
            Err.WriteLine("[controller] " + e.Message);
        }
    }

    // The same file MonoGame's FuncLoader loads, tried in its order, so both share one SDL.
    static IntPtr LoadSdl()
    {
        const string file = "libSDL2-2.0.so.0";
        string dir = AppContext.BaseDirectory;
        string[] paths = {
            Path.Combine(dir, Environment.Is64BitProcess ? "x64" : "x86", file),
            Path.Combine(dir, "runtimes", "linux-x64", "native", file), // only loads on x64
            Path.Combine(dir, file),
            file, // the system's
        };
        foreach (string path in paths)
            if (NativeLibrary.TryLoad(path, out IntPtr lib))
                return lib;
        throw new Exception(file + " not found (looked in " + dir + " and the system's libraries)");
    }

    static void Play(string path, int instanceId)
    {
        string[] lines = File.ReadAllLines(path);
        var clock = Stopwatch.StartNew();
        double due = 0;
        for (int n = 0; n < lines.Length; n++)
        {
            string line = lines[n].Split('#')[0].Trim();
            if (line.Length == 0)
                continue;
            string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int button = -1, axis = -1;
            if (f.Length != 3
                || !double.TryParse(f[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double wait) || wait < 0
                || !double.TryParse(f[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
                || ((button = Find(Buttons, f[1])) < 0 && (axis = Find(Axes, f[1])) < 0))
            {
                Err.WriteLine($"[controller] {path}:{n + 1}: skipped, not '<seconds> <control> <value>': {line}");
                continue;
            }

            due += wait;
            int sleep = (int)(due * 1000 - clock.ElapsedMilliseconds);
            if (sleep > 0)
                Thread.Sleep(sleep);

            // Under SDL's joystick lock, so the controller cannot be closed (game exit) meanwhile.
            SDL_LockJoysticks();
            try
            {
                IntPtr joystick = SDL_JoystickFromInstanceID(instanceId);
                if (joystick == IntPtr.Zero)
                {
                    Err.WriteLine("[controller] the controller is closed; script stopped");
                    return;
                }
                int rc = button >= 0
                    ? SDL_JoystickSetVirtualButton(joystick, button, (byte)(value != 0 ? 1 : 0))
                    : SDL_JoystickSetVirtualAxis(joystick, axis, ToSdlAxis(axis, value));
                if (rc < 0)
                    Err.WriteLine("[controller] " + f[1] + ": " + SdlError());
            }
            finally
            {
                SDL_UnlockJoysticks();
            }
            Out.WriteLine(string.Create(CultureInfo.InvariantCulture,
                $"[controller] {clock.Elapsed.TotalSeconds:F2}s {(button >= 0 ? Buttons[button] : Axes[axis])} {f[2]}"));
        }
    }

    static int Find(string[] names, string name) =>
        Array.FindIndex(names, x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));

    // Script value (XNA's convention) to the virtual joystick's raw Sint16 axis value.
    static short ToSdlAxis(int axis, double value)
    {
        // Triggers: SDL maps the raw range -32768..32767 of a virtual trigger onto the
        // controller's 0..32767 (which MonoGame reads as 0..1); at rest a trigger is at -32768.
        if (axis >= 4)
            return (short)Math.Round(-32768 + Math.Clamp(value, 0, 1) * 65535);
        value = Math.Clamp(value, -1, 1);
        // SDL's Y axes are down-positive and MonoGame negates them: script Y up = +1 means SDL -1.
        if (axis == 1 || axis == 3)
            value = -value;
        // MonoGame divides negative values by 32768 and positive ones by 32767.
        return (short)Math.Round(value < 0 ? value * 32768 : value * 32767);
    }

    static string SdlError() => Marshal.PtrToStringUTF8(SDL_GetError());
}
