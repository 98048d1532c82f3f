/*
 * Places this object as a pointer sign beside a button and later returns it to a holder object. A
 * "Novice.openInstruction" message supplies the button and a location code to showSign, and a
 * "Novice.closeInstruction" message or a click on that button calls hideSign. currentBtn records
 * the button whose click handler is attached, so each new show first detaches the previous one.
 */
using UnityEngine;
using garnotix.units;
using System;
namespace com.spring.mainScene
{
	public class SignControl : MonoBehaviour {
		public GameObject parentObj;
		public float signWidth = 100;
		public float signHeight = 100;
		private UIButton currentBtn;
		public SignControl()
		{

		}
		public void showSign(GameObject btn, int location)
		{
			if(currentBtn != null)
			{
				hideSign();
			}
			BoxCollider collider = btn.GetComponent<BoxCollider>();
			currentBtn = btn.GetComponent<UIButton>();
			if(currentBtn != null)
			{
				EventDelegate.Add(currentBtn.onClick, new EventDelegate.Callback(onBtnClick));
			}
			Vector3 rot = new Vector3(0,0,0);
			float btnWidth = collider.size.x;
			float btnHeight = collider.size.y;
			float btnX = btn.transform.localPosition.x;
			float btnY = btn.transform.localPosition.y;
			float signWidth = this.signWidth;
			float signHeight = this.signHeight;
			float px = 0;
			float py = 0;
			// Location 1 is above, 2 below flipped 180 degrees, 3 left, 4 right; other codes leave
			// px and py at 0, unrotated. A button at y 0 with height 50 and signHeight 100 gives
			// py 75 for location 1.
			if(location == 1){
				px = btnX;
				py = btnY + btnHeight/2 + signHeight/2;
				
			} else if(location == 2){
				px = btnX;
				py = btnY - btnHeight/2 - signHeight/2;
				rot = new Vector3(0,0,180);
			} else if(location == 3){
				px = btnX - btnWidth/2 - signWidth/2;
				py = btnY;
				rot = new Vector3(0,0,90);
			} else if(location == 4){
				px = btnX + btnWidth/2 + signWidth/2;
				py = btnY;
				rot = new Vector3(0,180,90);
			}

			// Inside a "Grid", the sign goes to the grid's parent at x 0, shifted by the grid's
			// own y.
			if(btn.transform.parent.gameObject.name != "Grid"){
				gameObject.transform.parent = btn.transform.parent.gameObject.transform;
				gameObject.transform.localPosition = new Vector3(px,py,0);
			} else {
				gameObject.transform.parent = btn.transform.parent.parent.gameObject.transform;
				gameObject.transform.localPosition = new Vector3(0,py + btn.transform.parent.localPosition.y,0);
			}
			gameObject.transform.localRotation = Quaternion.Euler(rot);
			gameObject.SetActive(true);
			gameObject.SetActive(false);
			gameObject.SetActive(true);
		}
		public void hideSign()
		{
			if(currentBtn != null)
			{
				EventDelegate.Remove(currentBtn.onClick, new EventDelegate.Callback(onBtnClick));
				currentBtn = null;
			}
			// Reparenting to parentObj pulls the sign out of the button's hierarchy before it is
			// hidden.
			this.gameObject.transform.parent = parentObj.transform;
			this.gameObject.SetActive(false);
		}
		void Awake()
		{
			garnotix.units.MessageManager.addListener("Novice.closeInstruction",hideSign,null,null);
			garnotix.units.MessageManager.addListener("Novice.openInstruction",openSign,null,null);
		}
		void OnDestroy()
		{
			garnotix.units.MessageManager.removeListener("Novice.closeInstruction",hideSign);
			garnotix.units.MessageManager.removeListener("Novice.openInstruction",openSign);
		}
		private void onBtnClick()
		{
			hideSign();
		}
		private void openSign(Message msg)
		{
			// args must hold the button first and the location code second.
			GameObject btn = msg.args[0] as GameObject;
			int location = Convert.ToInt32(msg.args[1]);
			showSign(btn,location);
		}
	}
}
