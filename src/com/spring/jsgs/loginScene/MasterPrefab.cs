/*
 * Marks one master list item as selected (red name, visible mark) or unselected (gray name, hidden
 * mark), and sets its name text.
 */
using UnityEngine;

namespace com.spring.jsgs.loginScene
{
	public class MasterPrefab : MonoBehaviour
	{
		public UILabel masterName;
		public UISprite mark;
		public UISprite background;		
		
		public void setGray(){
			masterName.color=Color.red;
			mark.gameObject.SetActive(true);
		}
		
		public void reset(){
			masterName.color=Color.gray;
			mark.gameObject.SetActive(false);
		}
		
		public void setData(string name){
			masterName.text=name;
		}
		// Use this for initialization
		void Start ()
		{
		}
	}
}
