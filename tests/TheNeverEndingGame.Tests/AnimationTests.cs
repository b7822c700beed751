/*
 * Checks the avatar animation player against a hand-made one-second clip, then reads a clip
 * through MonoGame's ContentManager from bytes laid out by hand. The playback tests advance the
 * player with Update or set CurrentPosition, then read bone 5 from BoneTransforms, which they
 * expect to follow the player rather than be a copy. The last test writes an XNB file to a
 * temporary folder and loads it by asset name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xunit;

public class AnimationTests
{
    static readonly Matrix Lifted = Matrix.CreateTranslation(0, 1, 0);
    static readonly Matrix Turned = Matrix.CreateRotationY(1);

    // A one-second clip: bone 5 is lifted at 0.25 s and turned at 0.75 s.
    static CustomAvatarAnimationPlayer Clip()
    {
        List<Keyframe> keys = new List<Keyframe>
        {
            new Keyframe { Bone = 5, Time = TimeSpan.FromSeconds(0.25), Transform = Lifted },
            new Keyframe { Bone = 5, Time = TimeSpan.FromSeconds(0.75), Transform = Turned },
        };
        return new CustomAvatarAnimationPlayer("clip", TimeSpan.FromSeconds(1), keys, new List<ExpressionKeyframe>());
    }

    [Fact]
    public void ClipStepsThroughItsKeyframesAndSeekingReplaysThem()
    {
        CustomAvatarAnimationPlayer clip = Clip();
        // Fetched once and read again after each update and seek below, so the test depends on
        // this collection showing the player's current pose.
        ReadOnlyCollection<Matrix> bones = clip.BoneTransforms;
        Assert.Equal(71, bones.Count);
        Assert.Equal(Matrix.Identity, bones[5]);

        // 0.5 s passes only the 0.25 s key. Adding 0.3 s reaches 0.8 s, which is past the 0.75 s
        // key.
        clip.Update(TimeSpan.FromSeconds(0.5), false);
        Assert.Equal(Lifted, bones[5]);
        clip.Update(TimeSpan.FromSeconds(0.3), false);
        Assert.Equal(Turned, bones[5]);

        // Seeking back to 0.5 s must replay from the start, undoing the turn and applying the lift
        // again. Seeking to zero passes no key, so the bone returns to identity.
        clip.CurrentPosition = TimeSpan.FromSeconds(0.5);
        Assert.Equal(Lifted, bones[5]);
        clip.CurrentPosition = TimeSpan.Zero;
        Assert.Equal(Matrix.Identity, bones[5]);
    }

    [Fact]
    public void LoopingClipWrapsRoundToItsStart()
    {
        CustomAvatarAnimationPlayer clip = Clip();
        // 0.8 + 0.3 = 1.1 s wraps to 0.1 s, which is before either key, so the pose must reset
        // with the wrap rather than keep the turn.
        clip.Update(TimeSpan.FromSeconds(0.8), true);
        clip.Update(TimeSpan.FromSeconds(0.3), true);

        Assert.Equal(TimeSpan.FromSeconds(0.1), clip.CurrentPosition);
        Assert.Equal(Matrix.Identity, clip.BoneTransforms[5]);
    }

    [Fact]
    public void ClipThatDoesNotLoopStopsExactlyAtItsLength()
    {
        CustomAvatarAnimationPlayer clip = Clip();
        // 1.5 s is past the 1 s length, so the position clamps to Length and every key has been
        // applied, the 0.75 s turn last.
        clip.Update(TimeSpan.FromSeconds(1.5), false);

        Assert.Equal(clip.Length, clip.CurrentPosition);
        Assert.Equal(Turned, clip.BoneTransforms[5]);
    }

    [Fact]
    public void ClipIsReadFromTheFormatAgreedWithTheContentBuilder()
    {
        MemoryStream body = new MemoryStream();
        BinaryWriter w = new BinaryWriter(body);
        // Body of the XNB: a 7-bit count of one type reader, its name as a length-prefixed string
        // and version 0, and no shared resources. Then comes the object, tagged with index 1,
        // meaning the first reader.
        w.Write((byte)1);
        w.Write("CustomAvatarAnimation.CustomAvatarAnimationDataReader, TheNeverEndingGame");
        w.Write(0);
        w.Write((byte)0);
        w.Write((byte)1);
        // The clip data in the order the reader is expected to consume it: name, length in ticks,
        // keyframe count, then each key's bone, time ticks and 16 matrix floats. Last come the
        // expression keyframe count and, for the one here, only its time in ticks.
        w.Write("run");
        w.Write(TimeSpan.FromSeconds(2).Ticks);
        w.Write(1);
        w.Write(7);
        w.Write(TimeSpan.FromSeconds(0.5).Ticks);
        foreach (float f in Matrix.ToFloatArray(Turned * Lifted))
            w.Write(f);
        w.Write(1);
        w.Write(TimeSpan.FromSeconds(1).Ticks);

        string dir = Directory.CreateTempSubdirectory().FullName;
        using (BinaryWriter file = new BinaryWriter(File.Create(Path.Combine(dir, "run.xnb"))))
        {
            // The header holds the XNB magic and a platform letter, format version 5 and flags 0
            // (uncompressed), then the whole file size. That size counts these 6 bytes, the 4-byte
            // size itself and the body, hence 10 plus the body length.
            file.Write("XNBd\u0005\0".ToCharArray());
            file.Write(10 + (int)body.Length);
            file.Write(body.ToArray());
        }
        CustomAvatarAnimationData data = new ContentManager(new GameServiceContainer(), dir).Load<CustomAvatarAnimationData>("run");

        Assert.Equal("run", data.Name);
        Assert.Equal(TimeSpan.FromSeconds(2), data.Length);
        Keyframe key = Assert.Single(data.Keyframes);
        Assert.Equal(7, key.Bone);
        Assert.Equal(TimeSpan.FromSeconds(0.5), key.Time);
        Assert.Equal(Turned * Lifted, key.Transform);
        Assert.Equal(TimeSpan.FromSeconds(1), Assert.Single(data.ExpressionKeyframes).Time);
    }
}
