#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using CustomAvatarAnimation;

using Microsoft.Xna.Framework.Input.Touch;
using System.Linq;
#endregion
namespace TheNeverEndingGame
{
    /// <summary>
    /// Spreads particles evenly in time along the path the emitter moved, and carries the unused
    /// fraction of an interval from one frame to the next.
    /// </summary>
    public class ParticleEmitter
    {
        ParticleSystem particleSystem;
        float timeBetweenParticles;

        Vector3 previousPosition;
        float timeLeftOver;

        public ParticleEmitter(ParticleSystem particleSystem,
                               float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;

            // A rate of zero makes the interval infinite in float arithmetic, so no particle is
            // ever emitted.
            this.timeBetweenParticles = 1.0f / particlesPerSecond;
            this.previousPosition = initialPosition;
        }


        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A zero-length frame would divide by zero below. It emits nothing, but
            // previousPosition still moves, so that jump never counts as velocity.
            if (elapsedTime > 0)
            {
                // Work out the direction and speed the emitter has been moving.
                // We use this to modify the velocities of the newly
                // created particles, so that when you wave a flaming
                // torch around, the flames get blown in the
                // correct direction.
                Vector3 velocity = (newPosition - previousPosition) / elapsedTime;

                // Example: 60 per second gives an interval of about 0.0167. With 0.01 left over
                // and 0.05 elapsed, three particles are born at mu 0.13, 0.47 and 0.8, and 0.01
                // carries over.
                float timeToSpend = timeLeftOver + elapsedTime;
                float currentTime = -timeLeftOver;

                // Counter for looping over the time interval.
                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    // Compute the position where this particle should be
                    // born. This is a
                    // subtle point: we know that our particles are being
                    // emitted at a
                    // fixed frequency, but if the emitter is moving, we want
                    // to space the
                    // individual particles out along the whole length of the
                    // emitter's
                    // path. In order to do this, we use our element from
                    // zero to one to
                    // interpolate between the previous and current emitter
                    // position.
                    float mu = currentTime / elapsedTime;

                    Vector3 position = Vector3.Lerp(previousPosition, newPosition,
                                                    mu);

                    particleSystem.AddParticle(position, velocity);
                }

                timeLeftOver = timeToSpend;
            }

            previousPosition = newPosition;
        }
    }
}
