// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices (the Xbox system services): nobody
// is signed in, the Guide is never shown and the storage device selector picks the local disk at
// once. The component also stands in for a game pad: with none plugged in it attaches an SDL
// virtual controller and holds its Start button while Enter is down.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        const string SDL = "libSDL2-2.0.so.0";
        const int StartButton = 6;
        [DllImport(SDL)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        private IntPtr virtualPad = IntPtr.Zero;

        public GamerServicesComponent(Game game) : base(game)
        {
        }

        public override void Initialize()
        {
            if (!GamePad.GetState(PlayerIndex.One).IsConnected)
            {
                try
                {
                    int index = SDL_JoystickAttachVirtual(1, 6, 15, 0);
                    if (index >= 0) virtualPad = SDL_JoystickOpen(index);
                }
                catch (DllNotFoundException)
                {
                }
            }
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            if (virtualPad != IntPtr.Zero)
                SDL_JoystickSetVirtualButton(virtualPad, StartButton, (byte)(Keyboard.GetState().IsKeyDown(Keys.Enter) ? 1 : 0));
            base.Update(gameTime);
        }
    }

    public static class Guide
    {
        public static bool IsVisible { get { return false; } }

        private class Done : IAsyncResult
        {
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get { return null; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new Done { AsyncState = state };
            // Runs the callback before returning, so the selection is finished at once; XNA 3.1
            // showed a selector and called back only after it closed.
            if (callback != null) callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            // The result is ignored and each call gives a new device, where XNA 3.1 returns the
            // device chosen for that call.
            return new StorageDevice();
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }

    public class SignedInGamer
    {
        public bool IsSignedInToLive { get { return false; } }
        public string Gamertag { get { return ""; } }
    }

    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }

    public static class Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }
}
