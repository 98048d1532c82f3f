/*
 * Switches an equipment upgrade popup between its strengthen, forge, recast and compound
 * sub-panels, each shown or hidden by its own toggle. The strengthen, recast and forge panels are
 * re-initialised whenever they are active and the popup starts, is re-enabled while the player
 * state is 2, or receives a "GetEquipInfo" message. That message's first argument is stored in the
 * static currentItem before the re-initialisation runs.
 */
using UnityEngine;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;

namespace com.spring.mainScene.Popups{
	public class EquipUpgrade:MonoBehaviour{

		public UIToggle strengthenToggle;
		public UIToggle forgeToggle;
		public UIToggle recastToggle;
		public UIToggle compoundToggle;
		
		public GameObject strengthenObject;
		public GameObject forgeObject;
		public GameObject recastObject;
		public GameObject compoundObject;

		public MessagePanel messagePanel;
		/// <summary>
		/// Static, so the value is shared by every instance and outlives this popup; getEquipItem
		/// assigns it before calling init.
		/// </summary>
		public static EquipItem currentItem;
		
		// Use this for initialization
		void Start () {
			EventDelegate.Set(strengthenToggle.onChange,onMenuClick);
			EventDelegate.Set(forgeToggle.onChange,onMenuClick);	
			EventDelegate.Set(recastToggle.onChange,onMenuClick);	
			EventDelegate.Set(compoundToggle.onChange,onMenuClick);	

			MessageManager.addListener("GetEquipInfo",getEquipItem);

			init ();
			// Unity runs OnEnable before Start, so this call repeats the state check after the
			// listeners exist; with state 2, init runs twice on first start.
			OnEnable ();
		}

		void OnEnable(){
			if (DataCache.playerData.state == 2) {
				init();
			}
		}

		private void init(){
			// Only sub-panels that are currently active are initialised, and the compound panel
			// has no init step here.
			if (strengthenObject.activeSelf){
				strengthenObject.GetComponent<EquipStrengthen>().init();
			}

			if (recastObject.activeSelf){
				recastObject.GetComponent<EquipRecast>().init();
			}

			if (forgeObject.activeSelf) {
				forgeObject.GetComponent<EquipForge>().init();
			}

		}

		void getEquipItem(Message msg){
			currentItem = (EquipItem)msg.args [0];
			init ();
		}

		void onMenuClick(){
			UIToggle current = UIToggle.current;
			string toggleName = current.name;
			bool state = current.value;
					
			// The toggle's GameObject name selects the panel, so a renamed toggle falls to default
			// and does nothing; init runs only when a toggle turns on.
			switch(toggleName){
			case "StrengthenToggle":
				popupManager(strengthenObject,state);			
				if(state){
					strengthenObject.GetComponent<EquipStrengthen>().init();
				}
				break;
			case "ForgeToggle":
				popupManager (forgeObject,state);
				if(state)
				{
					forgeObject.GetComponent<EquipForge>().init();
				}
				break;
			case "RecastToggle":
				popupManager(recastObject,state);
				if(state)
				{
					recastObject.GetComponent<EquipRecast>().init();
				}
				break;		
			case "CompoundToggle":
				popupManager(compoundObject,state);
				break;
			default:
				break;
			}
		}

		private void popupManager(GameObject go, bool active){
			go.SetActive (active);
		}
	}
}
