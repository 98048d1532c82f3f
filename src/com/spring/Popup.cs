/*
 * Shows a modal message with confirm and cancel buttons and runs whichever callbacks the last info
 * call stored. info sets the text and callbacks, then grows the popup into view. close shrinks it
 * and deactivates it. getValue reads an optional input child. The buttons are wired in Start, so
 * clicks reach doOk or doCancel only after Start has run.
 */
using UnityEngine;
using Holoville.HOTween;
using System;
using Holoville.HOTween.Core;

namespace com.spring
{
	public class Popup : MonoBehaviour
	{
		public UILabel contentLabel;
		public UIButton ensureBtn;
	    public UIButton cancelBtn;

		public BoxCollider bc;
		private Action isOk;

		private Action isCancel;
		// Use this for initialization 
		void Start ()
		{
			EventDelegate.Set(ensureBtn.onClick, new EventDelegate.Callback(doOk));
			EventDelegate.Set(cancelBtn.onClick, new EventDelegate.Callback(doCancel));
		}

		private void doOk(){
			if(isOk!=null){
				isOk();
			}
		}

		private void doCancel(){

			if(isCancel!=null){
				isCancel();
			}
		}

		public void close(){
			anim(false);
		}

		public string getValue()
		{
			// Looks up the child named Input_active and returns an empty string when it carries no
			// UIInput.
			UIInput activeInput=this.gameObject.transform.FindChild("Input_active").GetComponent<UIInput>();

			if(activeInput!=null)
			{
				return activeInput.value;
			}
			return string.Empty;
		}

		public void info(string content,Action ok,Action cancel){
			contentLabel.text=content;
			isOk=ok;
			isCancel=cancel;
			anim(true);
		}

		private void anim(bool go){
			Sequence show=new Sequence();
			// Activating first lets the grow tween be seen; on close, deactivation waits in a
			// callback until the 0.2 second shrink has ended.
			if(go){
				this.gameObject.SetActive(true);  
				show.Append(HOTween.To(this.gameObject.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(1,1,1))));
			}else{
				show.Append(HOTween.To(this.gameObject.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(0.001f,0.001f,0.001f))));
				show.AppendCallback(delegate() {
					this.gameObject.SetActive(false);
				});
			}
			show.Play();
		}
	}
}
