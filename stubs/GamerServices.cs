// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (trial mode, sign-in, marketplace),
// which MonoGame does not have. It is not a rebuild of those services: the game runs as an
// unpaid trial, nobody signs in and nothing is bought. Only a test's own code sets
// Guide.IsTrialMode or puts a gamer into SignedInGamer.SignedInGamers.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        /// <summary>
        /// The game is unpaid: nothing in the game, its start or its settings changes this.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        /// <summary>
        /// There is no guide to show here.
        /// </summary>
        public static bool IsVisible { get { return false; } }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; set; }
    }

    public class SignedInGamer
    {
        public PlayerIndex PlayerIndex { get; set; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();

        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal static void OnSignedIn(SignedInGamer gamer)
        {
            SignedIn?.Invoke(null, new SignedInEventArgs(gamer));
        }

        internal static void OnSignedOut(SignedInGamer gamer)
        {
            SignedOut?.Invoke(null, new SignedOutEventArgs(gamer));
        }
    }

    /// <summary>
    /// The gamer signed in on each controller, null where nobody is. Putting a gamer in a slot
    /// signs it in on that controller; replacing it signs the old one out.
    /// </summary>
    public class SignedInGamerCollection
    {
        private readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
            set
            {
                SignedInGamer old = gamers[(int)index];
                gamers[(int)index] = value;
                if (old != null)
                {
                    SignedInGamer.OnSignedOut(old);
                }
                if (value != null)
                {
                    value.PlayerIndex = index;
                    SignedInGamer.OnSignedIn(value);
                }
            }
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

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }
}
