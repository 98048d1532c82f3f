/*
 * Static registry and player for audio. Entries are registered by id as single clips or groups,
 * then played through one shared music AudioSource or a growing pool of sound AudioSources. The
 * static constructor builds both under GlobalManager's global object and enables its own
 * AudioListener only when no other one exists. Volume and on/off setters clamp or store the value,
 * apply it to live sources and notify changeListeners. Idle pooled sources are destroyed by clear,
 * which the level-load hook calls, when autoClearSounds is set.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

namespace garnotix.units
{
	public class SoundManager
	{
		public static bool autoClearSounds = true;//播放完的音效是否自动缓存清除

		private static AudioSource music;
		private static List<AudioSource> sounds; 
		internal static AudioListener audioListener;
		private static Action changeListeners;
		private static Dictionary<String, SoundBase> list;
		private static bool isMusicOpen = false; 
		private static bool isSoundOpen = false; 
		private static SoundBase currentMusic;
		private static GameObject soundRootObj;

		static SoundManager()
		{
			list = new Dictionary<string, SoundBase>();
			sounds = new List<AudioSource>();
			soundRootObj = new GameObject("SoundList");
			soundRootObj.transform.parent = GlobalManager.globalObject.transform;
			GameObject musicObj = new GameObject("Music");
			music = musicObj.AddComponent<AudioSource>();
			audioListener=musicObj.AddComponent<AudioListener>();
			musicObj.transform.parent = GlobalManager.globalObject.transform;
			musicObj.AddComponent<AudioListenerManager>();
			// The search includes the listener just added, so a count above one means another
			// listener is already active and ours stays disabled.
			UnityEngine.Object[] listeners = UnityEngine.Object.FindObjectsOfType(typeof(AudioListener));
			if (listeners.Length > 1)
				audioListener.enabled = false;
			else
				audioListener.enabled = true;
		}

		private static  float   _mv	 = 0f;
		private static float    _sv	 = 0f;
		public static float musicVolume {
			get{return _mv;}
			set{
				// Clamps to the 0 to 1 range, so 1.4 becomes 1 and -0.2 becomes 0.
				_mv = (value<0)? 0:((value>1)?1:value);
				if (music.isPlaying)
				{
					// With from left at -1, the fade lasts |-1 - _mv| seconds, so fading to 0.5
					// takes 1.5 seconds.
					SoundBase.tweenVolume(music,_mv);
				}
				else
				{
					music.volume = _mv;
				}
				callListener();
			}
		}

		public static float soundVolume {
			get{return _sv;}
			set{
				_sv = (value<0)? 0:((value>1)?1:value);
				// Existing pooled sources switch at once with no fade, unlike music.
				for ( int i=0; i<sounds.Count; i++)
				{
					sounds[i].volume = _sv;
				}
				callListener();
			}
		}

		public static float volume {
			set{
				// Each inner setter already calls callListener, so one assignment here notifies
				// listeners three times.
				soundVolume = value;
				musicVolume =value;
				callListener();
			}
		}

		public static bool openMusic{
			get{return isMusicOpen;}
			set{
				isMusicOpen = value;
				// Switching off while playing fades to zero and then pauses. Switching on resumes
				// currentMusic through rePlay.
				if(music.isPlaying && !value)
				{
					SoundBase.tweenVolume(music,0,-1,-1,music.Pause);
				}
				else if(value&&currentMusic!=null)
				{
					currentMusic.rePlay();
				}
				callListener();
			}
		}

		public static bool openSound{
			get{return isSoundOpen;}
			// Only stores the flag; SoundBase.play checks it, so the change affects later plays,
			// not sounds already running.
			set { isSoundOpen = value;
				callListener();}
		}
		
		/// <summary>
		/// Without fileName only the id is checked. With it, a group must contain that file, while
		/// a single-clip entry matches any fileName.
		/// </summary>
		public static bool hasType(String id, String fileName = null)
		{
			if (fileName == null)
				return list.ContainsKey(id);
			if (list.ContainsKey(id))
			{
				SoundBase sb = list[id];
				if (sb.isGroup)
				{
					return (sb as SoundGroup).hasSound(fileName);
				}
				return true;
			}
			return false;
		}

		public static void playMusic(String id,SoundPlayType playType = SoundPlayType.Random,int loops=1,int index=0)
		{
			if (!hasType(id))
				return;
			SoundBase sb = list[id];
			// Asking for the music that is already playing does nothing, so it does not restart.
			if (currentMusic == sb && music.isPlaying)
				return;
			currentMusic = sb;
			// Marking the entry as music makes doPlay run the fade sequence and makes play check
			// openMusic instead of openSound.
			sb.isMusic = true;
			sb.play(music,playType,loops,index);
		}
		
		public static void playSound(string id,SoundPlayType playType = SoundPlayType.Index,int loops=1,int index=0)
		{
			if (!hasType(id))
				return;
			SoundBase sb = list[id];
			sb.isMusic = false;
			sb.play(sound,playType,loops,index);
		}

		/// <summary>
		/// Reuses the first pooled source that is not playing and only adds a component when every
		/// pooled source is busy.
		/// </summary>
		private static AudioSource sound{
			get{
				for (int i=0; i<sounds.Count; i++)
				{
					if (!sounds[i].isPlaying)
						return sounds[i];					
				}
				AudioSource s = soundRootObj.AddComponent<AudioSource>();
				sounds.Add(s);
				return s;
			}
		}

		internal static void clear()
		{
			if (!autoClearSounds)
				return;
			// Walks backwards so RemoveAt does not skip entries. Idle sources are destroyed and
			// removed; playing ones keep playing and stay in the pool.
			for (int i=sounds.Count-1; i>=0; i--)
			{
				if (!sounds[i].isPlaying)
				{
					UnityEngine.Object.Destroy(sounds[i]);
					sounds.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// An existing group id gains the file. An existing single-clip id is left unchanged with a
		/// warning. A new id becomes a SoundData.
		/// </summary>
		public static void addSound(String id,String name,bool loadNow = true)
		{
			if (list.ContainsKey(id))
			{
				if (list[id].isGroup)
				{
					SoundGroup sg = list[id] as SoundGroup;
					sg.add(name);
				}
				else
				{
					LogManager.warn("ID:",id,"该音源已经存在,不能重复添加");
				}
			}
			else
			{
				SoundData sd = new SoundData(id,name,loadNow);
				list[id] = sd;
			}

		}

		/// <summary>
		/// Same duplicate rules as the single-name overload, but a new id becomes a SoundGroup.
		/// </summary>
		public static void addSound(String id,String[] names)
		{
			if (list.ContainsKey(id))
			{
				if (list[id].isGroup)
				{
					SoundGroup sg= list[id] as SoundGroup;
					sg.add(names);
				}
				else
				{
					LogManager.warn("ID:",id,"该音源已经存在,不能重复添加");
				}
			}
			else
			{
				SoundGroup sg = new SoundGroup(id,names);
				list[id] = sg;
			}
		}

		private static void callListener()
		{
			if (changeListeners != null)
				changeListeners();
		}
	}
  
}
