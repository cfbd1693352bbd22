// Stand-in for the sign-in and cloud save plug-in (GooglePlayGames): no server is reached. Sign-in
// answers as `signInSucceeds` says (yes by default); saved games stay on this machine, in the
// SavedGames folder under Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        /// <summary>What the device's account answers to a sign-in.</summary>
        public static bool signInSucceeds = true;

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        readonly LocalUser user = new LocalUser();
        public ILocalUser localUser => user;
        public SavedGameClient SavedGame { get; } = new SavedGameClient();
        public bool IsAuthenticated() => user.authenticated;
        public void SignOut() { user.authenticated = false; }

        class LocalUser : ILocalUser
        {
            public bool authenticated;
            public void Authenticate(Action<bool> callback)
            {
                authenticated = signInSucceeds;
                callback?.Invoke(authenticated);
            }
        }
    }

    // Saved games of the signed-in player, kept as files on this machine.
    public class SavedGameClient
    {
        static string PathOf(string name) => Path.Combine(Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "SavedGames")).FullName, name + ".bin");

        public void Save(string name, string description, byte[] data, Action<bool> done)
        {
            if (!PlayGamesPlatform.Instance.IsAuthenticated()) { done?.Invoke(false); return; }
            File.WriteAllBytes(PathOf(name), data);
            done?.Invoke(true);
        }

        public void Load(string name, Action<bool, byte[]> done)
        {
            bool ok = PlayGamesPlatform.Instance.IsAuthenticated() && File.Exists(PathOf(name));
            done?.Invoke(ok, ok ? File.ReadAllBytes(PathOf(name)) : null);
        }
    }
}
