/// <summary>
/// The "cmd" values that NetworkManager.CreatePacket puts in a packet, grouped by server.
/// </summary>
public static class NetworkStringKeys
{
    /// <summary>
    /// Commands of the user data server ("zio").
    /// </summary>
    public static class Common
    {
        public const string userdata = "userdata";
    }

    /// <summary>
    /// Commands of the game server ("galsafen").
    /// </summary>
    public static class Game
    {
        public const string login = "login";
    }
}
