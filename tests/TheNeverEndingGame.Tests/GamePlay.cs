using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using TheNeverEndingGame;
using Xunit;

/// <summary>
/// Plays the game itself in this process, as the README's start command does: an SDL virtual
/// game controller (the one the controller stand-in attaches) stands in for the Xbox pad, and a
/// list of steps, each taken once the one before it is done, works the pad frame by frame.
/// </summary>
public class GamePlay : GameComponent
{
    const int FrameLimit = 3000;
    static readonly string[] Buttons = { "A", "B", "X", "Y", "Back", "Guide", "Start", "LeftStick", "RightStick",
        "LeftShoulder", "RightShoulder", "DPadUp", "DPadDown", "DPadLeft", "DPadRight" };
    static readonly string[] Axes = { "LeftStickX", "LeftStickY", "RightStickX", "RightStickY", "LeftTrigger", "RightTrigger" };

    readonly Queue<Func<bool>> steps = new Queue<Func<bool>>();
    readonly IntPtr pad;
    int frames = 0;
    int waited = 0;
    int taken = 0;

    public new readonly CustomAvatarAnimationSampleGame Game;
    public readonly string SaveFile = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "TheNeverEndingGame", "GhostMine", "savegame.sav");

    /// <summary>
    /// MonoGame runs one game a process, so each play runs in a process of its own: the test
    /// starts this test again in a child process for each part, in order, and the child plays the
    /// part. The parts share one data folder, so a later part finds an earlier one's save.
    /// </summary>
    public static void Isolated(string test, params Action[] parts)
    {
        string child = Environment.GetEnvironmentVariable("GAMEPLAY_PART");
        if (child != null)
        {
            for (int i = 0; i < parts.Length; i++)
                if (child == test + "/" + i)
                    parts[i]();
            return;
        }
        string data = Directory.CreateTempSubdirectory("game").FullName;
        for (int i = 0; i < parts.Length; i++)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", new[] { "test", typeof(GamePlay).Assembly.Location, "--filter", "FullyQualifiedName=JobTests." + test });
            start.Environment["GAMEPLAY_PART"] = test + "/" + i;
            start.Environment["XDG_DATA_HOME"] = data;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, "Part " + i + " failed:\n" + output);
            }
        }
    }

    /// <summary>
    /// A new game, with the virtual pad attached.
    /// </summary>
    public GamePlay()
        : base(new CustomAvatarAnimationSampleGame())
    {
        Game = (CustomAvatarAnimationSampleGame)base.Game;
        pad = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, Axes.Length, Buttons.Length, 0));
        Game.Components.Add(this);
        // One update a frame, each after SDL has read the pad: a press lasts whole frames.
        Game.IsFixedTimeStep = false;
    }

    public GamePlay Do(Action action)
    {
        steps.Enqueue(() => { action(); return true; });
        return this;
    }

    public GamePlay Until(Func<bool> condition)
    {
        steps.Enqueue(condition);
        return this;
    }

    public GamePlay Frames(int count)
    {
        int left = count;
        return Until(() => --left <= 0);
    }

    /// <summary>
    /// Sets a control as the stand-in's script does: 1 or 0 for a button, -1 to 1 for a stick
    /// (up positive) or a trigger (0 to 1).
    /// </summary>
    public GamePlay Set(string control, float value)
    {
        return Do(() =>
        {
            int button = Array.IndexOf(Buttons, control);
            if (button >= 0)
                SDL_JoystickSetVirtualButton(pad, button, (byte)value);
            else
            {
                int axis = Array.IndexOf(Axes, control);
                if (axis == 1 || axis == 3)
                    value = -value;
                SDL_JoystickSetVirtualAxis(pad, axis, (short)(axis >= 4 ? -32768 + value * 65535 : value * 32767));
            }
        });
    }

    public GamePlay Press(string button)
    {
        return Set(button, 1).Frames(4).Set(button, 0).Frames(4);
    }

    public GamePlay Hold(string control, float value, int count)
    {
        return Set(control, value).Frames(count).Set(control, 0);
    }

    /// <summary>
    /// Plays the steps, then ends the game; fails when a step waits for more than FrameLimit
    /// frames.
    /// </summary>
    public void Play(bool gameExits = false)
    {
        using (Game)
            Game.Run();
        Assert.True(gameExits ? waited <= FrameLimit : steps.Count == 0, "The game stopped at step " + taken + ", after " + frames + " frames.");
    }

    public override void Update(GameTime gameTime)
    {
        frames++;
        if (steps.Count == 0 || ++waited > FrameLimit)
            Game.Exit();
        else if (steps.Peek()())
        {
            steps.Dequeue();
            waited = 0;
            taken++;
        }
    }

    /// <summary>
    /// A private field of the game.
    /// </summary>
    public T Field<T>(string name)
    {
        return (T)typeof(CustomAvatarAnimationSampleGame).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Game);
    }

    [DllImport("SDL2")] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
    [DllImport("SDL2")] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
    [DllImport("SDL2")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
    [DllImport("SDL2")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

    static GamePlay()
    {
        // The SDL that MonoGame loaded: its own copy on x64, else the system's.
        NativeLibrary.SetDllImportResolver(typeof(GamePlay).Assembly, (name, assembly, path) =>
        {
            if (name != "SDL2")
                return IntPtr.Zero;
            IntPtr lib;
            if (NativeLibrary.TryLoad(Path.Combine(AppContext.BaseDirectory, "runtimes", "linux-x64", "native", "libSDL2-2.0.so.0"), out lib))
                return lib;
            return NativeLibrary.Load("libSDL2-2.0.so.0");
        });
    }
}
