using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace TheNeverEndingGame
{
    /// <summary>
    /// Base of every particle system. The CPU only stores each particle's birth data (position,
    /// velocity, four random bytes and birth time) in a ring of vertices; the particle effect moves,
    /// sizes, turns and fades every particle on the GPU from that data, the current time and the
    /// ParticleSettings values.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        /// <summary>
        /// A retired particle waits this many draws before its slot is reused, so the GPU is done
        /// with its vertices.
        /// </summary>
        const int FreeAfterDraws = 3;

        static readonly Random random = new Random();

        static readonly Short2[] corners =
        {
            new Short2(-1, -1), new Short2(1, -1), new Short2(1, 1), new Short2(-1, 1)
        };

        ParticleSettings settings = new ParticleSettings();
        ContentManager content;

        Effect particleEffect;
        EffectParameter effectViewParameter;
        EffectParameter effectProjectionParameter;
        EffectParameter effectViewportScaleParameter;
        EffectParameter effectTimeParameter;

        ParticleVertex[] particles;
        int[] retiredAtDraw;
        DynamicVertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;

        /// <summary>
        /// One slot more than MaxParticles, because a full ring keeps one slot empty.
        /// </summary>
        int slots;

        // The ring, in order: [firstActive, firstNew) drawn, [firstNew, firstFree) added but not
        // yet uploaded, [firstFree, firstRetired) free, [firstRetired, firstActive) retired.
        int firstActiveParticle;
        int firstNewParticle;
        int firstFreeParticle;
        int firstRetiredParticle;

        float currentTime;
        int drawCounter;

        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        /// <summary>
        /// Sets the fields of a subclass's look; called once, before the buffers are sized.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);

        public override void Initialize()
        {
            InitializeSettings(settings);

            slots = settings.MaxParticles + 1;
            particles = new ParticleVertex[slots * 4];
            retiredAtDraw = new int[slots];

            base.Initialize();
        }

        protected override void LoadContent()
        {
            particleEffect = content.Load<Effect>("ParticleEffect").Clone();

            EffectParameterCollection parameters = particleEffect.Parameters;
            effectViewParameter = parameters["View"];
            effectProjectionParameter = parameters["Projection"];
            effectViewportScaleParameter = parameters["ViewportScale"];
            effectTimeParameter = parameters["CurrentTime"];

            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            parameters["Texture"].SetValue(content.Load<Texture2D>(settings.TextureName));

            vertexBuffer = new DynamicVertexBuffer(GraphicsDevice, ParticleVertex.VertexDeclaration,
                                                   slots * 4, BufferUsage.WriteOnly);

            // Two triangles per particle: corners 0-1-2 and 0-2-3.
            ushort[] indices = new ushort[slots * 6];
            for (int i = 0; i < slots; i++)
            {
                indices[i * 6 + 0] = (ushort)(i * 4 + 0);
                indices[i * 6 + 1] = (ushort)(i * 4 + 1);
                indices[i * 6 + 2] = (ushort)(i * 4 + 2);
                indices[i * 6 + 3] = (ushort)(i * 4 + 0);
                indices[i * 6 + 4] = (ushort)(i * 4 + 2);
                indices[i * 6 + 5] = (ushort)(i * 4 + 3);
            }
            indexBuffer = new IndexBuffer(GraphicsDevice, IndexElementSize.SixteenBits, indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices);
        }

        /// <summary>
        /// Advances the clock, retires particles older than Duration and frees those retired long
        /// enough ago. With nothing left to draw the clock starts again from zero.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            float duration = (float)settings.Duration.TotalSeconds;
            while (firstActiveParticle != firstNewParticle &&
                   currentTime - particles[firstActiveParticle * 4].Time >= duration)
            {
                retiredAtDraw[firstActiveParticle] = drawCounter;
                firstActiveParticle = (firstActiveParticle + 1) % slots;
            }

            while (firstRetiredParticle != firstActiveParticle &&
                   drawCounter - retiredAtDraw[firstRetiredParticle] >= FreeAfterDraws)
            {
                firstRetiredParticle = (firstRetiredParticle + 1) % slots;
            }

            if (firstActiveParticle == firstFreeParticle)
                currentTime = 0;

            base.Update(gameTime);
        }

        /// <summary>
        /// Uploads the particles added since the last draw and draws every live one.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            drawCounter++;

            if (firstActiveParticle == firstFreeParticle)
                return;

            if (firstNewParticle != firstFreeParticle)
                UploadNewParticles();

            GraphicsDevice device = GraphicsDevice;
            device.BlendState = settings.BlendState;
            device.DepthStencilState = DepthStencilState.DepthRead;

            effectViewportScaleParameter.SetValue(new Vector2(0.5f / device.Viewport.AspectRatio, -0.5f));
            effectTimeParameter.SetValue(currentTime);

            device.SetVertexBuffer(vertexBuffer);
            device.Indices = indexBuffer;

            foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
            {
                pass.Apply();

                if (firstActiveParticle < firstFreeParticle)
                {
                    DrawRange(firstActiveParticle, firstFreeParticle);
                }
                else
                {
                    // The live range wraps round the end of the ring.
                    DrawRange(firstActiveParticle, slots);
                    if (firstFreeParticle > 0)
                        DrawRange(0, firstFreeParticle);
                }
            }

            device.DepthStencilState = DepthStencilState.Default;

            base.Draw(gameTime);
        }

        /// <summary>
        /// Gives the effect the camera to draw from.
        /// </summary>
        public void SetCamera(Matrix view, Matrix projection)
        {
            effectViewParameter.SetValue(view);
            effectProjectionParameter.SetValue(projection);
        }

        /// <summary>
        /// Adds one particle at the current time. The emitter's velocity is scaled by
        /// EmitterVelocitySensitivity and a random horizontal and vertical speed is added. When the
        /// ring is full the particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            int nextFreeParticle = (firstFreeParticle + 1) % slots;
            if (nextFreeParticle == firstRetiredParticle)
                return;

            velocity *= settings.EmitterVelocitySensitivity;

            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity,
                                                       settings.MaxHorizontalVelocity,
                                                       (float)random.NextDouble());
            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;
            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);

            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity,
                                          settings.MaxVerticalVelocity,
                                          (float)random.NextDouble());

            Color randomValues = new Color((byte)random.Next(256), (byte)random.Next(256),
                                           (byte)random.Next(256), (byte)random.Next(256));

            for (int i = 0; i < 4; i++)
            {
                ParticleVertex vertex;
                vertex.Corner = corners[i];
                vertex.Position = position;
                vertex.Velocity = velocity;
                vertex.Random = randomValues;
                vertex.Time = currentTime;
                particles[firstFreeParticle * 4 + i] = vertex;
            }

            firstFreeParticle = nextFreeParticle;
        }

        void UploadNewParticles()
        {
            if (firstNewParticle < firstFreeParticle)
            {
                UploadRange(firstNewParticle, firstFreeParticle);
            }
            else
            {
                UploadRange(firstNewParticle, slots);
                if (firstFreeParticle > 0)
                    UploadRange(0, firstFreeParticle);
            }

            firstNewParticle = firstFreeParticle;
        }

        void UploadRange(int start, int end)
        {
            vertexBuffer.SetData(start * 4 * ParticleVertex.SizeInBytes, particles, start * 4,
                                 (end - start) * 4, ParticleVertex.SizeInBytes, SetDataOptions.NoOverwrite);
        }

        void DrawRange(int start, int end)
        {
            GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, start * 6, (end - start) * 2);
        }

        /// <summary>
        /// One corner of a particle's quad; the four corners differ only in Corner.
        /// </summary>
        struct ParticleVertex
        {
            public Short2 Corner;
            public Vector3 Position;
            public Vector3 Velocity;
            public Color Random;
            public float Time;

            public const int SizeInBytes = 36;

            public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
                new VertexElement(0, VertexElementFormat.Short2, VertexElementUsage.Position, 0),
                new VertexElement(4, VertexElementFormat.Vector3, VertexElementUsage.Position, 1),
                new VertexElement(16, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElement(28, VertexElementFormat.Color, VertexElementUsage.Color, 0),
                new VertexElement(32, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 0));
        }
    }
}
