using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

//数据提示框
namespace com.spring{
	/// <summary>
	/// Queued notice pop-up: each message scales in and is shown 2 seconds, then the pop-up scales
	/// out, and in again with the next queued message.
	/// </summary>
	public class MessagePanel : MonoBehaviour {
		
		public UILabel label;
		private bool isShow;
		
		//消息列表
		private List<string> msgList=new List<string>();

		public void open(string info){
			
			msgList.Add(info);
			
			if(!isShow){
				showOne();
			}

		}
		
		//将指定的消息打印出来
		private void showOne(){
			
			if(msgList.Count>0){
				
				string msg = msgList[0];
				
				msgList.RemoveAt(0);
				
				label.text = msg;
				
				// A new message cancels a pending close so the pop-up stays up while messages keep
				// coming.
				if(IsInvoking("close")){
					CancelInvoke("close");
				}
				
				// While the pop-up is up, this message stays 2 seconds; close then scales it out
				// and shows the next one.
				if(isShow){
					Invoke("close",2);
				}else{
					show();
				}
			}else{
				// The queue is empty: the message shown closes after 2 seconds.
				Invoke("close",2);
				
			}
		}
		
		//显示
		private void show(){
			isShow=true;
			
			// Scale y 1 is shown, 0 hidden; both tweens take 0.5 seconds.
			HOTween.To (gameObject.transform, 0.5f,new TweenParms().Prop ("localScale", new Vector3(1,1,1)).Ease(EaseType.EaseInOutBack));
			
			
			//显示第一条消息
			showOne();
			
		}
		
		//关闭
		private void close(){
			isShow=false;
			
			//消失效果
			HOTween.To (gameObject.transform, 0.5f,new TweenParms().Prop ("localScale", new Vector3(1,0,1)).Ease(EaseType.EaseInOutBack));
			
			//若消息消失完之后还有消息要显示则再次显示
			if(msgList.Count>0){
				show();
			}
		}
	}
}
