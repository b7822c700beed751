using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TheNeverEndingGame
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1Back : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// This fixed array holds 100 instances, which sets how many copies are drawn each frame.
        /// </summary>
        Matrix[] instanceTransforms = new Matrix[100];

        Model instancedModel;
        Matrix[] instancedModelBones;

        DynamicVertexBuffer instanceVertexBuffer;
        SpriteFont spriteFont;

        float moveSmall = 0;

        // All the instances need to share the same VertexDeclaration object,
        // which describes the layout of our instance data.
       
        static VertexDeclaration instanceVertexDeclaration = new VertexDeclaration
        (
            // This declaration includes four Rows.
            new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0),
            new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 1),
            new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 2),
            new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3)
        );

        public Game1Back()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
            spriteFont = Content.Load<SpriteFont>("Font");
            instancedModel = Content.Load<Model>("Cats");
            instancedModelBones = new Matrix[instancedModel.Bones.Count];
            // Absolute bone transforms are cached once, because the model's bones do not change
            // afterwards.
            instancedModel.CopyAbsoluteBoneTransformsTo(instancedModelBones);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = graphics.GraphicsDevice;

            device.Clear(Color.CornflowerBlue);

            Matrix view = Matrix.CreateLookAt(new Vector3(0, 0, 15),
                                      Vector3.Zero, Vector3.Up);

            // Compute camera matrices.
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45),
                                               device.Viewport.AspectRatio, 1, 100);

            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;

            int count = 0;

            foreach (Matrix instance in instanceTransforms)
            {
                // moveSmall advances once per instance, not per frame: 100 instances add .01 each
                // frame. This spreads the copies along a circle of radius 100 units before
                // scaling. It wraps after one turn (9 * moveSmall = 2 Pi), so it stays small enough
                // for the step to count.
                moveSmall += .0001f;
                if (moveSmall > MathHelper.TwoPi / 9) moveSmall -= MathHelper.TwoPi / 9;
                // Translation is applied before the scale, so the radius-100 circle shrinks to 2.5
                // world units.
                instanceTransforms[count] = Matrix.Identity * Matrix.CreateTranslation(new Vector3((float)System.Math.Cos(moveSmall * 9) * 100, (float)System.Math.Sin(moveSmall * 9) * 100, 0)) * Matrix.CreateScale(.025f);

                count++;
            }

            DrawModelHardwareInstancing(instancedModel, instancedModelBones,
                                            instanceTransforms, view, projection);

            base.Draw(gameTime);
        }

        void DrawModelHardwareInstancing(Model model, Matrix[] modelBones, Matrix[] instances, Matrix view, Matrix projection)
        {
            // Skipping an empty batch avoids creating a zero-size vertex buffer.
            if (instances.Length == 0)
                return;

            // If we have more instances than room in our vertex buffer, grow it to the neccessary size.
            if ((instanceVertexBuffer == null) || (instances.Length > instanceVertexBuffer.VertexCount))
            {
                if (instanceVertexBuffer != null)
                    instanceVertexBuffer.Dispose();

                // The buffer only grows, never shrinks; the old one is disposed first so that GPU
                // memory is released.
                instanceVertexBuffer = new DynamicVertexBuffer(GraphicsDevice, instanceVertexDeclaration, instances.Length, BufferUsage.WriteOnly);
            }

            // Transfer the latest instance transform matrices into the instanceVertexBuffer.
            instanceVertexBuffer.SetData(instances, 0, instances.Length, SetDataOptions.Discard);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // Tell the GPU to read from both the model vertex buffer plus our instanceVertexBuffer.
                    GraphicsDevice.SetVertexBuffers(
                        new VertexBufferBinding(meshPart.VertexBuffer, meshPart.VertexOffset, 0),
                        new VertexBufferBinding(instanceVertexBuffer, 0, 1)
                    );

                    GraphicsDevice.Indices = meshPart.IndexBuffer;

                    Effect effect = meshPart.Effect;

                    // Set the technique.
                    effect.CurrentTechnique = effect.Techniques["HardwareInstancing"];

                    // Set shader parameters.
                    effect.Parameters["World"].SetValue(modelBones[mesh.ParentBone.Index]);
                    effect.Parameters["View"].SetValue(view);
                    effect.Parameters["Projection"].SetValue(projection);

                    // Draw all the instance copies in a single call.
                    foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                    {
                        pass.Apply();

                        GraphicsDevice.DrawInstancedPrimitives(
                            PrimitiveType.TriangleList,
                            0,
                            0,
                            meshPart.NumVertices,
                            meshPart.StartIndex,
                            meshPart.PrimitiveCount,
                            instances.Length
                        );
                    }
                }
            }
        }
    }
}
