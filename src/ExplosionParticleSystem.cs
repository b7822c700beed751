/*
 * Configures brief red flashes for explosions, and the ParticleSystem base uses these settings to
 * spawn and draw them.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using CustomAvatarAnimation;

using Microsoft.Xna.Framework.Input.Touch;
#endregion


namespace TheNeverEndingGame
{
    internal class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 1000;


            // Each flash lasts a quarter second, far shorter than the four-second smoke.
            settings.Duration = TimeSpan.FromSeconds(.25);

            settings.DurationRandomness = 5;

            // All random velocity ranges and EndVelocity are zero, so these settings give
            // particles no motion of their own.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            settings.EndVelocity = 0;

            settings.MinColor = Color.Red;
            settings.MaxColor = Color.Red;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // Size starts at 2 and shrinks to 0, so a flash fades by shrinking away.
            settings.MinStartSize = 2;
            settings.MaxStartSize = 2;
            settings.MinEndSize = 0;
            settings.MaxEndSize = 0;

            // Additive blending adds the red to whatever is behind, so overlapping flashes
            // brighten each other.
            settings.BlendState = BlendState.Additive;
        }
    }
}
