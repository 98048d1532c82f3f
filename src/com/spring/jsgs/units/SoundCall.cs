using System;
using garnotix.units;

namespace com.spring.jsgs.units
{
	/// <summary>
	/// The game's sounds by name: init registers them with SoundManager (clips under Sounds/),
	/// playMusic and playSound play one by its id.
	/// </summary>
	public class SoundCall
	{
		private static readonly string[] musics = { "login" };
		private static readonly string[] sounds = {
			"PushButton", "Healing", "Dose", "SuccessfulEscape", "FailureToEscape", "Failure", "Victory",
			"Weapon", "Fist", "Merchandise", "Whisper", "UniqueSkill"
		};

		public static void init()
		{
			foreach (string id in musics)
			{
				if (!SoundManager.hasType(id))
					SoundManager.addSound(id, "Sounds/" + id, false);
			}
			foreach (string id in sounds)
			{
				if (!SoundManager.hasType(id))
					SoundManager.addSound(id, "Sounds/" + id, false);
			}
		}

		/// <summary>
		/// A map's music is named after the map: it is registered the first time it is asked for.
		/// </summary>
		public static void playMusic(string id)
		{
			if (!SoundManager.hasType(id))
				SoundManager.addSound(id, "Sounds/" + id, false);
			SoundManager.playMusic(id);
		}

		public static void playSound(string id)
		{
			SoundManager.playSound(id);
		}
	}
}
