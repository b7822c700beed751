/*
 * Configures a particle system on the ParticleSystem base in which every particle is red, has zero
 * random horizontal and vertical velocity, lives exactly one second, spins, and shrinks from size
 * 2 to nothing under additive blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TheNeverEndingGame
{
    class PS_RedMatrix: ParticleSystem
    {
        public PS_RedMatrix(Game game, ContentManager content)
            : base(game, content)
        { }

        // some values changed to make particles slower and last longer
        protected override void InitializeSettings(ParticleSettings settings)
        {

            settings.TextureName = "explosionE";

            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(1f);

            // Zero randomness keeps every particle's life at exactly the one second set above.
            settings.DurationRandomness = 0;

            settings.MinHorizontalVelocity = 0.0f;
            settings.MaxHorizontalVelocity = 0.0f;

            settings.MinVerticalVelocity = 0.0f;
            settings.MaxVerticalVelocity = 0.0f;

            // With the start velocities also zero, particles get no velocity from these settings
            // at either end of their life.
            settings.EndVelocity = 0;

            settings.MinColor = Color.Red;
            settings.MaxColor = Color.Red;

            settings.MinRotateSpeed = -3;
            settings.MaxRotateSpeed = 3;

            settings.MinStartSize = 2;
            settings.MaxStartSize = 2;

            // An end size of 0 shrinks each particle from size 2 until it vanishes when its life
            // runs out.
            settings.MinEndSize = 0;
            settings.MaxEndSize = 0;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }
    }
}
