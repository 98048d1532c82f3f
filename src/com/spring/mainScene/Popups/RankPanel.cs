/*
 * Builds one toggle per ranking category from DataCache.typeList, and one RankItem for every entry
 * of every category, with only the selected category's rows visible. A typeList update rebuilds
 * the rows and keeps the selection through currentType. A toggle change calls changeRank, which
 * switches row visibility without rebuilding.
 */
using System;
using System.Collections.Generic;
using com.spring.jsgs.domain;
using UnityEngine;
using SimpleJson;

namespace com.spring.mainScene.Popups
{
	public class RankPanel : MonoBehaviour
	{
		public UIToggle tog_menu;
		public UIGrid grid;
		public RankItem rankItem;
		private List<RankItem> itemList;
		private List<TypeData> dataList;
		private List<MasterData> masterList;
		private List<GameObject> objList;

		private bool isFirst = true;
		/// <summary>
		/// 0 until a toggle is chosen, meaning the first category is shown.
		/// </summary>
		private int currentType;
		
		void Start ()
		{
			masterList = DataCache.masterList.masterList;
			dataList = DataCache.typeList.typeList;
			itemList = new List<RankItem> ();
			DataCache.typeList.addListener (updateItem);
			initMenu ();
			init ();
		}

		void OnDestroy ()
		{
			DataCache.typeList.removeListener (updateItem);
		}

		void initMenu ()
		{
			clearChild ();
			// Toggles sit 140 apart from x = -270: the first at -270, the third at 10. Each is
			// named after its type id, which btnClick parses back.
			for (int i =dataList.Count,j=0; j< i; j++) {
				GameObject obj = Instantiate (tog_menu.gameObject) as GameObject;
				obj.transform.parent = gameObject.transform;
				UIToggle toggle = obj.GetComponent<UIToggle> ();
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = new Vector3 (-270 + j * 140, 422, 0);
				obj.name = dataList [j].type.ToString ();
				toggle.GetComponentInChildren<UILabel> ().text = dataList [j].name;
				var spr = toggle.transform.FindChild ("Sprite").GetComponent<UISprite> ();
				if (j > 0) {
					spr.alpha = 0;

				}else{
					// Only the first toggle starts on and shows its sprite.
					toggle.startsActive=true;
					spr.alpha=1;
				}
				objList.Add(obj);
				EventDelegate.Set (toggle.onChange,btnClick);
			}
		}

		/// <summary>
		/// Creates objList, which initMenu fills, so it must run first.
		/// </summary>
		void clearChild(){
			if(objList!=null&&objList.Count>0){
				for(int i =0;i<objList.Count;i++){
					Destroy(objList[i]);
				}
			}
			objList=new List<GameObject> ();
		}

		void clearGrid (GameObject go)
		{
			int childCount = grid.transform.childCount; 
			for (int i = 0; i < childCount; i++) {
				Destroy (grid.transform.GetChild (i).gameObject);
			}
			itemList = new List<RankItem> ();
		}

		private	void updateItem(){
			// parse makes a new list, so the panel takes it before rebuilding the rows.
			dataList = DataCache.typeList.typeList;
			init ();
		}

		void init ()
		{
			clearGrid (grid.gameObject);

			for (int i = 0; i<dataList.Count; i++) {
				for (int j = 0; j<dataList[i].rankList.Count; j++) {
					GameObject item = Instantiate (rankItem.gameObject) as GameObject;
					item.SetActive (true);
					item.transform.parent = grid.transform;
					item.transform.localScale = Vector3.one;
					item.transform.localPosition = Vector3.zero;
					RankItem ri = item.GetComponent<RankItem> ();
					ri.typeId=dataList[i].type;
					// Rank numbers restart at 1 within each category.
					ri.setData (dataList [i].rankList [j], j + 1, getMasterName (dataList [i].rankList [j].menpaiId));
					item.name = string.Format ("{0}_{1:D3}", "item_", j);
					// Only the selected category is visible; the first one until another is chosen,
					// to match the toggle created as active.
					if (currentType == 0 ? i>0 : ri.typeId != currentType) {
						item.SetActive(false);
					} else {
						item.SetActive(true);
					}
					itemList.Add (ri);
				}
			}
			grid.repositionNow = true;
		}

		private void btnClick(){
			// The first onChange notification is ignored; after that only the toggle that turns on
			// switches the category.
			if(!isFirst){
				UIToggle ut=UIToggle.current;
				int toggleId=0;
				if(ut.value){
					toggleId=Convert.ToInt32(ut.name);
					changeRank(toggleId);
				}
			}
			isFirst=false;
		}

		private void changeRank(int id){
			currentType = id;
			for(int i =0;i<itemList.Count;i++){
				itemList[i].gameObject.SetActive(id==itemList[i].typeId);
			}
			this.grid.repositionNow=true;
			// Needs a UIScrollView on the grid's parent.
			grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}

		private string getMasterName (long id)
		{
			for (int i = 0; i < masterList.Count; i++) {
				if (masterList [i].id == id)
					return masterList [i].name;
			}
			// An unknown menpai id gives an empty name.
			return string.Empty;
		}

	}
}
