/*
 * Configures the slow, growing smoke of an explosion, with MaxParticles at 200 and a four-second
 * life per puff.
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
    internal class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(4.0);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 50;

            // The vertical range runs from -10 to 50, so some puffs start moving downward before
            // the reversed gravity lifts them.
            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 50;

            // Set gravity upside down, so the smoke will float upward.
            settings.Gravity = new Vector3(0, -20, 0);
            settings.EndVelocity = 0;

            settings.MinColor = Color.LightGray;
            settings.MaxColor = Color.White;


            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            // Puffs start at size 7 and grow to between 70 and 140, ten to twenty times their
            // start.
            settings.MinStartSize = 7;
            settings.MaxStartSize = 7;
            settings.MinEndSize = 70;
            // BlendState is left at the ParticleSettings default, NonPremultiplied, unlike the
            // additive flash.
            settings.MaxEndSize = 140;
        }
    }
}
