/// <summary>
/// Text languages. Each name is a language column of the JSON tables and the text kept in
/// Setting.ini; the language buttons pass the int value.
/// </summary>
public enum Language
{
    Kor,
    Eng
}
