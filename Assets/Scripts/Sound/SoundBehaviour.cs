/*
 * Holds four inspector-assigned clips and plays them through SoundManager. Start sets a fixed
 * volume once. Each Play method stops the current sound before starting its own clip, so a new
 * sound cuts off the one before it and only one plays at a time.
 */
using Assets._10_Scripts.Buisness;
using UnityEngine;

namespace Assets.Scripts.Sound
{
    public class SoundBehaviour : MonoBehaviour
    {
        public AudioClip DropSound;
        public AudioClip CheckSound;
        public AudioClip OneMoneySound;
        public AudioClip BigMoneySound;


        public void Start() {
            SoundManager.SetVolume(10000f);
        }


        public void PlayDrop()
        {
            SoundManager.Stop();
            SoundManager.Play(this.DropSound);
        }

        public void PlayCheck()
        {
            SoundManager.Stop();
            SoundManager.Play(this.CheckSound);
        }

        public void PlayOneMoney()
        {
            SoundManager.Stop();
            SoundManager.Play(this.OneMoneySound);
        }

        public void PlayBigMoney()
        {
            SoundManager.Stop();
            SoundManager.Play(this.BigMoneySound);
        }
    }
}
