/*
 * Lets an item be dragged or double-clicked between slots, asking DragAndDropControlEquipment for
 * the target slot. While dragged, the item is reparented under DragParentObject if one is set. It
 * is put back under its original parent on release, before the drop is resolved. Moving into an
 * occupied slot swaps the two items: both slots' equipObject fields and both items'
 * euipColumnObject links are updated, and each item tweens to its new slot. Each tween also scales
 * to the destination slot's equipObjectScale, so euipColumnObject is always set before doHoToween
 * is called.
 */
using UnityEngine;
using Holoville.HOTween;

namespace com.spring.mainScene
{
	/// <summary>
	/// 可拖放的装备
	/// </summary>
	public class DragAndDropEquipItem : MonoBehaviour
	{
		/// <summary>
		/// Zero means Start replaces the value with the widget's size.
		/// </summary>
		public int rangeWidth;
		public int rangeHeight;
		public int itemId;
		public int itemTypeId;
		public DragAndDropControlEquipment dControlEquipment;
		/// <summary>
		/// The slot this item sits in; it is dereferenced on every drop and double-click.
		/// </summary>
		public GameObject euipColumnObject;
		private Vector3 targetVector;
		private bool isDrag;
		private GameObject parentObject;

		/// <summary>
		/// 拖动结束后放入重叠的装备栏
		/// </summary>
		public void onDragMouseUp()
		{
			GameObject column = dControlEquipment.columnOverlapping(rangeWidth, rangeHeight, gameObject.transform.localPosition, itemTypeId);
			// The default target is the current slot, so a drop on nothing, or a refused drop,
			// tweens the item back.
			targetVector = euipColumnObject.transform.localPosition;
			// An occupant that does not fit this item's old column keeps its place, and this item
			// goes back.
			EquipmentColumnType oldColumnType = euipColumnObject.GetComponent<EquipmentColumnType>();
			GameObject occupant = column != null ? column.GetComponent<EquipmentColumnType>().equipObject : null;
			// The target must be another slot, and the swap must leave the occupant in a slot that
			// accepts it. For example, a ring moving from a general slot onto a full weapon slot
			// swaps. A ring moving from a ring slot onto a general slot holding a sword returns
			// instead.
			if (column != null && column != euipColumnObject && (occupant == null || oldColumnType.typeID == -1 || occupant.GetComponent<DragAndDropEquipItem>().itemTypeId == oldColumnType.typeID))
			{
				Vector3 columnPos = column.transform.localPosition;
				EquipmentColumnType columnType = column.GetComponent<EquipmentColumnType>();
				if (columnType.equipObject != null)
				{
					columnType.equipObject.GetComponent<DragAndDropEquipItem>().euipColumnObject = euipColumnObject;
					doHoToween(columnType.equipObject, targetVector);
					euipColumnObject.GetComponent<EquipmentColumnType>().equipObject = columnType.equipObject;
				}
				else
				{
					// The target was empty, so the old slot is left free.
					euipColumnObject.GetComponent<EquipmentColumnType>().equipObject = null;
				}
				columnType.equipObject = gameObject;
				euipColumnObject = column;
				targetVector = columnPos;
			}
			doHoToween(gameObject, targetVector);
		}

		/// <summary>
		/// 双击装备时移到对应的装备栏
		/// </summary>
		public void onMouseDoubleClick()
		{
			// The current slot's typeID selects the search direction.
			GameObject column = dControlEquipment.equipDoubleClick(itemTypeId, euipColumnObject.GetComponent<EquipmentColumnType>().typeID);
			targetVector = euipColumnObject.transform.localPosition;
			// Without a target nothing moves, and unlike a drop there is no tween back.
			if (column != null)
			{
				Vector3 columnPos = column.transform.localPosition;
				EquipmentColumnType columnType = column.GetComponent<EquipmentColumnType>();
				if (columnType.equipObject != null)
				{
					columnType.equipObject.GetComponent<DragAndDropEquipItem>().euipColumnObject = euipColumnObject;
					doHoToween(columnType.equipObject, targetVector);
					euipColumnObject.GetComponent<EquipmentColumnType>().equipObject = columnType.equipObject;
				}
				else
				{
					euipColumnObject.GetComponent<EquipmentColumnType>().equipObject = null;
				}
				columnType.equipObject = gameObject;
				euipColumnObject = column;
				targetVector = columnPos;
				doHoToween(gameObject, targetVector);
			}
		}

		void Start()
		{
			isDrag = false;
			// Captured once; release restores this parent.
			parentObject = gameObject.transform.parent.gameObject;
			UIWidget widget = gameObject.transform.GetComponent<UIWidget>();
			if (rangeWidth == 0)
			{
				rangeWidth = widget.width;
			}
			if (rangeHeight == 0)
			{
				rangeHeight = widget.height;
			}
			targetVector = gameObject.transform.localPosition;
		}

		void OnPress(bool isPress)
		{
			// Drop handling runs only on a release that follows a drag, so plain clicks leave
			// slots alone.
			if (!isPress && isDrag)
			{
				// Restoring the parent first puts localPosition back in the slots' space before
				// the overlap test reads it.
				gameObject.transform.parent = parentObject.transform;
				onDragMouseUp();
			}
			if (isDrag)
			{
				isDrag = false;
			}
		}

		void OnDrag()
		{
			if (!isDrag)
			{
				isDrag = true;
				if (dControlEquipment.DragParentObject != null)
				{
					gameObject.transform.parent = dControlEquipment.DragParentObject.transform;
				}
			}
		}

		/// <summary>
		/// 缓动到目标位置并按装备栏缩放
		/// </summary>
		void doHoToween(GameObject tObj, Vector3 tVc)
		{
			EquipmentColumnType columnType = tObj.GetComponent<DragAndDropEquipItem>().euipColumnObject.GetComponent<EquipmentColumnType>();
			float scale = columnType.equipObjectScale;
			TweenParms parms = new TweenParms();
			parms.Prop("localPosition", tVc);
			parms.Prop("localScale", new Vector3(scale, scale, scale));
			parms.Ease(EaseType.EaseInOutSine);
			// The tween runs for 0.1 seconds with sine ease in and out, setting uniform scale
			// together with position.
			HOTween.To(tObj.transform, 0.1f, parms);
		}
	}
}
