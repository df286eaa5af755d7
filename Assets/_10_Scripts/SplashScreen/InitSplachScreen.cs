/*
 * At startup, registers the scene's prefabs, screen rect, main object and this object as the
 * canvas on the ApplicationManager singleton, then opens the splash screen and sets
 * ServiceEnabled. It also connects PokerSoundManager to the SoundBehaviour on SoundObject and sets
 * the device sleep timeout.
 */
using Assets._10_Scripts.Buisness;
using Assets.Scripts.Sound;
using UnityEngine;

namespace Assets._10_Scripts.SplashScreen {
  public class InitSplachScreen : MonoBehaviour {
    public GameObject SplashScreenPrefab;
    public GameObject MainGameObject;
    public GameObject LoginScreenPrefab;
    public GameObject SoundObject;
    public RectTransform Screen;

    public void Start()
    {
      ApplicationManager.Instance.SplashScreenPrefab = this.SplashScreenPrefab;
      ApplicationManager.Instance.LoginScreenPrefab = this.LoginScreenPrefab;
      ApplicationManager.Instance.Screen = this.Screen;
      ApplicationManager.Instance.Canvas = this.gameObject;
      ApplicationManager.Instance.MainGameObject = this.MainGameObject;

      ApplicationManager.Instance.GotoSplashScreen(false);
      ApplicationManager.Instance.ServiceEnabled = true;

      PokerSoundManager.Instance.SoundBehaviour = SoundObject.GetComponent<SoundBehaviour>();

      // Fully qualified because this class has its own Screen field. Unity counts this timeout in
      // seconds.
      UnityEngine.Screen.sleepTimeout = 60;
    }
  }
}
