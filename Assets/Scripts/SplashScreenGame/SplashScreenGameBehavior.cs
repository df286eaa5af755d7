/*
 * Declares a component whose Start method is empty, so attaching it adds no runtime behaviour.
 */
using Assets._10_Scripts.Buisness;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.SplashScreenGame
{
    public class SplashScreenGameBehavior : MonoBehaviour
    {
        public void Start()
        {
           
        }
    }
}
