/*
 * Fills the attached Image from 0 toward 1 over RotatateTime milliseconds and then starts again,
 * giving a looping progress ring driven by a stopwatch.
 */
using System.Diagnostics;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.SplashScreen {
  public class AnimProgressBehavior : MonoBehaviour {
	  private Stopwatch _swTime;
	  public int RotatateTime;

	  public void Start()
	  {
	    this._swTime = new Stopwatch();
			this._swTime.Start();
	  }

	  public void Update()
	  {
	    // On the frame the time runs out, the fill is not updated. For example, with RotatateTime
	    // at 2000, 500 ms elapsed gives a fill of 0.25.
	    if (this._swTime.ElapsedMilliseconds > this.RotatateTime)
	    {
	      this._swTime.Reset();
        this._swTime.Start();
	    }
	    else
	    {
	      var image = GetComponent<Image>();
	      image.fillAmount = this._swTime.ElapsedMilliseconds/(float)this.RotatateTime;
	    }
	  }
	}
}
