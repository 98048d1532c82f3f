/*
 * Per-slot data for the drag-and-drop code: order, accepted type (-1 for any), occupant, scale.
 */
using UnityEngine;

namespace com.spring
{
	/// <summary>
	/// 装备栏信息
	/// </summary>
	public class EquipmentColumnType : MonoBehaviour
	{
		public int columnID;
		public int typeID;
		public GameObject equipObject;
		public float equipObjectScale = 1f;
	}
}
