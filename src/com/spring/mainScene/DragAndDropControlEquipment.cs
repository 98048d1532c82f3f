/*
 * Builds, at Start, one list of slot children per inspector group, then answers slot lookups for
 * items. It finds which slot a dropped item overlaps and which slot a double-clicked item should
 * move to. Slots are read through their EquipmentColumnType, where a typeID of -1 accepts any item
 * type. Lookups read only the lists built in Start, so children added to a group later are not
 * seen.
 */
using System.Collections.Generic;
using UnityEngine;
using garnotix.units;

namespace com.spring.mainScene
{
	/// <summary>
	/// 装备拖放控制,管理所有装备栏
	/// </summary>
	public class DragAndDropControlEquipment : MonoBehaviour
	{
		public GameObject DragParentObject;
		public List<GameObject> equipGroupObjectList = new List<GameObject>();
		public List<GameObject> equipColumnGroupObjectList = new List<GameObject>();
		/// <summary>
		/// Index i of each outer list lines up with index i of the matching inspector list.
		/// </summary>
		private List<List<GameObject>> eqGroupObjectList = new List<List<GameObject>>();
		private List<List<GameObject>> eqColumnGroupObjectList = new List<List<GameObject>>();

		/// <summary>
		/// 查找与装备位置重叠且类型匹配的装备栏
		/// </summary>
		public GameObject columnOverlapping(int eqWidth, int eqHeight, Vector3 eqVc, int eqType)
		{
			GameObject result = null;
			// Groups and children are walked in list order, which decides the winner when several
			// slots match.
			for (int groupCount = eqColumnGroupObjectList.Count, i = 0; i < groupCount; i++)
			{
				for (int columnCount = eqColumnGroupObjectList[i].Count, j = 0; j < columnCount; j++)
				{
					GameObject column = eqColumnGroupObjectList[i][j];
					EquipmentColumnType columnType = column.GetComponent<EquipmentColumnType>();
					if (columnType != null)
					{
						// A slot qualifies if it takes exactly this item type or takes any type
						// (-1).
						if (columnType.typeID == eqType || columnType.typeID == -1)
						{
							Vector3 columnPos = column.transform.localPosition;
							UIWidget widget = column.transform.GetComponent<UIWidget>();
							int width = widget.width;
							int height = widget.height;
							// Overlap test on local positions with integer half sizes. For
							// example, a slot 80 wide and an item 61 wide give 40 + 30 = 70, so
							// centres up to 70 apart on x overlap. The check is only meaningful
							// when the slot and item positions are in the same parent space.
							if (Mathf.Abs(columnPos.x - eqVc.x) <= width / 2 + eqWidth / 2 && Mathf.Abs(columnPos.y - eqVc.y) <= height / 2 + eqHeight / 2)
							{
								result = column;
								// The first qualifying slot wins; later overlapping slots are not
								// examined.
								return result;
							}
						}
					}
					else
					{
						// A child without EquipmentColumnType is logged and skipped.
						LogManager.debug("You EquipmentColumn Missing EquipmentColumnType!");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// 双击装备时查找目标装备栏
		/// </summary>
		public GameObject equipDoubleClick(int eqType, int eqColumnType)
		{
			GameObject result = null;
			int groupCount = eqColumnGroupObjectList.Count;
			// eqColumnType is the typeID of the item's current slot. An item in a general slot
			// (-1) looks for a typed slot of its own type; an item in a typed slot goes back to a
			// free general slot.
			if (eqColumnType == -1)
			{
				List<GameObject> emptyColumns = new List<GameObject>();
				List<GameObject> usedColumns = new List<GameObject>();
				for (int i = 0; i < groupCount; i++)
				{
					for (int columnCount = eqColumnGroupObjectList[i].Count, j = 0; j < columnCount; j++)
					{
						EquipmentColumnType columnType = eqColumnGroupObjectList[i][j].GetComponent<EquipmentColumnType>();
						// Only typed slots of the item's own type are collected, split by whether
						// they hold an item.
						if (columnType.typeID != -1 && columnType.typeID == eqType)
						{
							if (columnType.equipObject == null)
							{
								emptyColumns.Add(eqColumnGroupObjectList[i][j]);
							}
							else
							{
								usedColumns.Add(eqColumnGroupObjectList[i][j]);
							}
						}
					}
				}
				// Empty slots are preferred. If all matching slots are full, the lowest-numbered
				// full one is returned and the caller swaps the items. The result is null if
				// nothing matches.
				if (emptyColumns.Count > 0)
				{
					result = CompareID(emptyColumns);
				}
				else if (usedColumns.Count > 0)
				{
					result = CompareID(usedColumns);
				}
			}
			else
			{
				for (int i = 0; i < groupCount; i++)
				{
					for (int columnCount = eqColumnGroupObjectList[i].Count, j = 0; j < columnCount; j++)
					{
						EquipmentColumnType columnType = eqColumnGroupObjectList[i][j].GetComponent<EquipmentColumnType>();
						// The first empty general slot in list order is returned; if none is free
						// the result stays null and the item does not move.
						if (columnType.typeID == -1 && columnType.equipObject == null)
						{
							result = eqColumnGroupObjectList[i][j];
							return result;
						}
					}
				}
			}
			return result;
		}

		void Start()
		{
			// Lookups before this run see empty lists and return null.
			findObjectAdd(equipColumnGroupObjectList, eqColumnGroupObjectList);
			findObjectAdd(equipGroupObjectList, eqGroupObjectList);
		}

		/// <summary>
		/// 将每个分组的子对象加入列表
		/// </summary>
		void findObjectAdd(List<GameObject> groupObjectList, List<List<GameObject>> groupChildList)
		{
			for (int groupCount = groupObjectList.Count, i = 0; i < groupCount; i++)
			{
				int childCount = groupObjectList[i].transform.childCount;
				// Only direct children are taken, in sibling order.
				groupChildList.Add(new List<GameObject>());
				for (int j = 0; j < childCount; j++)
				{
					groupChildList[i].Add(groupObjectList[i].transform.GetChild(j).gameObject);
				}
			}
		}

		/// <summary>
		/// 取栏位编号最小的装备栏
		/// </summary>
		GameObject CompareID(List<GameObject> gObjList)
		{
			// An empty list gives null.
			GameObject result = null;
			for (int i = 0; i < gObjList.Count; i++)
			{
				if (result != null)
				{
					EquipmentColumnType current = gObjList[i].GetComponent<EquipmentColumnType>();
					EquipmentColumnType best = result.GetComponent<EquipmentColumnType>();
					// Strict less-than keeps the earlier entry on a tie. For example, IDs 3, 1, 1
					// pick the second element.
					if (current.columnID < best.columnID)
					{
						result = gObjList[i];
					}
				}
				else
				{
					result = gObjList[i];
				}
			}
			return result;
		}
	}
}
