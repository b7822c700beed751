using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace TheNeverEndingGame
{
    // Particle system for enemy trails and enemy death explosions.
    class PS_RedVeryBig : ParticleSystem
    {
        public PS_RedVeryBig(Game game, ContentManager content)
            : base(game, content)
        { }

        /// <summary>
        /// A larger, redder PS_RedBig: one-second puffs that spread up to 10 units in any
        /// direction and shrink from size 10 to 14 down to 0.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            // Each nearby enemy adds two particles a frame, so with a 1 s life 4000 particles
            // cover about 30 enemies at 60 frames per second.
            settings.MaxParticles = 4000;

            settings.Duration = TimeSpan.FromSeconds(1);

            settings.DurationRandomness = 0;
            settings.MinHorizontalVelocity = -10;
            settings.MaxHorizontalVelocity = 10;

            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 10;

            settings.EndVelocity = 0;

            // Red is well above green and blue, so the additive glow reads as blood red.
            settings.MinColor = new Color(.25f, .05f, .05f, 1);
            settings.MaxColor = new Color(.40f, .08f, .06f, 1);

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 10;
            settings.MaxStartSize = 14;

            settings.MinEndSize = 0;
            settings.MaxEndSize = 0;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }
    }
}
