using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TheNeverEndingGame
{
    // This is just a tiny customization of the normal particle system base class.

    class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        // some values changed to make particles slower and last longer
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";

            // At most 2000 fire particles can be live at once; with each living 0.75 s, that
            // allows roughly 2666 spawns per second before new ones are dropped or recycled by the
            // base class.
            settings.MaxParticles = 2000;

            settings.Duration = TimeSpan.FromSeconds(.75);

            // Zero randomness means every flame particle lives exactly 0.75 s.
            settings.DurationRandomness = 0;

            settings.MinHorizontalVelocity = -.5f;
            settings.MaxHorizontalVelocity = .5f;

            settings.MinVerticalVelocity = -.5f;
            settings.MaxVerticalVelocity = .5f;

            // Set gravity upside down, so the flames will 'fall' upward.
            settings.Gravity = new Vector3(0, 15, 0);

            // Min and max are equal, so every flame gets the same tint; alpha 100 keeps each
            // sprite faint so overlapping additive sprites build up brightness gradually.
            settings.MinColor = new Color(255, 255, 255, 100);
            settings.MaxColor = new Color(255, 255, 255, 100);

            // Start and end sizes are fixed, so each particle shrinks from 5 to 1 over its life
            // with no variation.
            settings.MinStartSize = 5;
            settings.MaxStartSize = 5;

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinEndSize = 1;
            settings.MaxEndSize = 1;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }
    }
}
