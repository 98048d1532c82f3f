using com.spring;
using com.spring.mainScene;
using com.spring.mainScene.Popups;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The bag popup (PackagePanel, its buttons under the names it tells them apart by, its
		/// cell prefab PackageItem) and the property popup's equipment tab: DragManager with its
		/// bag cells (the prefab EquipItem), the eight worn places, the piece's popup (EquipPopup)
		/// and the upgrade view (EquipUpgrade: strengthen, forge, recast with its gem list, and
		/// DiamondCompound), and the drag-and-drop columns (DragAndDropControlEquipment).
		/// </summary>
		static void bag(GameObject root, MainSceneControl main, PartFm part)
		{
			PackagePanel pack = main.packFm.AddComponent<PackagePanel>();
			UIButton[] buttons = { pack.allBtn, pack.wuQiBtn, pack.fangJuBtn, pack.yaoPinBtn, pack.otherBtn, pack.closeBtn, pack.strenghBtn, pack.equipBtn, pack.sellBtn, pack.auctionBtn, pack.tidyBtn };
			string[] names = { "Btn_All", "Btn_WuQi", "Btn_FangJu", "Btn_YaoPin", "Btn_Other", "Btn_Close", "Btn_QiangHua", "Btn_ZhuangBei", "Btn_Sell", "Btn_Auction", "Btn_Tidy" };
			for (int i = 0; i < buttons.Length; i++)
				place(buttons[i].gameObject, pack.transform, names[i]).AddComponent<BoxCollider>().size = new Vector3(100, 50, 0);
			message(pack.closeBtn.transform, root, "onCloseCurrentPanel");
			label(pack.equipBtn.transform, "Label");
			label(pack.sellBtn.transform, "Label");
			pack.grid.AddComponent<UIGrid>();
			pack.popup.gameObject.SetActive(false);
			GameObject cell = prefab(pack.itemPrefab.gameObject);
			Transform sprite = place(pack.itemPrefab.item.gameObject, cell.transform, "Item").transform;
			sprite.gameObject.AddComponent<UIButton>();
			sprite.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
			pack.itemPrefab.nameLabel.transform.parent = sprite;
			pack.itemPrefab.numLabel.transform.parent = sprite;

			DragManager drag = part.equipPanel.AddComponent<DragManager>();
			prefab(drag.equipItem.gameObject);
			icon(drag.equipItem);
			Transform show = drag.equipShow.transform;
			foreach (GameObject go in new GameObject[] { drag.grid, drag.staticBox, drag.rolePic.gameObject })
				go.transform.parent = show;
			drag.grid.AddComponent<UIGrid>();
			foreach (string kind in new string[] { "weapon", "armor", "helmet", "necklace", "ring", "belt", "shoes", "cloak" })
			{
				EquipItem worn = node(drag.staticBox.transform, kind).AddComponent<EquipItem>();
				worn.type = kind;
				icon(worn);
			}
			EquipPopup popup = drag.equipPopup;
			popup.transform.parent = show;
			popup.transform.localScale = Vector3.zero;
			place(popup.strenghenBtn.gameObject, popup.transform, "strengthenBtn");
			place(popup.collider.gameObject, popup.transform, "Sprite");
			label(popup.equipBtn.transform, "Label");
			message(popup.strenghenBtn.transform, drag.gameObject, "goStrengthen");

			EquipUpgrade up = drag.equipUpgrade.AddComponent<EquipUpgrade>();
			message(node(up.transform, "backBtn").transform, drag.gameObject, "goBackEquip");
			UIToggle[] toggles = { up.strengthenToggle, up.forgeToggle, up.recastToggle, up.compoundToggle };
			string[] tabs = { "StrengthenToggle", "ForgeToggle", "RecastToggle", "CompoundToggle" };
			for (int i = 0; i < tabs.Length; i++)
			{
				place(toggles[i].gameObject, up.transform, tabs[i]);
				toggles[i].group = 3;
			}
			up.strengthenToggle.startsActive = true;
			up.strengthenObject.AddComponent<EquipStrengthen>();
			up.forgeObject.AddComponent<EquipForge>();
			DiamondItem[] gems = gemCells(node(up.recastObject.transform, "gemPopup").transform, true);
			EquipRecast recast = up.recastObject.AddComponent<EquipRecast>();
			owns(recast, gems);
			UIButton[] holes = { recast.holeBtn1, recast.holeBtn2, recast.holeBtn3, recast.holeBtn4 };
			UISprite[] holeSprites = { recast.holeSprite1, recast.holeSprite2, recast.holeSprite3, recast.holeSprite4 };
			for (int i = 0; i < holes.Length; i++)
			{
				place(holes[i].gameObject, recast.transform, "holeBtn_" + (i + 1));
				holeSprites[i].transform.parent = holes[i].transform;
			}
			gems = gemCells(up.compoundObject.transform, false);
			owns(up.compoundObject.AddComponent<DiamondCompound>(), gems);
			foreach (GameObject panel in new GameObject[] { drag.equipUpgrade, up.forgeObject, up.recastObject, up.compoundObject })
				panel.SetActive(false);

			columns(node(show, "DragEquipment").AddComponent<DragAndDropControlEquipment>());
		}

		/// <summary>A cell of the equipment tab: its icon is the sprite of the button itself.</summary>
		static void icon(EquipItem cell)
		{
			UnityEngine.Object.Destroy(cell.itemSprite.gameObject);
			cell.itemSprite = cell.gameObject.AddComponent<UISprite>();
			cell.gameObject.AddComponent<UIButton>();
		}

		/// <summary>
		/// Five gem cells (DiamondItem) item_1 to item_5 under parent, for the script that lists
		/// them: the stand-in would hand it one cell five times, so owns sets them in order.
		/// </summary>
		static DiamondItem[] gemCells(Transform parent, bool recast)
		{
			DiamondItem[] cells = new DiamondItem[5];
			for (int i = 0; i < cells.Length; i++)
			{
				cells[i] = node(parent, "item_" + (i + 1)).AddComponent<DiamondItem>();
				cells[i].isRecast = recast;
			}
			return cells;
		}

		static void owns(Component owner, DiamondItem[] cells)
		{
			for (int i = 0; i < cells.Length; i++)
				owner.GetType().GetField("item_" + (i + 1)).SetValue(owner, cells[i]);
		}

		/// <summary>
		/// Four columns 150 apart, two that take anything (typeID -1) and one each for the types
		/// 1 and 2, and an item of each type in the first two, which a drag (UIDragObject) moves
		/// and a double click sends to its column.
		/// </summary>
		static void columns(DragAndDropControlEquipment control)
		{
			Transform columns = node(control.transform, "columns").transform, items = node(control.transform, "items").transform;
			control.equipColumnGroupObjectList.Add(columns.gameObject);
			control.equipGroupObjectList.Add(items.gameObject);
			int[] types = { -1, -1, 1, 2 };
			for (int i = 0; i < types.Length; i++)
			{
				GameObject column = node(columns, "column" + (i + 1));
				column.AddComponent<UISprite>().width = column.GetComponent<UISprite>().height = 80;
				column.transform.localPosition = new Vector3(150 * i - 225, 0, 0);
				EquipmentColumnType type = column.AddComponent<EquipmentColumnType>();
				UnityEngine.Object.Destroy(type.equipObject);
				type.equipObject = null;
				type.columnID = i + 1;
				type.typeID = types[i];
				if (i >= 2)
					continue;
				GameObject item = node(items, "equip" + (i + 1));
				item.AddComponent<UISprite>().width = item.GetComponent<UISprite>().height = 80;
				item.transform.localPosition = column.transform.localPosition;
				DragAndDropEquipItem drag = item.AddComponent<DragAndDropEquipItem>();
				UnityEngine.Object.Destroy(drag.euipColumnObject);
				drag.euipColumnObject = column;
				drag.itemTypeId = i + 1;
				type.equipObject = item;
				item.AddComponent<UIDragObject>();
				UIButtonMessage twice = item.AddComponent<UIButtonMessage>();
				twice.trigger = UIButtonMessage.Trigger.OnDoubleClick;
				twice.functionName = "onMouseDoubleClick";
			}
		}
	}
}
