/*
 * Default particle parameters, which each ParticleSystem subclass adjusts in InitializeSettings
 * while the rest keep these values.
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
    public class ParticleSettings
    {
        /// <summary>
        /// Null by default; every particle system sets it.
        /// </summary>
        public string TextureName = null;

        public int MaxParticles = 100;

        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        public float DurationRandomness = 0;

        /// <summary>
        /// Neither explosion system sets this, so both keep 1.
        /// </summary>
        public float EmitterVelocitySensitivity = 1;

        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;

        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        /// <summary>
        /// The flash keeps zero gravity, while the smoke sets its own.
        /// </summary>
        public Vector3 Gravity = Vector3.Zero;

        public float EndVelocity = 1;

        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        /// <summary>
        /// Both explosion systems override all four sizes, so these 100 defaults reach neither.
        /// </summary>
        public float MinStartSize = 100;
        public float MaxStartSize = 100;
        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        /// <summary>
        /// The smoke keeps this default, while the flash switches to additive.
        /// </summary>
        public BlendState BlendState = BlendState.NonPremultiplied;
    }
}
