// Stand-in for the Android permission plug-in (UniAndroidPermission): the device's answer. Nothing
// is granted at first; a request is answered as `answer` says (the user allows by default), and what
// is granted is kept in the data folder, as the device keeps it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public enum AndroidPermission
{
    WRITE_EXTERNAL_STORAGE,
}

public static class UniAndroidPermission
{
    public enum Answer { Allow, Deny, DenyAndNeverAskAgain }

    /// <summary>What the user of this device answers to the next requests.</summary>
    public static Answer answer = Answer.Allow;

    static string FilePath => Path.Combine(Application.persistentDataPath, "permissions.txt");

    public static bool IsPermitted(AndroidPermission permission) =>
        File.Exists(FilePath) && File.ReadAllLines(FilePath).Contains(permission.ToString());

    public static void RequestPermission(AndroidPermission permission, Action onAllow = null, Action onDeny = null, Action onDenyAndNeverAskAgain = null)
    {
        switch (answer)
        {
            case Answer.Allow:
                File.AppendAllLines(FilePath, new[] { permission.ToString() });
                onAllow?.Invoke();
                break;
            case Answer.Deny: onDeny?.Invoke(); break;
            default: onDenyAndNeverAskAgain?.Invoke(); break;
        }
    }
}
