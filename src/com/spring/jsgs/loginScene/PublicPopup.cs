/*
 * Shows a one-button notice addressed to a player name, then runs the stored ok action and closes.
 * info fills the labels and grows the popup. colse shrinks it and deactivates it once the tween
 * ends.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

namespace com.spring.jsgs.loginScene
{
	public class PublicPopup : MonoBehaviour
	{
		public UILabel nickNameLabel;
		public UILabel contentLabel;
		public UIButton ensureBtn;
		
		public static Action cancleAction;
		
		private Action okAction;
		
		public void info(string name, string content, Action ok){
			// A null or empty name falls back to a fixed default.
			if( name == null || name == string.Empty ){
				name = "玩家";
			}
			nickNameLabel.text = "尊敬的"+ name +":";
			contentLabel.text=content;
			okAction=ok;			
			open();
		}
		
		public void setCollider(bool isOk){
			// Turns the UIButton on the child named Sprite on or off.
			this.gameObject.transform.FindChild("Sprite").GetComponent<UIButton>().enabled = isOk;
		}

		// Use this for initialization
		void Start ()
		{
			EventDelegate.Set(ensureBtn.onClick,new EventDelegate.Callback(ensure));
		}
		
		private void collider(GameObject go){
			if(cancleAction==null){
				colse();
			}else{
				cancleAction();
			}
		}
		
		private void open(){
			anim(true);
		}
		
		public void colse(){
			anim(false);
		}		
		
		private void anim(bool go){
			Sequence show=new Sequence();
			if(go){
				this.gameObject.SetActive(true);  
				show.Append(HOTween.To(this.gameObject.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(1,1,1))));
			}else{
				show.Append(HOTween.To(this.gameObject.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(0.001f,0.001f,0.001f))));
				// Deactivation waits until the 0.2 second shrink has finished, so the shrink stays
				// visible.
				show.AppendCallback(delegate() {
					this.gameObject.SetActive(false);
				});
			}
			show.Play();
		}
		
		private void ensure(){
			if(okAction!=null){
				// ok runs before the close starts.
				okAction();
			}
			colse();
		}
	}
}
