// Stand-in for the Android permission plug-in (UniAndroidPermission): the device's answer. Nothing
// is granted at first; a request is answered as `answer` says (the user allows by default).
using System;
using System.Collections.Generic;

public enum AndroidPermission
{
    WRITE_EXTERNAL_STORAGE,
    READ_EXTERNAL_STORAGE,
    READ_PHONE_STATE,
}

public static class UniAndroidPermission
{
    public enum Answer { Allow, Deny, DenyAndNeverAskAgain }

    /// <summary>What the user of this device answers to the next requests.</summary>
    public static Answer answer = Answer.Allow;
    static readonly HashSet<AndroidPermission> granted = new HashSet<AndroidPermission>();

    public static bool IsPermitted(AndroidPermission permission) => granted.Contains(permission);

    public static void RequestPermission(AndroidPermission permission, Action onAllow = null, Action onDeny = null, Action onDenyAndNeverAskAgain = null)
    {
        switch (answer)
        {
            case Answer.Allow: granted.Add(permission); onAllow?.Invoke(); break;
            case Answer.Deny: onDeny?.Invoke(); break;
            default: onDenyAndNeverAskAgain?.Invoke(); break;
        }
    }
}
