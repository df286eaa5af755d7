/*
 * Names the screens a party can be on; IPartyManager.Screen holds one.
 */
namespace Assets.Scripts.Enums {
    public enum PartyScreen {
        Splash,
        SplashGame,
        Room,
        Main,
    }
}
