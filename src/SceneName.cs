/// <summary>
/// Scene names: each name is the Unity scene it loads (ToString), and chapters are found as
/// "Chapter_" plus the number.
/// </summary>
public enum SceneName
{
    None,
    Main,
    Lobby,
    Loading,
    FirstLoading,
    BeforeLoad,
    Chapter_0,
    Chapter_1,
    Chapter_2,
    Chapter_3,
    Chapter_4,
    Chapter_5,
    Chapter_6,
    Chapter_7
}
