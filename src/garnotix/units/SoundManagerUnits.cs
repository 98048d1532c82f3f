/*
 * Playback helpers for SoundManager. AudioListenerManager re-checks the scene's AudioListeners
 * after each level load and then calls SoundManager.clear. SoundBase stores play settings and
 * starts clips on its assigned AudioSource. For music it runs a HOTween sequence that fades in,
 * holds and fades out, then calls playComplete. One static sequence and tweener are shared, so
 * each new fade kills the previous one. SoundData loads its clip by name from Resources, either at
 * once or on first access.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace garnotix.units
{
	class AudioListenerManager:MonoBehaviour
	{
		void OnLevelWasLoaded()
		{
			LogManager.debug("AudioListenerManager OnLevelWasLoaded");
			UnityEngine.Object[] listeners = UnityEngine.Object.FindObjectsOfType(typeof(AudioListener));
			if (listeners.Length > 1)
				SoundManager.audioListener.enabled = false;
			else
				SoundManager.audioListener.enabled = true;
			SoundManager.clear();
		}
	}

	class SoundBase
	{
		private const float TweenInterval = 1f;
		
		protected AudioSource audioSource;
		internal static void tweenMusicVolume(AudioSource music,Action onComplete = null)//音乐淡入淡出
		{
			if(seq!=null)
			{
				seq.Clear();
				seq.Kill();
			}
			if (volumeTween!=null)
			{
				volumeTween.Kill();
			}
			AudioClip clip = music.clip;
			// Seconds left in the clip. Under one second, onComplete runs at once and no fade is
			// built.
			float time = clip.length - music.time;
			if (time < TweenInterval)
			{
				
				if(onComplete!=null)
					onComplete();
				return ;
			}
			// Fade length scales with volume. At volume 0.8 and 10 s left, each fade takes 0.8 s
			// and the hold 8.4 s. At volume 1 with 1.5 s left, wait is -0.5, so each fade becomes
			// 0.75 s with no hold.
			float tween = SoundManager.musicVolume*TweenInterval;
			float wait = time-tween*2;
			if (wait < 0)
			{
				tween = time*0.5f;
				wait = 0;
			}
			music.volume = 0;
			seq = new Sequence(new SequenceParms().AutoKill(true));
			seq.Append(HOTween.To(music,tween,new TweenParms().Prop("volume",SoundManager.musicVolume)));
			if(wait>0)
				seq.AppendInterval(wait);
			seq.Append(HOTween.To(music,tween,new TweenParms().Prop("volume",0)));
			seq.AppendCallback(()=>{GlobalManager.setTimeout(onComplete,1);});
			seq.Play();
		}
		
		static Sequence seq;
		static Tweener volumeTween;

		
		//指定音量的淡出淡入操作
		internal static void tweenVolume(AudioSource music,float to,float from = -1,float time = -1,TweenDelegate.TweenCallback onComplete = null)
		{
			if(seq!=null)
			{
				seq.Clear();
				seq.Kill();
			}
			if (volumeTween!=null)
			{
				volumeTween.Kill();
			}
			if (from!=-1)
			{
				music.volume = from;	
			}
			// Default duration is the volume distance in seconds, e.g. 0.2 to 0.8 takes 0.6
			// seconds.
			if (time ==-1)
			{
				time = Mathf.Abs((from-to)*TweenInterval);
			}
			// Nothing is started when the target equals from or the duration is zero, and
			// onComplete is then not called.
			if (from == to||time<=0)
				return;
			volumeTween = HOTween.To(music,time,new TweenParms().Prop("volume",to).OnComplete(onComplete));
		}
		
		public string id;
		public bool isMusic;
		public bool isGroup;
		public int index;
		public SoundPlayType playType;
		public int totalLoops = 1;
		public int currentLoops = 1;
		
		virtual protected AudioClip clip{get{return null;}}

		public void play(AudioSource ads, SoundPlayType playType = SoundPlayType.Random, int loops = 1, int index = 0)
		{
			this.playType = playType;
			this.totalLoops = loops;
			this.currentLoops = loops;
			this.index = index;
			this.audioSource = ads;
			// The settings are stored even when the matching switch is closed, so rePlay can start
			// the entry later.
			if ((isMusic&&SoundManager.openMusic)||(!isMusic&&SoundManager.openSound)) 
				doPlay();
		}

		public void rePlay()//开启音乐时调用
		{
			// Resumes in place only if the same clip is loaded with more than one second left;
			// otherwise it restarts from the beginning.
			if (audioSource.clip == clip && audioSource.time<clip.length-1)
			{
				audioSource.Play();
				tweenMusicVolume(audioSource,playComplete);
			}
			else
				doPlay();
		}

		protected void doPlay()
		{
			if (clip == null)
				return;
			audioSource.time = 0;
			audioSource.clip = clip;
			audioSource.Play();
			if (isMusic)
				tweenMusicVolume(audioSource,playComplete);
		}

		virtual public void playComplete()
		{
		}

		public void clear()
		{
			if (clip)
			{
				Resources.UnloadAsset(clip);
			}
		}
	}
	
	class SoundData:SoundBase
	{
		public String name;

		protected AudioClip _clip;
		public SoundData(String id, String name, bool loadNow)
		{
			this.id = id;
			this.name = name;
			if (loadNow)
				this._clip = loadAudioClip(name);
		}

		/// <summary>
		/// Reached only from the music fade sequence. With loops=3 the count goes 3, 2, 1, 0,
		/// giving three plays in total.
		/// </summary>
		public override void playComplete()
		{
			currentLoops--;
			if (currentLoops <= 0)
				return;
			doPlay();
		}

		protected override AudioClip clip
		{
			get
			{
				// A clip not loaded in the constructor is loaded on first read and then cached.
				if (_clip == null)
					_clip = loadAudioClip(name);
				return _clip;
			}
		}

		private AudioClip loadAudioClip(String name)
		{
			return Resources.Load(name) as AudioClip;
		}
	}
}
