/*
 * Drives a loading bar from three messages. Init and login set random partial values; the server
 * list fills the bar and hides the object half a second later.
 */
using UnityEngine;
using garnotix.units;

namespace com.spring.jsgs.loginScene
{
	public class StatuShow : MonoBehaviour
	{
		public UILabel label;

		public UISlider slider;

		void Start(){

			label.text = "正在初始化..";

			slider.value = 0;

			MessageManager.addListener ("jsgs.uc.init", ucInit);

			MessageManager.addListener ("jsgs.uc.login", ucLogin);

			MessageManager.addListener ("GetSeverList", ucServerList);
		}

		private void ucInit(){
			float r = UnityEngine.Random.Range(0.1f,0.3f);
			slider.value = r;
			label.text = "正在登陆..";
		}

		private void ucLogin(){
			float r = UnityEngine.Random.Range(0.4f,0.8f);
			slider.value = r;
			label.text = "正在获取服务器列表..";
		}

		private void ucServerList(){
			slider.value = 1;
			label.text = "加载完成";

			Invoke("close",0.5f);
		}
		
		private void close(){
			gameObject.SetActive(false);
		}
	}
}
