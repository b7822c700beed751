// Stand-in for XNA 4.0's Xbox avatar renderer (kept in Microsoft.Xna.Framework.GamerServices), which
// MonoGame does not have. It has a plain 71-bone humanoid skeleton of its own and draws it as one
// small lit box per bone.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public interface IAvatarAnimation
    {
        ReadOnlyCollection<Matrix> BoneTransforms { get; }
        TimeSpan CurrentPosition { get; set; }
        AvatarExpression Expression { get; }
        TimeSpan Length { get; }
        void Update(TimeSpan elapsedAnimationTime, bool loop);
    }

    public struct AvatarExpression
    {
    }

    public enum AvatarAnimationPreset
    {
        Stand0, Stand1, Stand2, Stand3
    }

    public enum AvatarRendererState
    {
        Loading, Ready, Unavailable
    }

    /// <summary>
    /// A preset animation holds the bind pose: every bone stays at identity for its length.
    /// </summary>
    public class AvatarAnimation : IAvatarAnimation, IDisposable
    {
        private readonly Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
        private TimeSpan position;

        public AvatarAnimation(AvatarAnimationPreset preset)
        {
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
            BoneTransforms = new ReadOnlyCollection<Matrix>(bones);
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }
        public AvatarExpression Expression { get { return new AvatarExpression(); } }
        /// <summary>
        /// Every preset lasts a fixed one second in this stub, while XNA's preset animations each
        /// have their own length.
        /// </summary>
        public TimeSpan Length { get { return TimeSpan.FromSeconds(1); } }

        public TimeSpan CurrentPosition
        {
            get { return position; }
            set { position = value; }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            position += elapsedAnimationTime;
            if (position > Length)
                position = loop ? TimeSpan.FromTicks(position.Ticks % Length.Ticks) : Length;
        }

        public void Dispose()
        {
        }
    }

    public class AvatarDescription
    {
        public bool IsValid
        {
            get { return true; }
        }

        public static AvatarDescription CreateRandom()
        {
            // This returns a plain description with nothing chosen at random, unlike XNA, whose
            // CreateRandom builds a random avatar.
            return new AvatarDescription();
        }

        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            // The result holds a new description whatever gamer is passed, while XNA fetches that
            // gamer's own avatar asynchronously.
            return CompletedResult.Complete(callback, state, new AvatarDescription());
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return (AvatarDescription)((CompletedResult)result).Value;
        }
    }

    public class AvatarRenderer : IDisposable
    {
        public const int BoneCount = 71;

        // The stand-in's skeleton: feet at the origin, +Y up, facing +Z. Bones 0-16 are the body
        // (16 is the right wrist, which holds the pick); 17-70 are the small bones of the hands.
        private static readonly int[] parents = BuildParents();
        private static readonly Vector3[] offsets = BuildOffsets();
        private static readonly VertexPositionNormalTexture[] box = BuildBox();

        private readonly Matrix[] bindPose = new Matrix[BoneCount];
        private readonly Matrix[] world = new Matrix[BoneCount];
        private BasicEffect effect;

        public AvatarRenderer(AvatarDescription description)
        {
            for (int i = 0; i < BoneCount; i++)
                bindPose[i] = Matrix.CreateTranslation(offsets[i]);
            BindPose = new ReadOnlyCollection<Matrix>(bindPose);
            ParentBones = new ReadOnlyCollection<int>(parents);
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public ReadOnlyCollection<Matrix> BindPose { get; private set; }
        public ReadOnlyCollection<int> ParentBones { get; private set; }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 LightColor { get; set; }
        public Vector3 AmbientLightColor { get; set; }

        public AvatarRendererState State
        {
            // This is always Ready in this stub, while XNA's renderer reports Loading until the
            // avatar's data has loaded.
            get { return AvatarRendererState.Ready; }
        }

        /// <summary>
        /// Draws a box at every bone from the local bone transforms it is given; an all-zero matrix
        /// (bones not yet animated) counts as identity.
        /// </summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
            // The expression argument is ignored here, unlike XNA, which poses the avatar's face
            // from it.
            GraphicsDevice device = GamerServicesComponent.CurrentGame.GraphicsDevice;
            if (effect == null)
            {
                effect = new BasicEffect(device);
                effect.EnableDefaultLighting();
            }
            effect.View = View;
            effect.Projection = Projection;
            effect.AmbientLightColor = AmbientLightColor;
            effect.DirectionalLight0.DiffuseColor = LightColor;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullNone;
            for (int i = 0; i < BoneCount; i++)
            {
                Matrix local = bones[i] == new Matrix() ? Matrix.Identity : bones[i];
                world[i] = local * bindPose[i] * (parents[i] == -1 ? World : world[parents[i]]);
                float size = i == 12 ? 0.12f : (i < 17 ? 0.07f : 0.015f);
                effect.World = Matrix.CreateScale(size) * world[i];
                effect.CurrentTechnique.Passes[0].Apply();
                device.DrawUserPrimitives(PrimitiveType.TriangleList, box, 0, 12);
            }
            device.RasterizerState = RasterizerState.CullCounterClockwise;
        }

        public void Dispose()
        {
            if (effect != null)
                effect.Dispose();
        }

        private static int[] BuildParents()
        {
            int[] p = { -1, 0, 0, 0, 1, 2, 3, 4, 4, 4, 5, 6, 7, 8, 9, 13, 14 };
            int[] all = new int[BoneCount];
            for (int i = 0; i < BoneCount; i++)
                all[i] = i < p.Length ? p[i] : (i < 44 ? 15 : 16);
            return all;
        }

        private static Vector3[] BuildOffsets()
        {
            Vector3[] o =
            {
                new Vector3(0, 0.95f, 0), new Vector3(0, 0.12f, 0), new Vector3(0.1f, -0.05f, 0), new Vector3(-0.1f, -0.05f, 0),
                new Vector3(0, 0.25f, 0), new Vector3(0, -0.42f, 0), new Vector3(0, -0.42f, 0), new Vector3(0, 0.2f, 0),
                new Vector3(0.18f, 0.15f, 0), new Vector3(-0.18f, 0.15f, 0), new Vector3(0, -0.4f, 0), new Vector3(0, -0.4f, 0),
                new Vector3(0, 0.12f, 0), new Vector3(0, -0.28f, 0), new Vector3(0, -0.28f, 0), new Vector3(0, -0.25f, 0),
                new Vector3(0, -0.25f, 0)
            };
            Vector3[] all = new Vector3[BoneCount];
            for (int i = 0; i < BoneCount; i++)
                all[i] = i < o.Length ? o[i] : new Vector3(0, -0.06f, 0);
            return all;
        }

        private static VertexPositionNormalTexture[] BuildBox()
        {
            List<VertexPositionNormalTexture> v = new List<VertexPositionNormalTexture>();
            Vector3[] normals = { Vector3.Right, Vector3.Left, Vector3.Up, Vector3.Down, Vector3.Backward, Vector3.Forward };
            foreach (Vector3 n in normals)
            {
                Vector3 a = new Vector3(n.Y, n.Z, n.X);
                Vector3 b = Vector3.Cross(n, a);
                Vector3[] c = { n - a - b, n + a - b, n + a + b, n - a + b };
                int[] order = { 0, 1, 2, 0, 2, 3 };
                foreach (int k in order)
                    v.Add(new VertexPositionNormalTexture(c[k], n, Vector2.Zero));
            }
            return v.ToArray();
        }
    }
}
