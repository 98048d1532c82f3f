/*
 * Scrolls the message label by hand: a press records the pointer's y and the allowed range, and
 * each drag of more than 10 pixels moves the label 25 units up or down, refusing any step that
 * leaves the range.
 */
using UnityEngine;


/// <summary>
/// 手动控制信息面板中的信息Label的移动。之所以不采用UIScrollView，是因为
/// 面板采用插入方式排序，如果通过UIScrollView会导致猛插入时的混乱
/// </summary>
namespace com.spring.mainScene.Popups{
	public class InfoMsgLabelControl : MonoBehaviour {
		
		public GameObject labelObj;

		private float startPointY;
		private float endPointY;

		private float maxY;
		private float minY;
		// Use this for initialization
		void Start () {	
		}

		void OnPress(bool isPress){
			if(isPress){
				startPointY = System.Convert.ToInt32(Input.mousePosition.y);

				float lh = labelObj.GetComponent<UILabel>().height;
				
				maxY = 18;
				// The range depends on label height: a 300-high label gives minY -160, so y may
				// run from -160 to 18.
				minY = 140 - lh;

			}
		}

		void OnDrag(){
			endPointY = System.Convert.ToInt32(Input.mousePosition.y);
			
			float disY = endPointY - startPointY;
			if(System.Math.Abs(disY)>10){

				Vector3 pos = labelObj.transform.localPosition;

				startPointY = endPointY;
				if(disY<0){
					pos.y-=25;
				}else{
					pos.y+=25;
				}

				if(pos.y>maxY||pos.y<minY)
					return;

				labelObj.transform.localPosition = pos;
			}
		}
	}
}
