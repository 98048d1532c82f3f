/*
 * Lets the player pick a master from the cached list, shows its name, description and allowed sex,
 * and submits the choice. Start loads the list from DataCache and builds one clickable item per
 * entry under masterParent. Each item's GameObject name holds its id, which masterClick parses
 * back to find the matching entry. masterId and index carry the selection to submitBtn, which
 * dispatches ROLE_REGIST.
 */
using UnityEngine;
using System.Collections.Generic;
using com.spring.jsgs.domain;
using garnotix.units;

namespace com.spring.jsgs.loginScene
{
	public class MasterPanel : MonoBehaviour
	{
		public UIButton ensureBtn;
		public UIButton backBtn;
		public UILabel masterLabel;
		public UILabel masterInfo;
		public UIToggle manTog;
		public UIToggle womanTog;
		#region public parameter after
		public GameObject masterParent;
		public GameObject masterPrefab;
		private List<MasterPrefab> prefabList;
		private List<MasterData> dataList;
		private MasterList ml;
		private int masterId;
		/// <summary>
		/// Index into dataList of the shown entry; it stays 0 until a click, which matches the
		/// first item that init selects.
		/// </summary>
		private int index;
		
		#endregion		
		// Use this for initialization
		void Start ()
		{
			prefabList=new List<MasterPrefab>();
			ml=DataCache.masterList;
			dataList=ml.masterList;	
			EventDelegate.Set (ensureBtn.onClick, submitBtn);
			init ();
		}
		
		private void init(){			
			int itemSum = dataList.Count;
			
			// Spreads the items across 420 units; a single entry stands at 0.
			int itemWidth=itemSum>1?420/(itemSum-1):0;
			for(int i=0;i<itemSum;i++){
				GameObject go=Instantiate(masterPrefab) as GameObject;
				go.transform.parent=masterParent.transform;
				// With four entries, itemWidth is 140 and the items sit at x = 0, 140, 280 and
				// 420.
				Vector3 tempV3=new Vector3(i*itemWidth,0,0);
				go.transform.localPosition=tempV3;
				go.transform.localScale=Vector3.one;
				go.name=dataList[i].id+"";
				UIButton tempBtn=go.GetComponent<UIButton>();
				
				MasterPrefab masterItem=go.GetComponent<MasterPrefab>();
				if(i==0){
					masterItem.setGray();
					masterId=dataList[i].id;
				}
				masterItem.setData(dataList[i].name);
				prefabList.Add(masterItem);
				EventDelegate.Set(tempBtn.onClick,new EventDelegate.Callback(masterClick));
				
			}	
			setInfo(0);
		}
		
		private void masterClick(){
			UIButton btn=UIButton.current;
			setBackAll();
			btn.GetComponent<MasterPrefab>().setGray();
			// Depends on init naming each item after its id.
			masterId=System.Convert.ToInt32(btn.name);
			for(int i=0;i<dataList.Count;i++){
				if(masterId==dataList[i].id){
					index=i;
					setInfo(i);
				}
			}
			
			
		}
		
		
		
		private void setBackAll(){
			for(int i=0;i<prefabList.Count;i++){
				prefabList[i].reset();
			}
		}
		
		private void setInfo(int i){
			masterLabel.text=dataList[i].name;
			masterInfo.text=dataList[i].desc;
			// Above 1 the player may use either toggle; 1 or 0 forces man or woman and locks both
			// toggles by disabling their colliders.
			if(dataList[i].sex>1){
				manTog.GetComponent<BoxCollider>().enabled=true;
				womanTog.GetComponent<BoxCollider>().enabled=true;
			}else if(dataList[i].sex==1){
				manTog.value=true;
				manTog.GetComponent<BoxCollider>().enabled=false;
				womanTog.GetComponent<BoxCollider>().enabled=false;
			}else if(dataList[i].sex==0){
				womanTog.value=true;
				manTog.GetComponent<BoxCollider>().enabled=false;
				womanTog.GetComponent<BoxCollider>().enabled=false;
			}
		}
		
		private void submitBtn(){		
			int sex=0;
			if(manTog.value){
				sex=1;
			}else{
				sex=0;
			}
			// sex is 1 when the man toggle is on and 0 otherwise.
			MessageManager.dispatch(MessageCommand.ROLE_REGIST,masterId,sex,dataList[index].name);
		}
		
		
	}
}
