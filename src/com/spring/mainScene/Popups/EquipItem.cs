/*
 * Represents one equipment cell, used both for bag cells and for worn slots. setData maps the
 * item's id to its prototype through the player's equipment list, shows the prototype icon and
 * takes the prototype's kind as the type. Clicking a filled cell sends "GetEquipInfo" with this
 * component.
 */
using com.spring.jsgs.domain;
using garnotix.units;
using System.Collections.Generic;
using UnityEngine;

namespace com.spring.mainScene.Popups
{
    public class EquipItem : MonoBehaviour
    {
        public UISprite itemSprite;
        public string type;
        public int bagIndex;
        public long originalId = 0;
        public long id = 0;

        private PlayerData pd;
        private List<EquipmentData> equipList;  //装备原型数据

        public void setData(Items item)
        {
            id = item.id;
            if (id > 0)
            {
                equipList = DataCache.equipmentList.equipmentList;
                originalId = getId(id);
                itemSprite.spriteName = originalId + string.Empty;
                bagIndex = item.key;
                type = item.type;
                EquipmentData data = getType(item.id);
                if (data != null)
                {
                    type = data.kind;
                }
                else
                {
                    // An id with no prototype is cleared, so the cell ignores clicks, though its
                    // icon stays set.
                    id = 0;
                }
            }
            else
            {
                // Empty items leave bagIndex and type as they were, so a worn slot keeps the type
                // it was given in the scene.
                itemSprite.spriteName = "0";
            }
        }
        void OnClick()
        {
            if (id > 0)
                MessageManager.dispatch("GetEquipInfo", gameObject.GetComponent<EquipItem>());
        }
        /// <summary>
        /// 获取原型id
        /// </summary>
        /// <param name="id">装备id</param>
        /// <returns></returns>
        private long getId(long id)
        {
            pd = DataCache.playerData.mySelfData;
            if (pd.equipList.Count > 0)
            {
                for (int i = 0; i < pd.equipList.Count; i++)
                {
                    if (id == pd.equipList[i].id)
                    {
                        return pd.equipList[i].kindId;
                    }
                }
            }
            // Ids not found in the player's list are returned unchanged and treated as prototype
            // ids already.
            return id;
        }

        private EquipmentData getType(long id)
        {
            id = getId(id);
            for (int i = 0; i < equipList.Count; i++)
            {
                if (id == equipList[i].id)
                {
                    return equipList[i];
                }
            }
            return null;
        }
    }
}
