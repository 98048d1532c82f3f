/*
 * Stores sound preferences, loads the login scene and checks how the sound manager reads those
 * preferences. It also checks that the login music plays and that exactly one AccountHttp sits on
 * the global object.
 */
using System;
using com.spring;
using garnotix.units;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void startUpReadsTheSoundSettingsAndAsksForTheLoginMusic()
		{
			PlayerPrefs.SetString("soundSwitch", "False");
			PlayerPrefs.SetString("musicSwitch", "True");
			PlayerPrefs.SetFloat("soundVolume", 0.25f);
			PlayerPrefs.SetFloat("musicVolume", 1.5f);
			com.spring.jsgs.loginScene.UCSdkManager.currentChannel = com.spring.jsgs.loginScene.UCSdkManager.Channel.spring;
			Host.Scenes.register();
			Application.LoadLevel("loginScenes");
			until(() => GameObject.Find("loginPanel/loginBtn") != null);
			// The login scene's one switch (musicSwitch) then turns sound and music on.
			Assert.True(SoundManager.openSound);
			Assert.True(SoundManager.openMusic);
			Assert.Equal(0.25f, SoundManager.soundVolume);
			// The stored music volume of 1.5 comes back as 1, while the sound volume of 0.25 is
			// kept as stored.
			Assert.Equal(1f, SoundManager.musicVolume);
			AudioSource music = GlobalManager.globalObject.transform.FindChild("Music").GetComponent<AudioSource>();
			Assert.Equal("Sounds/login", music.clip.name);
			Assert.True(music.isPlaying);
			Assert.Single(GlobalManager.globalObject.GetComponents<AccountHttp>());
		}
	}
}
