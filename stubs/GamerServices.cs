// Stand-in for XNA 4.0's Xbox sign-in and marketplace services (Microsoft.Xna.Framework.GamerServices),
// which MonoGame does not have. Every pad has a local signed-in gamer, so saving works; the copy is
// always an unpaid trial copy and the marketplace buys nothing.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("TheNeverEndingGame.Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// Always true: this stand-in sells nothing. Only a test's own call may set it.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// No marketplace can be reached here, so nothing is bought.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamerCollection
    {
        private readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                if (gamers[(int)index] == null)
                    gamers[(int)index] = new SignedInGamer(index);
                return gamers[(int)index];
            }
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public class SignedInGamer : Gamer
    {
        private readonly GamerPrivileges privileges = new GamerPrivileges();

        public SignedInGamer(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public GamerPrivileges Privileges
        {
            get { return privileges; }
        }

        public static event EventHandler<SignedInEventArgs> SignedIn;

        internal static void RaiseSignedIn(SignedInGamer gamer)
        {
            if (SignedIn != null)
                SignedIn(null, new SignedInEventArgs(gamer));
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// Signs in the gamer on pad One once, on its first update. It also keeps the game so the avatar
    /// stand-in can reach the GraphicsDevice.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        internal static Game CurrentGame;
        private bool signedIn = false;

        public GamerServicesComponent(Game game)
            : base(game)
        {
            CurrentGame = game;
        }

        public override void Update(GameTime gameTime)
        {
            if (!signedIn)
            {
                signedIn = true;
                SignedInGamer.RaiseSignedIn(Gamer.SignedInGamers[PlayerIndex.One]);
            }
            base.Update(gameTime);
        }
    }
}
