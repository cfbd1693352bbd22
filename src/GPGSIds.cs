/*
 * Holds five achievement id strings as named constants, so other code refers to them by name.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public static class GPGSIds
{
    public const string achievement_5 = "ACHIEVEMENT_ID_5";
    public const string achievement__1 = "ACHIEVEMENT_ID_1";
    public const string achievement_2 = "ACHIEVEMENT_ID_2";
    public const string achievement_3 = "ACHIEVEMENT_ID_3";
    public const string achievement_4 = "ACHIEVEMENT_ID_4";
}
