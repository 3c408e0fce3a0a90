// Stand-in for the Xbox 360's gamer services (Guide, Gamer, GamerServicesComponent). The guide,
// sign-in and marketplace are not rebuilt. The game is unpaid: IsTrialMode is always true, whatever
// SimulateTrialMode is set to. Nobody is signed in, ShowSignIn and ShowMarketplace change nothing, a
// message box writes its title, text and buttons to the console and comes back dismissed (null), and
// the storage device selector picks the one device at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Error
    }

    public static class Guide
    {
        public static bool IsVisible
        {
            get { return false; }
        }

        public static bool IsTrialMode
        {
            get { return true; }
        }

        public static bool SimulateTrialMode { get; set; }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + " " + text + " [" + string.Join("] [", buttons) + "]");
            return completed(callback);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return null;
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return completed(callback);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        static IAsyncResult completed(AsyncCallback callback)
        {
            IAsyncResult result = Task.CompletedTask;
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }
    }

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
