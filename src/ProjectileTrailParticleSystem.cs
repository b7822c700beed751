/*
 * Sets up a short-lived trail particle system on the ParticleSystem base. Each particle is a smoke
 * sprite with a fixed bluish tint and no random starting velocity. It lives exactly half a second,
 * spins at a random rate and shrinks from size 3 to 1, drawn with additive blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TheNeverEndingGame
{
    // This is just a tiny customization of the normal particle system base class.

    class ProjectileTrailParticleSystem : ParticleSystem
    {
        public ProjectileTrailParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 500;

            settings.Duration = TimeSpan.FromSeconds(.5);

            settings.DurationRandomness = 0;

            // Zero bounds on both axes give particles no random velocity of their own, so they do
            // not spread out from where they are emitted.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            // Nor do they take the emitter's velocity.
            settings.EmitterVelocitySensitivity = 0;


            // Equal min and max fix every particle at one tint with alpha 225 instead of picking a
            // random color between them.
            settings.MinColor = new Color(175, 175, 255, 225);
            settings.MaxColor = new Color(175, 175, 255, 225);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            // Equal bounds mean every particle starts at exactly 3 and ends at exactly 1, with no
            // per-particle variation.
            settings.MinStartSize = 3;
            settings.MaxStartSize = 3;
            settings.MinEndSize = 1;
            settings.MaxEndSize = 1;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }
    }
}
