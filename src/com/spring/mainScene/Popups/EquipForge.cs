/*
 * Drives the forge panel for EquipUpgrade.currentItem, the piece chosen in the upgrade view. init
 * shows the piece's icon, name, base property and color, then asks the server for the drawing and
 * material the forge needs. getMaterial stores them, and setMaterial enables the forge button only
 * when the bag holds enough of both. A successful forge requests the materials again, and
 * "EquipUpdate" refreshes the property text.
 */
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;
using SimpleJson;
using System;
using UnityEngine;

namespace com.spring.mainScene.Popups
{
    public class EquipForge : EquipPublic
    {
        public UISprite leftItemSprite;
        public UISprite rightItemSprite;
        public UISprite itemSprite;
        public UISprite itemFrameSprite;

        public UILabel leftNumLabel;
        public UILabel rightNumLabel;
        public UILabel nameLabel;
        public UILabel propLabel;
        public UILabel upgradeColorLabel;

        public UIButton forgeBtn;

        private EquipmentData equipmentData;
        /// <summary>
        /// Upgrade record for the current piece. It is null for a base piece, which setMaterial
        /// relies on when checking for orange.
        /// </summary>
        private Equip equip;

        private string propType;
        private int basePropValue;
        /// <summary>
        /// Drawing id from the server; setMaterial needs at least one copy of it in the bag.
        /// </summary>
        private long dwgId;
        private long matId;
        /// <summary>
        /// Material count the forge requires, taken from the reply.
        /// </summary>
        private int matNum;

        public void init()
        {
            forgeBtn.isEnabled = false;
            // Only an upgraded item sets equip below; a base item has none.
            equip = null;

            equipmentData = getEquipName(EquipUpgrade.currentItem.id);

            if (equipmentData != null)
            {
                itemSprite.spriteName = equipmentData.id + string.Empty;

                nameLabel.text = equipmentData.name;

                getPropString();

                // A piece whose id maps to a different prototype id is an upgraded one and has its
                // own record.
                long originalId = getId(EquipUpgrade.currentItem.id);
                if (EquipUpgrade.currentItem.id != originalId)//是进阶装备
                {
                    equip = getEquipData(EquipUpgrade.currentItem.id);
                    upGradeColor(equip.color);
                    // NGUI color markup shows the bonus in green: a base of 12 and a bonus of 5
                    // give the type name followed by "+12([00ff00]+5[-])".
                    propLabel.text = propType + "+" + basePropValue + "([00ff00]+" + equip.propValue + "[-])";
                }
                else
                {
                    upGradeColor(equipmentData.color);
                    propLabel.text = propType + "+" + basePropValue;
                }
            }
            else
            {
                LogManager.debug("装备原型数据中不存在该装备，id=" + EquipUpgrade.currentItem.id);
            }
            request();
        }
        void Start()
        {
            EventDelegate.Set(forgeBtn.onClick, forgeClick);
            MessageManager.addListener("EquipUpdate", equipUpdate);
        }
        /// <summary>
        /// 材料请求
        /// </summary>
        private void request()
        {
            // A positive bag index means the piece is in the bag and is named by that index; a
            // worn piece is named by its type, with index 0.
            if (EquipUpgrade.currentItem.bagIndex > 0)
            {
                PopupClient.getData(6, string.Empty, EquipUpgrade.currentItem.bagIndex, getMaterial);
            }
            else
            {
                PopupClient.getData(6, EquipUpgrade.currentItem.type, 0, getMaterial);
            }
        }
        private void getMaterial(int code, JsonObject data)
        {
            if (data.ContainsKey("result"))
            {
                JsonObject result = (JsonObject)data["result"];
                if (result.ContainsKey("id"))
                {
                    dwgId = Convert.ToInt64(result["id"]);
                    // The material part is optional; without it, the previous material id and
                    // count stay in use.
                    if(result.ContainsKey("item"))
                    {
                        JsonObject item = (JsonObject)result["item"];
                        if (item.ContainsKey("id"))
                        {
                            matId = Convert.ToInt64(item["id"]);
                        }
                        if (item.ContainsKey("count"))
                        {
                            matNum = Convert.ToInt32(item["count"]);
                        }
                    }
                    setMaterial();
                }
            }
        }

