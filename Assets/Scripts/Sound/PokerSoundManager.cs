/*
 * Keeps one lazily created, shared PokerSoundManager whose only state is a settable
 * SoundBehaviour, so all callers reach the same sound behaviour through Instance.
 */
using UnityEngine;

namespace Assets.Scripts.Sound {
	public class PokerSoundManager {
		#region singleton 
		
		private static PokerSoundManager _instance;
		
		private PokerSoundManager() {
		}

		/// <summary>
		///  该类是需要保留资源的类型[单件Sington]
		/// </summary>
		public static PokerSoundManager Instance {
			get { 
				// The first read creates the instance; later reads return that same object.
				return _instance ?? (_instance = new PokerSoundManager());
			}
		}

		#endregion
		/// <summary>
		/// 声音行为类
		/// </summary>
		public SoundBehaviour SoundBehaviour { get; set; }
	}
}
