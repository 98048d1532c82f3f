/*
 * Fights in the main scene against the stub game server: a mob in 村西桃花林, moves and unique skills,
 * potions, buffs, fleeing, challenges and a mob that is already busy. The constructor sets the
 * shared server's roundSeconds to 0.3 and faintSeconds to 5, and Dispose puts back 1 and 30.
 * intoTheWood makes a guest role, enters the wood and writes figures into the server's record.
 * rabbit returns a live mob's button with its life refilled, so the damage figures asserted below
 * start from a known state.
 */
using System;
using System.Collections.Generic;
using com.spring.jsgs.domain;
using SimpleJson;
using Stubs.Servers;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The fight: a mob fought in a room, moves and unique skills, potions, buffs, fleeing and a
	/// challenge between two players.
	/// </summary>
	public class FightTests : MainSceneTest
	{
		public FightTests()
		{
			FightRoutes.of(Host.Servers.game).roundSeconds = 0.3;
			scene.faintSeconds = 5;
		}

		public override void Dispose()
		{
			FightRoutes.of(Host.Servers.game).roundSeconds = 1;
			scene.faintSeconds = 30;
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
			base.Dispose();
			// A fight cut off by the test's end leaves its target in the player's data, as a
			// disconnection would; the next test starts with none.
			DataCache.playerData.mySelfData.attackId = 0;
		}

		static GameObject panel
		{
			get { return main.fightingPanel; }
		}

		/// <summary>A new role in the village's 村西桃花林, given the figures by the server (name, value…).</summary>
		static void intoTheWood(string name, params object[] figures)
		{
			guestIntoGame(name);
			until(() => labelled("村西桃花林") != null);
			enter("村西桃花林");
			// figures are name/value pairs written after entering, e.g. ("hp", 40L) sets hp to 40;
			// a trailing name with no value is ignored.
			lock (Host.Servers.game.sync)
				for (int i = 0; i + 1 < figures.Length; i += 2)
					kept(name)[(string)figures[i]] = figures[i + 1];
		}

		/// <summary>
		/// The button of a 野兔 of the room that is alive (one knocked out by a test before may
		/// have to wake first), its life made full (earlier tests' blows left it less).
		/// </summary>
		static string rabbit()
		{
			// The wait and the lookup are separate steps. Under the lock, the lookup takes the
			// first live mob again, fills its hp to maxHp and builds its button name from its id.
			until(() => scene.entitiesIn(DataCache.roomData.roomId).Exists(m => m.type == "mob" && m.life == SceneRoutes.Life.alive));
			lock (Host.Servers.game.sync)
			{
				SceneRoutes.Entity e = scene.entitiesIn(DataCache.roomData.roomId).Find(m => m.type == "mob" && m.life == SceneRoutes.Life.alive);
				e.hp = e.maxHp;
				return "monsterObj/character3<" + e.id;
			}
		}

		[Fact]
		public void aMobFoughtShowsEachRoundAndTheFightEndsInAWinOrALoss()
		{
			intoTheWood("打兔侠");
			act(rabbit(), "杀死");
			until(() => panel.activeSelf);
			Assert.Equal("野兔", text("EnemyEnergy/nameLabel"));
			Assert.Equal("打兔侠", text("PlayerEnergy/nameLabel"));
			Assert.NotNull(labelled("武功一"));
			// The player's blow of 40 takes the mob from 50 to 10, and the mob's blow costs the
			// player 1 of 100.
			until(() => info.InfoMsgLabel.text.Contains("造成-40伤害。"));
			Assert.Equal("10/50", text("EnemyEnergy/hpLabel"));
			until(() => text("PlayerEnergy/hpLabel") == "99/100");
			until(() => info.InfoMsgLabel.text.Contains("[ff9900]野兔[-]被[ff9900]你[-]杀死了。"));
			Assert.Contains("你获得了 经验+5 银两+2", info.InfoMsgLabel.text);
			touch("离开");
			until(() => !panel.activeSelf && shown("ComeBack"));

			// Down to one point of life, the player faints at the mob's first blow.
			lock (Host.Servers.game.sync)
				kept("打兔侠")["hp"] = 1;
			act(rabbit(), "打晕");
			until(() => shown("stunnedObj"));
			Assert.False(panel.activeSelf);
			Assert.Equal(EntityStatus.Faint, DataCache.playerData.mySelfData.entityStatus);
		}

		[Fact]
		public void aUniqueSkillIsPerformedAndRefusedWhenNotReadyOrWithoutInnerStrength()
		{
			intoTheWood("绝招侠", "bl", 1);
			act(rabbit(), "打晕");
			touch("武功一");
			touch("绝招一");
			until(() => info.InfoMsgLabel.text.Contains("你大喝一声，使出绝招一，双掌拍向野兔的"));
			Assert.NotNull(panel.GetComponentInChildren<UISpriteAnimation>());
			// Performing costs 10 inner strength, from 50 down to 40.
			until(() => text("PlayerEnergy/npLabel") == "40/50");
			touch("绝招一");
			until(() => text("PanelMessage/label") == "该绝招冷却中...");
			lock (Host.Servers.game.sync)
				kept("绝招侠")["np"] = 5;
			touch("武功二");
			touch("绝招二");
			until(() => text("PanelMessage/label") == "你没有足够的内力。");
			// A refusal pushed straight from the server with result 5 shows its own message with
			// markup, separate from the client's check above.
			JsonObject refused = new JsonObject { { "result", 5 }, { "msg", new JsonObject { { "perform", "" } } } };
			Host.Servers.game.push("onPerform", new JsonObject { { "attackerId", DataCache.playerData.mySelfData.entityId }, { "result", refused } });
			until(() => text("PanelMessage/label") == "[ffff00]你没有足够的内力！[-]");
		}

		[Fact]
		public void aPotionRaisesLifeByWhatTheServerAnswersAndWithNoneLeftItsMessageShows()
		{
			intoTheWood("服药侠", "bl", 1, "hp", 40L);
			act(rabbit(), "打晕");
			// Life starts at 40. The mob's blow takes it to 39, and the potion's answer adds 50 to
			// reach 89, leaving one pill of item 1.
			until(() => panel.activeSelf && text("PlayerEnergy/hpLabel") == "39/100");
			touch("服药");
			until(() => text("PlayerEnergy/hpLabel") == "89/100");
			until(() => info.InfoMsgLabel.text.Contains("你慌忙中吞了颗丸子，气色好多了。"));
			Assert.Equal(1, DataCache.playerData.mySelfData.bag.items.Find(i => i.id == 1).count);
			touch("服药");
			until(() => text("PanelMessage/label") == "服药冷却中.....");
			// The bag is emptied on the server only; once the cooldown sprite is empty, a new dose
			// gets the empty-bag message.
			lock (Host.Servers.game.sync)
				((List<object>)((JsonObject)kept("服药侠")["bag"])["items"]).Clear();
			UISprite cooldown = GameObject.Find("doseBtn/Sprite").GetComponent<UISprite>();
			until(() => cooldown.fillAmount == 0);
			touch("服药");
			until(() => text("PanelMessage/label") == "你背包空空的没有药丸可以吃了！");
		}

		[Fact]
		public void aBuffShowsOnItsSideUntilItIsTakenOff()
		{
			intoTheWood("运功侠", "bl", 1);
			long me = DataCache.playerData.mySelfData.entityId;
			act(rabbit(), "打晕");
			touch("武功二");
			touch("绝招二");
			until(() => DataCache.combatBuffs.combatBuffList.Exists(b => b.entityId == me && b.buffType == "绝招二"));
			Assert.Contains("你深吸一口气，运起绝招二，周身真气鼓荡。", info.InfoMsgLabel.text);
			until(() => !DataCache.combatBuffs.combatBuffList.Exists(b => b.entityId == me));
			Assert.True(panel.activeSelf);
		}

		[Fact]
		public void fleeingFailsAgainstAQuickerMobAndOtherwiseEndsTheFightAndLeavesTheRoom()
		{
			intoTheWood("逃跑侠", "bl", 1, "sf", 5L);
			act(rabbit(), "打晕");
			touch("逃跑");
			until(() => info.InfoMsgLabel.text.Contains("你极力施展身法躲避,但依然被对手缠住无法脱身。"));
			// The failed flight costs 10 of the 100 shown at tiLabel and the fight goes on; with
			// sf raised from 5 to 20, the next try ends it.
			until(() => text("PanelPlayer/tiLabel") == "90/100");
			Assert.True(panel.activeSelf);
			lock (Host.Servers.game.sync)
				kept("逃跑侠")["sf"] = 20L;
			touch("逃跑");
			until(() => !panel.activeSelf && labelled("村西桃花林") != null);
			Assert.Contains("你施展开绝世身法,轻松摆脱了对手。", info.InfoMsgLabel.text);
		}

		[Fact]
		public void aMirrorAndAnotherPlayerInTheRoomAreChallengedAndEachFightEndsWhenOneYields()
		{
			guestIntoGame("应战侠");
			until(() => labelled("英雄坟") != null);
			enter("英雄坟");
			act("monsterObj/character4<" + idOf("大师兄"), "挑战");
			until(() => info.InfoMsgLabel.text.Contains("[ff9900]你[-]哈哈大笑，说道：承让了。"));
			Assert.Equal("50/100", text("EnemyEnergy/hpLabel"));
			touch("离开");
			until(() => !panel.activeSelf);
			using (OtherPlayer other = new OtherPlayer("挑战者"))
			{
				// The other player enters room 505005 and challenges this player. Code 1 accepts
				// the request, and this time the other player wins, which is announced in the
				// public message.
				other.request("area.sceneHandler.enterRoom", "roomId", 505005);
				JsonObject answer = other.request("area.fightHandler.challenge", "targetId", DataCache.playerData.mySelfData.entityId);
				Assert.Equal(1L, Convert.ToInt64(answer["code"]));
				until(() => panel.activeSelf);
				Assert.Equal("挑战者", text("EnemyEnergy/nameLabel"));
				until(() => info.InfoMsgLabel.text.Contains("[ff9900]挑战者[-]哈哈大笑，说道：承让了。"));
				until(() => !panel.activeSelf);
				until(() => info.publicMsgLabel.text == "[ffd700]挑战者在挑战中战胜了应战侠。[-]");
			}
		}

		[Fact]
		public void aMobFightingAnotherIsRefusedWithItsErrorTextAndAFaintedOneIsKilledAtOnce()
		{
			intoTheWood("后来侠");
			using (OtherPlayer other = new OtherPlayer("先到侠"))
			{
				other.request("area.sceneHandler.enterRoom", "roomId", 505006);
				string busy = rabbit();
				// The mob's id is parsed from its button name after '<'. The other player, given
				// bl 1, starts fighting it first, so this player's attack is refused as busy.
				long id = Convert.ToInt64(busy.Substring(busy.IndexOf('<') + 1));
				lock (Host.Servers.game.sync)
					kept("先到侠")["bl"] = 1;
				Assert.Equal(1L, Convert.ToInt64(other.request("area.fightHandler.attack", "targetId", id, "type", "hit")["code"]));
				act(busy, "杀死");
				until(() => text("PanelMessage/label") == "目标正忙，不能接受你的挑战");
			}
			// After the other player leaves, a knocked-out mob is killed at once.
			string body = rabbit();
			lock (Host.Servers.game.sync)
				scene.knockOut(0, Convert.ToInt64(body.Substring(body.IndexOf('<') + 1)), false);
			until(() => shown(body + "/Dizziness"));
			act(body, "杀死");
			until(() => info.InfoMsgLabel.text.Contains("[ff9900]野兔[-]被[ff9900]你[-]杀死了。"));
		}
	}
}
