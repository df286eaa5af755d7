/*
 * Holds the scene names as string constants, so scene switches refer to them by symbol.
 */
namespace Assets.Scripts.Enums {
    public static class Scenes {
        public const string Login = "SceneLogin";
        public const string Game = "SceneGame";
        public const string Main = "SceneMain";
        public const string SplashScreen = "SceneSplashSceen";
        public const string SplashScreenGame = "SceneSplashSceenGame";
    }
}
