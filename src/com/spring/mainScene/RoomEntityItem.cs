/*
 * Binds one room entity to a UI button and forwards clicks on it. The binding records the entity,
 * places the button in a row, and shows its name, health bar, status marker, combat-relation frame
 * and portrait. Clicks and double-clicks pass the bound entity to the callbacks, so setEntityBtn
 * must run first. For fighting entities it reads, and may reset, shared combat state in DataCache.
 */
using UnityEngine;
using garnotix.units;
using com.spring.jsgs;
using com.spring.jsgs.domain;
using System;
	
namespace com.spring.mainScene
{
	public class RoomEntityItem : MonoBehaviour
	{
	
		/// <summary>
		/// Either callback may be null, in which case that click does nothing.
		/// </summary>
		public Action<EntityBase> onClickCallBack, onDoubleClickCallBack;		
	
		public UILabel nameLabel;
		public UISlider hpSlider;
		public UISprite kSp;
		public UISprite imgSp;
		public GameObject DzObj;
		public UIAtlas playerAtlas;
		public UIAtlas mobAtlas;
		public UIAtlas itemAtlas;
		/// <summary>
		/// Set by setEntityBtn and handed unchanged to both callbacks.
		/// </summary>
		public EntityBase entityBaseData;
	
		public void onClick ()
		{
			if (onClickCallBack != null) {
				onClickCallBack (entityBaseData);
			}
		}

		public void onDoubleClick ()
		{
			if (onDoubleClickCallBack != null) {
				onDoubleClickCallBack (entityBaseData);
			}
		}
	
		public void setEntityBtn (GameObject eBtn, EntityBase eData, int eIndex)
		{
			
			this.entityBaseData = eData;
			// Links the entity back to the button that displays it.
			eData.entityBtn = eBtn;
			// Buttons sit 100 units apart on x by index, so index 3 lands at x = 300.
			eBtn.transform.localPosition = new Vector3 (eIndex * 100, 0, 0);
			nameLabel.text = eData.kindName;
			
			// Resets to white on every call, because a reused button may still be blacked out from
			// showing a dead entity.
			imgSp.color = new Color (1, 1, 1);
			if (eData is FightEntity) {
				var fightEntityData = eData as FightEntity;
				hpSlider.gameObject.SetActive (true);
				// Both values are cast to float so the ratio keeps its fraction: hp 30 of maxHp
				// 120 gives 0.25. A ratio of zero or less hides the bar below.
				hpSlider.value = (float)fightEntityData.hp / (float)fightEntityData.maxHp;
				
				if (hpSlider.value <= 0) {
					hpSlider.gameObject.SetActive (false);
				}
				// The DzObj marker is shown only for the Faint status.
				if (fightEntityData.entityStatus == EntityStatus.Alive) {
					DzObj.SetActive (false);
				} else if (fightEntityData.entityStatus == EntityStatus.Faint) {
					DzObj.SetActive (true);
				} else if (fightEntityData.entityStatus == EntityStatus.Died) {
					DzObj.SetActive (false);
					imgSp.color = new Color (0, 0, 0);
					
					//攻击目标死亡
					if (DataCache.playerData.mySelfData.attackId == fightEntityData.entityId) {
						DataCache.fightingData.targetId=0;
						DataCache.fightingData.entityDataChange(null);
					}
				}
			    setEntityBtnStatus (fightEntityData);
			} else {
				DzObj.SetActive(false);
				kSp.gameObject.SetActive(false);
				hpSlider.gameObject.SetActive(false);
            }
			
			// Left empty when no case picks a sprite, so the sprite at the end stays unchanged.
			string imgName = string.Empty;
			if (eData is Monster) {
				var monsterData = eData as Monster;
				eBtn.name = monsterData.englishName + "<" + monsterData.entityId;
				imgSp.atlas = mobAtlas;
				// Uses the character's imgId and falls back to its id when imgId is 0, so id 12
				// gives "h12".
				if(monsterData.characterData.imgId == 0)
				{
					imgName = "h" + Convert.ToString (monsterData.characterData.id);
				}else
				{
					imgName = "h" + Convert.ToString (monsterData.characterData.imgId);
				}
				
			} else if (eData is PlayerData) {

				var playerData = eData as PlayerData;
				eBtn.name = "player" + playerData.entityId;
				
				imgSp.atlas = playerAtlas;
				
				imgName = eData.imgId.Replace ("role", "avatar");
				
			} else if (eData is GameNPC) {
				var gameNPCData = eData as GameNPC;
				eBtn.name = "npc" + gameNPCData.entityId;
				// Model image ids strictly between 5000 and 6000 use the item atlas with plain
				// numbers, and others use the mob atlas with an "h" prefix. In both cases the
				// NPC's own imgId wins unless it is -1.
				if(gameNPCData.npcModelData.imgId>5000 && gameNPCData.npcModelData.imgId<6000){
					
					imgSp.atlas = itemAtlas;
					if(gameNPCData.imgId!=-1){
					    imgName = Convert.ToString (gameNPCData.imgId);
					}else{
					    imgName = Convert.ToString (gameNPCData.npcModelData.imgId);
					}
				}else{
					imgSp.atlas = mobAtlas;
					if(gameNPCData.imgId!=-1){
					    imgName = "h" + Convert.ToString (gameNPCData.imgId);
					}else{
					    imgName = "h" + Convert.ToString (gameNPCData.npcModelData.imgId);
					}
				}
			  LogManager.debug(new object[]{"imgId:"+gameNPCData.npcModelData.imgId,"id:"+gameNPCData.imgId});
			}else if (eData is Goods) {
				var goodsData = eData as Goods;
				eBtn.name = "goods" + goodsData.entityId;
			}

			if (imgName != string.Empty) {
				imgSp.spriteName = imgName;
			}
					
			
		}

       

		/// <summary>
		/// Frames are chosen in priority order: the local player's target (K5), then an entity
		/// attacking the local player (K2), then one sharing the local player's target (K3), and
		/// otherwise K4. When attackId is 0 the frame is hidden.
		/// </summary>
		public void setEntityBtnStatus (FightEntity fData)
		{

			if (fData.attackId != 0) {
				long mAttackId = DataCache.playerData.mySelfData.attackId;
				long mySelfId = DataCache.playerData.mySelfData.entityId;
				long attackedId = fData.attackId;
				long dataId = fData.entityId;
				if (mAttackId == dataId) {
					//攻击目标K5
					kSp.spriteName = "fightK5";
				} else if (attackedId == mySelfId) {
					//被攻击K2
					kSp.spriteName = "fightK2";
				} else if (mAttackId == attackedId) {
					//同目标K3				
					kSp.spriteName = "fightK3";
				} else {
					//其它K4
					kSp.spriteName = "fightK4";

				}
				kSp.gameObject.SetActive (true);
			} else {
				kSp.gameObject.SetActive (false);
			}
			
			
		}
		
	
		// Use this for initialization
		void Start ()
		{
	
	
		}
	
	}
}
