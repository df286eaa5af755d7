/*
 * Tells a master server apart from a game server.
 */
namespace Assets.Scripts.Enums {
    public enum ServerType {
        Master,
        Game
    }
}
