/*
 * Configures a particle system that draws a smoke plume with the "smoke" texture, using at most
 * 200 particles at once. Each particle lives 4 seconds, drifts under a downward gravity of 20
 * units, and grows from size 7 to between 70 and 140 while tinted from light gray to white.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheNeverEndingGame
{
    class SmokePlumeParticleSystem : ParticleSystem
    {


        public SmokePlumeParticleSystem(Game game, Microsoft.Xna.Framework.Content.ContentManager content) : base(game, content)
        {
        }


        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(4);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 50;

            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 50;

            settings.Gravity = new Vector3(0, -20, 0);

            // An end velocity of 0 leaves particles with no remaining speed at the end of their
            // 4-second life.
            settings.EndVelocity = 0;




            settings.MinColor = Color.LightGray;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            // All particles start at the same size, 7, and differ only in their end size, so the
            // plume spreads unevenly as it rises.
            settings.MinStartSize = 7;
            settings.MaxStartSize = 7;

            settings.MinEndSize = 70;
            settings.MaxEndSize = 140;
        }
    }
}
