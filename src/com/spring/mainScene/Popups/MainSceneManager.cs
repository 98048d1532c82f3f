/*
 * Links the main scene's six menu toggles to their popup panels: each toggle change shows or hides
 * a panel chosen by the toggle's GameObject name. The JiangHu toggle opens nothing, the social
 * panel hides the personal info panel while shown, and the package panel's init runs whenever its
 * toggle changes. goToEquip simply switches on the role toggle.
 */
using UnityEngine;
using SimpleJson;
using com.spring.jsgs;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;


namespace com.spring.mainScene.Popups{
	public class MainSceneManager : MonoBehaviour {

		public GameObject personPanel;//个人信息
		public GameObject rolePanel;//设置
		public GameObject packagePanel;//背包
		public GameObject taskPanel;//剧情
		public GameObject socialPanel;//社交
		public GameObject rechargePanel;//充值
		
		
		public UIToggle jhTog;//江湖
		public UIToggle jsTog;//角色
		public UIToggle rwTog;//任务
		public UIToggle bbTog;//包袱
		public UIToggle sjTog;//社交
		public UIToggle czTog;

		// Use this for initialization
		void Start () {
			EventDelegate.Set(jhTog.onChange,doChange);
			EventDelegate.Set(jsTog.onChange,doChange);
			EventDelegate.Set(rwTog.onChange,doChange);
			EventDelegate.Set(bbTog.onChange,doChange);
			EventDelegate.Set(sjTog.onChange,doChange);
			EventDelegate.Set(czTog.onChange,doChange);

			BindEventListener.init();
		}
		
		void doChange(){
			
			UIToggle current = UIToggle.current;
			string toggleName = current.name;
			bool state = current.value;
			
			// Names must match the toggle GameObjects exactly; unmatched names do nothing.
			switch(toggleName){
			case "Checkbox_JiangHu":
				break;
				
			case "Checkbox_JueSe":
				popupManager(rolePanel,state);
				break;
				
			case "Checkbox_RenWu":
				popupManager(taskPanel,state);
				break;
			case "Checkbox_BaoGuo":
				popupManager(packagePanel,state);
				// init runs on both turning on and turning off.
				packagePanel.GetComponent<PackagePanel>().init();
				break;
				
			case "Checkbox_SheJiao":
				popupManager(socialPanel,state);
				break;
				
			case "Checkbox_ChongZhi":
				popupManager(rechargePanel,state);
				break;
				
			default:break;
			}
		}
		
		private void popupManager(GameObject go, bool active){
			go.SetActive (active);
			if(go==socialPanel){
				// Personal info and social panels are never shown together.
				personPanel.SetActive(!active);
			}
		}

		public void goToEquip(long id, string type,int bagIndex){
		
			// Setting value raises the toggle's onChange, which reaches doChange and shows
			// rolePanel.
			jsTog.value = true;

		}
	}
}
