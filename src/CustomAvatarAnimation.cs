using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// One bone's local transform from Time on.
    /// </summary>
    public struct Keyframe
    {
        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;
    }

    /// <summary>
    /// The face the avatar shows from Time on.
    /// </summary>
    public struct ExpressionKeyframe
    {
        public TimeSpan Time;
        public AvatarExpression Expression;
    }

    /// <summary>
    /// A custom avatar clip as loaded from content; keyframes are sorted by Time.
    /// </summary>
    public class CustomAvatarAnimationData
    {
        public string Name;
        public TimeSpan Length;
        public List<Keyframe> Keyframes = new List<Keyframe>();
        public List<ExpressionKeyframe> ExpressionKeyframes = new List<ExpressionKeyframe>();
    }

    /// <summary>
    /// Reads a clip: Name, Length in ticks, the keyframes (bone, time in ticks, matrix) and the
    /// expression keyframes (time in ticks; the expression itself is not stored).
    /// </summary>
    public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
    {
        protected override CustomAvatarAnimationData Read(ContentReader input, CustomAvatarAnimationData existingInstance)
        {
            CustomAvatarAnimationData data = new CustomAvatarAnimationData();
            data.Name = input.ReadString();
            data.Length = TimeSpan.FromTicks(input.ReadInt64());

            int count = input.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Keyframe keyframe;
                keyframe.Bone = input.ReadInt32();
                keyframe.Time = TimeSpan.FromTicks(input.ReadInt64());
                keyframe.Transform = input.ReadMatrix();
                data.Keyframes.Add(keyframe);
            }

            count = input.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ExpressionKeyframe keyframe;
                keyframe.Time = TimeSpan.FromTicks(input.ReadInt64());
                keyframe.Expression = new AvatarExpression();
                data.ExpressionKeyframes.Add(keyframe);
            }

            return data;
        }
    }

    /// <summary>
    /// Plays a custom clip on the avatar's 71 bones. Each keyframe sets its bone from its time
    /// on (no interpolation); bones no keyframe has reached stay at identity.
    /// </summary>
    public class CustomAvatarAnimationPlayer : IAvatarAnimation
    {
        TimeSpan length;
        List<Keyframe> keyframes;
        List<ExpressionKeyframe> expressionKeyframes;

        Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
        ReadOnlyCollection<Matrix> boneTransforms;
        AvatarExpression expression;

        TimeSpan currentPosition;
        int nextKeyframe;
        int nextExpressionKeyframe;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes,
                                           List<ExpressionKeyframe> expressionKeyframes)
        {
            this.length = length;
            this.keyframes = keyframes;
            this.expressionKeyframes = expressionKeyframes;
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
            Rewind();
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return expression; }
        }

        public TimeSpan Length
        {
            get { return length; }
        }

        /// <summary>
        /// Setting the position rebuilds the pose from the start of the clip up to that time.
        /// </summary>
        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set
            {
                currentPosition = value;
                Rewind();
                ApplyKeyframes();
            }
        }

        /// <summary>
        /// Moves the clip on. Past its end it wraps round when looping and otherwise stays at
        /// exactly Length.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentPosition += elapsedAnimationTime;

            if (currentPosition > length)
            {
                if (loop && length > TimeSpan.Zero)
                {
                    currentPosition = TimeSpan.FromTicks(currentPosition.Ticks % length.Ticks);
                    Rewind();
                }
                else
                {
                    currentPosition = length;
                }
            }

            ApplyKeyframes();
        }

        void Rewind()
        {
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
            expression = new AvatarExpression();
            nextKeyframe = 0;
            nextExpressionKeyframe = 0;
        }

        void ApplyKeyframes()
        {
            while (nextKeyframe < keyframes.Count && keyframes[nextKeyframe].Time <= currentPosition)
            {
                bones[keyframes[nextKeyframe].Bone] = keyframes[nextKeyframe].Transform;
                nextKeyframe++;
            }

            while (nextExpressionKeyframe < expressionKeyframes.Count &&
                   expressionKeyframes[nextExpressionKeyframe].Time <= currentPosition)
            {
                expression = expressionKeyframes[nextExpressionKeyframe].Expression;
                nextExpressionKeyframe++;
            }
        }
    }
}
