/// <summary>
/// Two sign-in providers, numbered from 1 so an unset value of 0 matches neither.
/// </summary>
public enum AuthType
{
    Facebook = 1,
    Google = 2
}
