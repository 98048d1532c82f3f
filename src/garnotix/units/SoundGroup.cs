/*
 * Plays one of a list of resource names, with duplicates rejected, choosing by play type: list
 * order, random pick or a fixed index. Clips load from Resources on first use and are cached by
 * name. On completion, list and random modes replay the current clip until currentLoops runs out,
 * then move on and reset it to totalLoops. Index mode replays until the count runs out, then
 * stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace garnotix.units
{
	internal class SoundGroup : SoundBase
	{
		private List<string> names = new List<string>();
		private Dictionary<string, AudioClip> bgMusics = new Dictionary<string, AudioClip>();

		public SoundGroup(string id, string[] ns)
		{
			isGroup = true;
			this.id = id;
			for (int i = 0; i < ns.Length; i++)
			{
				add(ns[i]);
			}
		}

		public void add(string name)
		{
			// A duplicate name is logged and ignored.
			if (names.IndexOf(name) == -1)
			{
				names.Add(name);
			}
			else
			{
				LogManager.warn("ID:", id, "Name:", name, "该音源已经存在,不能重复添加");
			}
		}

		public void add(string[] ns)
		{
			for (int i = 0; i < ns.Length; i++)
			{
				add(ns[i]);
			}
		}

		protected void doPlay()
		{
			switch (playType)
			{
				case SoundPlayType.List:
					index = 0;
					break;
				case SoundPlayType.Random:
					// The upper bound is exclusive, so 3 names give 0 to 2. With no names the
					// index is 0, and the clip is null.
					index = UnityEngine.Random.Range(0, names.Count);
					break;
				case SoundPlayType.Index:
					break;
			}
			base.doPlay();
		}

		protected override AudioClip clip
		{
			get
			{
				// Any index outside the list, such as on an empty list, yields no clip.
				if (index < 0 || index > names.Count - 1)
				{
					return null;
				}
				string mname = names[index];
				if (!bgMusics.ContainsKey(mname))
				{
					// A failed load caches null, so it is not retried.
					bgMusics[mname] = Resources.Load(mname) as AudioClip;
				}
				return bgMusics[mname];
			}
		}

		private void loop()
		{
			currentLoops--;
			if (currentLoops <= 0)
			{
				return;
			}
			doPlay();
		}
		private void random()
		{
			currentLoops--;
			if (currentLoops <= 0)
			{
				index = UnityEngine.Random.Range(0, names.Count);
				currentLoops = totalLoops;
			}
			// The index is chosen above; doPlay here would pick another.
			base.doPlay();
		}
		private void next()
		{
			currentLoops--;
			if (currentLoops <= 0)
			{
				// Wraps around after the last name. For example, with 3 names, index 2 goes to 0.
				index++;
				if (index >= names.Count)
				{
					index = 0;
				}
				currentLoops = totalLoops;
			}
			// The index is chosen above; doPlay here would set it back to the first name.
			base.doPlay();
		}

		public override void playComplete()
		{
			switch (playType)
			{
				case SoundPlayType.List:
					next();
					break;
				case SoundPlayType.Random:
					random();
					break;
				case SoundPlayType.Index:
					loop();
					break;
			}
		}

		/// <summary>
		/// 是否包含该音源
		/// </summary>
		public bool hasSound(string name)
		{
			return names.Contains(name);
		}
	}
}