        /// <summary>
        /// 设置材料
        /// </summary>
        private void setMaterial()
        {
            // The local matNum is the count in the bag, while this.matNum is the count required,
            // so needing 3 and holding 2 leaves the button off.
            int dwgNum = getCount(dwgId);
            int matNum = getCount(matId);
            leftItemSprite.spriteName = dwgId + string.Empty;
            leftNumLabel.text = dwgNum + "/1";
            rightItemSprite.spriteName = matId + string.Empty;
            rightNumLabel.text = matNum + "/" + this.matNum;
            if (dwgNum > 0 && matNum >= this.matNum)
            {
                forgeBtn.isEnabled = true;
            }
            else
            {
                forgeBtn.isEnabled = false;
            }
            // An upgraded piece that is already orange keeps the button off whatever the
            // materials.
            if(equip != null && equip.color == "orange")
            {
                forgeBtn.isEnabled = false;
            }
        }
        /// <summary>
        /// 获取装备属性
        /// </summary>
        private void getPropString()
        {
            string str = string.Empty;
            if (equipmentData != null)
            {
                str = equipmentData.property;
            }
            // Reads only the first property from a text like {"atk":12}. ':' is at 6, so the name
            // is Substring(2, 3) = atk; '}' is at 9, so the value is Substring(7, 2) = 12.
            if (str.Length > 3)
            {
                int index = str.IndexOf(":");
                string prop = str.Substring(2, index - 3);//属性类型
                int index1 = str.IndexOf("}");
                string value = str.Substring(index + 1, index1 - index - 1);//属性值
                propType = getEquipProp(prop);
                basePropValue = Convert.ToInt32(value);
            }
            else
            {
                // Texts of three characters or fewer give an empty type and 0.
                propType = string.Empty;
                basePropValue = 0;
            }
        }
        /// <summary>
        /// 装备颜色
        /// </summary>
        /// <param name="str"></param>
        private void upGradeColor(string str)
        {
            // Green is the default for white and for any unknown color; the chosen color is
            // applied to the label, the name and the item frame.
            string colorStr = "进阶到绿色装备";
            Color32 co = new Color32(0, 255, 0, 255);
            switch (str)
            {
                case "white":
                    break;
                case "green":
                    colorStr = "进阶到蓝色装备";
                    co = new Color32(0, 0, 255, 255);
                    break;
                case "blue":
                    colorStr = "进阶到紫色装备";
                    co = new Color32(168, 0, 255, 255);
                    break;
                case "purple":
                    colorStr = "进阶到橙色装备";
                    co = new Color32(255, 168, 0, 255);
                    break;
                case "orange":
                    colorStr = "已经是橙色装备";
                    co = new Color32(255, 168, 0, 255);
                    break;
                default:
                    break;
            }
            upgradeColorLabel.text = colorStr;
            upgradeColorLabel.color = co;
            nameLabel.color = co;
            itemFrameSprite.color = co;
        }
        private void forgeClick()
        {
            if (EquipUpgrade.currentItem.bagIndex > 0)
            {
                PopupClient.forgeEquip(string.Empty, EquipUpgrade.currentItem.bagIndex, forgeBack);
            }
            else
            {
                PopupClient.forgeEquip(EquipUpgrade.currentItem.type, 0, forgeBack);
            }
        }
        private void forgeBack(int code, JsonObject data)
        {
            int status = 0;
            if (data.ContainsKey("result"))
            {
                status = Convert.ToInt32(data["result"]);
            }
            // Success reloads the material counts, so setMaterial checks the button again.
            if (status == 1)
            {
                request();
            }
            // The message is shown for every status; a reply without "result" shows it for status
            // 0.
            messagePanel.open(ErrorData.getErrorString(status));
        }
        private void equipUpdate()
        {
            // equipmentData is not reloaded here, so the base property comes from the prototype
            // read in the last init.
            getPropString();
            long originalId = getId(EquipUpgrade.currentItem.id);
            if (EquipUpgrade.currentItem.id != originalId)//是进阶装备
            {
                equip = getEquipData(EquipUpgrade.currentItem.id);
                upGradeColor(equip.color);
                propLabel.text = propType + "+" + basePropValue + "([00ff00]+" + equip.propValue + "[-])";
            }
            else
            {
                propLabel.text = propType + "+" + basePropValue;
            }
        }
    }
}
