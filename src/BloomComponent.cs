using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheNeverEndingGame
{
    /// <summary>
    /// Makes bright parts of the scene glow. BeginDraw sends the scene to a render target; Draw
    /// extracts the bright pixels, blurs them at half size and adds them back over the scene in
    /// the back buffer.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        const int SampleCount = 15;

        SpriteBatch spriteBatch;

        Effect bloomExtractEffect;
        Effect bloomCombineEffect;
        Effect gaussianBlurEffect;

        RenderTarget2D sceneRenderTarget;
        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;

        public BloomSettings Settings { get; set; }

        public BloomComponent(Game game)
            : base(game)
        {
            Settings = BloomSettings.PresetSettings[0];
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            bloomExtractEffect = Game.Content.Load<Effect>("BloomExtract");
            bloomCombineEffect = Game.Content.Load<Effect>("BloomCombine");
            gaussianBlurEffect = Game.Content.Load<Effect>("GaussianBlur");

            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;

            // The scene is 3D, so its target needs a depth buffer like the back buffer's.
            sceneRenderTarget = new RenderTarget2D(GraphicsDevice, width, height, false,
                                                   pp.BackBufferFormat, pp.DepthStencilFormat,
                                                   pp.MultiSampleCount, RenderTargetUsage.DiscardContents);

            width /= 2;
            height /= 2;
            renderTarget1 = new RenderTarget2D(GraphicsDevice, width, height, false, pp.BackBufferFormat, DepthFormat.None);
            renderTarget2 = new RenderTarget2D(GraphicsDevice, width, height, false, pp.BackBufferFormat, DepthFormat.None);
        }

        /// <summary>
        /// Called first in the game's Draw, so everything drawn before Draw goes to the scene
        /// target.
        /// </summary>
        public void BeginDraw()
        {
            if (Visible)
                GraphicsDevice.SetRenderTarget(sceneRenderTarget);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.SamplerStates[1] = SamplerState.LinearClamp;

            // Keep only the pixels brighter than the threshold.
            bloomExtractEffect.Parameters["BloomThreshold"].SetValue(Settings.BloomThreshold);
            DrawFullscreenQuad(sceneRenderTarget, renderTarget1, bloomExtractEffect);

            // Blur them horizontally, then vertically.
            SetBlurEffectParameters(1.0f / renderTarget1.Width, 0);
            DrawFullscreenQuad(renderTarget1, renderTarget2, gaussianBlurEffect);

            SetBlurEffectParameters(0, 1.0f / renderTarget1.Height);
            DrawFullscreenQuad(renderTarget2, renderTarget1, gaussianBlurEffect);

            // Mix the glow with the scene into the back buffer.
            GraphicsDevice.SetRenderTarget(null);

            EffectParameterCollection parameters = bloomCombineEffect.Parameters;
            parameters["BloomIntensity"].SetValue(Settings.BloomIntensity);
            parameters["BaseIntensity"].SetValue(Settings.BaseIntensity);
            parameters["BloomSaturation"].SetValue(Settings.BloomSaturation);
            parameters["BaseSaturation"].SetValue(Settings.BaseSaturation);
            parameters["BaseTexture"].SetValue(sceneRenderTarget);

            Viewport viewport = GraphicsDevice.Viewport;
            DrawFullscreenQuad(renderTarget1, viewport.Width, viewport.Height, bloomCombineEffect);

            // The game draws the crosshair in 3D and the HUD after this, straight to the back
            // buffer.
            GraphicsDevice.Clear(ClearOptions.DepthBuffer, Color.Black, 1, 0);
        }

        void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect)
        {
            GraphicsDevice.SetRenderTarget(renderTarget);
            DrawFullscreenQuad(texture, renderTarget.Width, renderTarget.Height, effect);
        }

        void DrawFullscreenQuad(Texture2D texture, int width, int height, Effect effect)
        {
            spriteBatch.Begin(0, BlendState.Opaque, null, null, null, effect);
            spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Fills the blur's 15 taps: the centre, then pairs either side at 1.5, 3.5, 5.5 ...
        /// texels (each tap sits between two texels, so linear filtering reads both), weighted by
        /// a Gaussian of BlurAmount and normalised to sum to one.
        /// </summary>
        void SetBlurEffectParameters(float dx, float dy)
        {
            float[] weights = new float[SampleCount];
            Vector2[] offsets = new Vector2[SampleCount];

            weights[0] = Gaussian(0);
            offsets[0] = Vector2.Zero;
            float totalWeight = weights[0];

            for (int i = 0; i < SampleCount / 2; i++)
            {
                float weight = Gaussian(i + 1);
                weights[i * 2 + 1] = weight;
                weights[i * 2 + 2] = weight;
                totalWeight += weight * 2;

                Vector2 offset = new Vector2(dx, dy) * (i * 2 + 1.5f);
                offsets[i * 2 + 1] = offset;
                offsets[i * 2 + 2] = -offset;
            }

            for (int i = 0; i < SampleCount; i++)
                weights[i] /= totalWeight;

            gaussianBlurEffect.Parameters["SampleWeights"].SetValue(weights);
            gaussianBlurEffect.Parameters["SampleOffsets"].SetValue(offsets);
        }

        float Gaussian(float n)
        {
            float theta = Settings.BlurAmount;
            return (float)Math.Exp(-(n * n) / (2 * theta * theta));
        }
    }
}
