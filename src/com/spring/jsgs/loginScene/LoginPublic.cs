/*
 * Shared helpers for login-scene panels: network checks, a scrolling notice, scale and alpha
 * transitions, grid clearing, clip resets, a sandglass toggle and a relay to PublicPopup.
 * panelAnim keeps the open-panel count pn in step with its calls and hands its completion action
 * to HandAction through the tween's parameters. resetPanelClip stores the grid that girdRefresh
 * repositions a moment later, so the two run as a pair. RegistPanel inherits these helpers.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using garnotix.units;

namespace com.spring.jsgs.loginScene
{
	public class LoginPublic : MonoBehaviour
	{
		private int pn;
		public GameObject sandglass;
		public PublicPopup publicPopup;
		private Action onComPlete;
		private UIGrid currentGird;

		public LoginPublic ()
		{
		}
		
		//检测网络连接
		public int checkNetwork ()
		{
			//判断是否已经连上WIFI
			if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
				// Returns 1 for a local area network such as Wi-Fi, 2 for carrier data and 0 when
				// unreachable.
				return 1;
			//判断是否已经连上蜂窝网络
			} else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
				return 2;
		    } else {
			 	return 0;
			}
		}
		
		//公告跑马灯效果
		public void noticeRun (UILabel label, string str)
		{
			
			label.text = str;
			float lw = label.localSize.x;
			// Only labels wider than 500 scroll: a label 800 wide at x=0 slides to x=-400 over 15
			// seconds, then jumps back and repeats without end.
			if (lw > 500) {
				Vector3 desVt = label.gameObject.transform.localPosition;
				desVt.x -= label.localSize.x / 2.0f;
				HOTween.To (label.transform, 15, new TweenParms ().Prop ("localPosition", desVt).Loops (-1, LoopType.Restart));
			}			
		}
		
		//当前打开界面的数量
		public int popupNum {
			get {
				return pn;
			}
			set {
				pn = value;
			}
		}
		
		//界面播放动画，弹出&关闭
		public void panelAnim (GameObject go, bool back, Action compelet, float time = 0.3f)
		{
			// The completion action travels as the first OnComplete parameter, and HandAction
			// casts it back before invoking it.
			Sequence som = new Sequence (new SequenceParms ().OnComplete (HandAction, compelet));
			if (back) {				
				som.Append (
					HOTween.To (go.transform,
					time,
					new TweenParms ().
					Prop ("localScale",
					new Vector3 (0.001f, 0.001f, 0.001f))));
				som.AppendCallback (delegate() {
					go.SetActive (false);
				});
				
				// The count changes when the animation starts, not when it finishes.
				pn--;
			} else {
				go.SetActive (true);
				som.Append (
					HOTween.To (go.transform,
					time,
					new TweenParms ().
					Prop ("localScale",
					new Vector3 (1, 1, 1))));
				pn++;
			}
			som.Play ();
		}
		
		//切换面板播放动画
		public void alphaAnim (UIPanel first, UIPanel scend, float time = 0.3f)
		{
			Sequence som = new Sequence ();
			som.Append (
				HOTween.To (first,
				time,
				new TweenParms ().Prop ("alpha",
				0)));
			som.AppendCallback (delegate() {
				first.gameObject.SetActive (false);
				scend.gameObject.SetActive (true);
			});
			// Inserting at 0 runs the fade-in alongside the fade-out; the active swap fires once
			// the first panel has faded.
			som.Insert (0, HOTween.To (scend, time, new TweenParms ().Prop ("alpha", 1)));
			som.Play ();
		}
		
		//清除表格内所有子物体
		public void clearGrid (UIGrid grid)
		{
			int count = grid.transform.childCount;
			// Destroy is deferred to the end of the frame, so the child indexes stay valid during
			// the loop.
			for (int i = 0; i<count; i++) {
				Destroy (grid.transform.GetChild (i).gameObject);
			}
			grid.Reposition ();
		}
		
		//自定义弹出提示框
		public void openPublicPopup (string nickName, string content, Action ok)
		{
			publicPopup.info (nickName, content, ok);
		}
		
		//自定义关闭提示框
		public void colsePublicPopup ()
		{
			publicPopup.colse ();
		}
		
		//layar反弹功能 
		public void resetPanelClip (GameObject gird, Vector3 panelVt3, int gy)
		{
			// The grid's parent must carry the UIPanel, and gy replaces the y centre of its clip
			// region.
			GameObject panel = gird.transform.parent.gameObject;
			UIPanel uiPanel = panel.GetComponent<UIPanel> ();
			panel.transform.localPosition = panelVt3;
			Vector4 vct = uiPanel.baseClipRegion;
			vct.y = gy;
			uiPanel.baseClipRegion = vct;
			currentGird = gird.GetComponent<UIGrid> ();
			
			// girdRefresh reads currentGird 0.01 seconds later to request the reposition.
			Invoke ("girdRefresh", 0.01f);
		}
		
		//设置沙漏
		public void setSandglass (bool open)
		{
			// Falls back to a scene lookup by name; if that also fails, it logs and changes
			// nothing.
			if (sandglass == null) {
				sandglass = GameObject.Find ("Sandglass");
				if (sandglass == null) {
					LogManager.debug ("sandglass is null!");
					return;
				}
			}
			sandglass.SetActive (open);	
		}
		private void HandAction (TweenEvent data)
		{
			onComPlete = (Action)data.parms [0];			
			if (onComPlete != null) {
				onComPlete ();
			}
		}
		
		private void girdRefresh ()
		{
						
			currentGird.GetComponent<UIGrid> ().repositionNow = true;
		}
		
	}
}
