using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace TheNeverEndingGame
{
    // Particle system for the soul-loot glow, bullet trails and the vampiric spiral.
    class PS_Soul : ParticleSystem
    {
        public PS_Soul(Game game, ContentManager content)
            : base(game, content)
        { }

        /// <summary>
        /// Half-second glows that stay where they are emitted, drift a little and shrink from
        /// size 2 to 3 down to 0.5.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            // Bullets add up to six particles a frame each; with a 0.5 s life 2000 particles
            // cover about ten bullets at 60 frames per second.
            settings.MaxParticles = 2000;

            settings.Duration = TimeSpan.FromSeconds(.5);

            settings.DurationRandomness = 0;

            // Small random speeds keep the glow near the point it was emitted from.
            settings.MinHorizontalVelocity = -.5f;
            settings.MaxHorizontalVelocity = .5f;

            settings.MinVerticalVelocity = -.5f;
            settings.MaxVerticalVelocity = .5f;

            settings.EndVelocity = 0;

            // A pale blue-white, so souls stand apart from the red systems.
            settings.MinColor = new Color(120, 160, 255, 200);
            settings.MaxColor = new Color(180, 220, 255, 255);

            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            settings.MinStartSize = 2;
            settings.MaxStartSize = 3;

            settings.MinEndSize = .5f;
            settings.MaxEndSize = .5f;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }
    }
}
