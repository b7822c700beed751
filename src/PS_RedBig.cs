/*
 * Sets up a particle effect by overriding InitializeSettings: smoke-textured particles live one
 * second and start with random velocities between -10 and 10 horizontally and vertically. They
 * shrink from size 5–7 to nothing and are drawn with additive blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace TheNeverEndingGame
{
    // Particle system explosion effect.
    class PS_RedBig : ParticleSystem
    {
        public PS_RedBig(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(1);

            // Zero randomness keeps every particle's lifetime at the full second.
            settings.DurationRandomness = 0;
            settings.MinHorizontalVelocity = -10;
            settings.MaxHorizontalVelocity = 10;

            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 10;

            settings.EndVelocity = 0;

            // Additive blending means these dark, low colour values add only a faint warm tint.
            settings.MinColor = new Color(.15f, .12f, .1f, 1);
            settings.MaxColor = new Color(.25f, .20f, .15f, 1);

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 5;
            settings.MaxStartSize = 7;

            // End sizes of 0 make each particle shrink away over its lifetime.
            settings.MinEndSize = 0;
            settings.MaxEndSize = 0;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }
    }
}
