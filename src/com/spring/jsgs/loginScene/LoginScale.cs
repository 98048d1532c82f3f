/*
 * Fits the login screen to the device by comparing its size with a 682 by 1024 layout. Awake fixes
 * the width and height, derives the ratios sw and sh, and has init scale the main panel by one of
 * them. init then stretches backgrounds, places aligned and offset objects, and widens clip
 * ranges, all using sw/sh. That ratio is 1 at an aspect of 682/1024, about 0.666, and grows on
 * wider screens.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.spring.jsgs.loginScene
{
	public class LoginScale : MonoBehaviour
	{
		public List<GameObject> BgList;
		public List<GameObject> leftAlignList;
		public List<GameObject> rightAlignList;
		public List<GameObject> leftOffsetList;
		public List<GameObject> rightOffsetList;
		public GameObject mainPanel;
		public List<UIPanel> panelClippList;
		
		private int width;
		private int height;
		private float sw;
		private float sh;
		
		void Awake(){
			if(Application.platform == RuntimePlatform.WindowsPlayer){
				// The Windows player is forced to 480x720 windowed. The change applies at the end
				// of the frame, so the new size is taken as set rather than read from Screen.
				Screen.SetResolution(480,720,false);
				width=480;
				height=720;
			}else{
				width=Screen.width;
				height=Screen.height;
			}
			
			// On 480x720, sw is 480/682 ≈ 0.704 and sh is 720/1024 ≈ 0.703.
			sw=width/682.0f;
			sh=height/1024.0f;
			init ();
		}
		
		private void init(){
			// Screens wider than 0.7 scale by sh so the height fits, and narrower ones scale by sw
			// so the width fits; 480x720 (0.667) takes sw.
			if(width/(float)height>0.7f){
				autoScale(false);
			}else{
				autoScale(true);
			}
			
			//针对背景图的处理
			if(BgList.Count>0){
				for(int i=0;i<BgList.Count;i++){
					autoWightScale(BgList[i]);
				}
			}
			
			//针对需要左右靠齐的Prefab处理
			if(leftAlignList.Count>0){
				for(int i=0;i<leftAlignList.Count;i++){
					leftAlign(leftAlignList[i],true);
				}
			}
			if(rightAlignList.Count>0){
				for(int i=0;i<rightAlignList.Count;i++){
					leftAlign(rightAlignList[i],false);
				}
			}
			
			//针对特殊的按钮
			if(leftOffsetList.Count>0){
				for(int i=0;i<leftOffsetList.Count;i++){
					leftOffset(leftOffsetList[i],true);
				}
			}
			if(rightOffsetList.Count>0){
				for(int i=0;i<rightOffsetList.Count;i++){
					leftOffset(rightOffsetList[i],false);
				}
			}
			if(panelClippList.Count>0){
				for(int i=0;i<panelClippList.Count;i++){
					scaleClipp(panelClippList[i]);
				}
			}
		}
		
		//原始面板整体缩放
		private void autoScale(bool isWidth){
			Vector3 mainVt3=mainPanel.transform.localScale;
			if(isWidth){
				mainVt3.x=sw;
				mainVt3.y=sw;
				mainVt3.z=sw;
			}else{
				mainVt3.x=sh;
				mainVt3.y=sh;
				mainVt3.z=sh;
			}
			
			mainPanel.transform.localScale=mainVt3;
		}
		
		//针对背景图的缩放调整
		public void autoWightScale(GameObject go){
			Vector3 tempV3=go.transform.localScale;
			// Only x changes, to sw/sh; y and z keep their prefab values.
			tempV3.x=(sw/sh);
			go.transform.localScale=tempV3;
		}
		
		//左右对齐
		public void leftAlign(GameObject go,bool left){
			Vector3 tempV3=go.transform.localPosition;
			if(left){
				// For 1080x1920, sw ≈ 1.584, sh = 1.875 and sw/sh ≈ 0.845, so left gives x ≈ 53
				// and right gives x ≈ -53.
				tempV3.x=(682*(1-(sw/sh)))/2;
			}else{
				tempV3.x=(682*((sw/sh)-1))/2;
			}
			
			go.transform.localPosition=tempV3;
			
		}
		
		//按钮左右偏移
		public void leftOffset(GameObject go,bool left){
			Vector3 tempV3=go.transform.localPosition;
			if(left){
				// Takes a sixth of the same gap instead of a half, giving about 17.7 and -17.7 on
				// 1080x1920.
				tempV3.x=(682*(1-(sw/sh)))/6;
			}else{
				tempV3.x=(682*((sw/sh)-1))/6;
			}
			
			go.transform.localPosition=tempV3;
		}
		
		//背景图单独缩放
		public void scaleClipp(UIPanel panel){
			Vector4 clippVt4=panel.clipRange;
			// Scales only the clip width (z) by sw/sh and leaves the centre and height as they
			// were.
			clippVt4.z=clippVt4.z*sw/sh;
			panel.clipRange=clippVt4;
		}
		
		private void scaleBg(GameObject bg){
			float bgWidth = width / 768.00000f;
			float bgHeight = height / 1024.00000f;
			
			Vector3 tempV3=bg.transform.localScale;
			tempV3.x=(bgWidth/bgHeight);
			bg.transform.localScale=tempV3;
		}
	}
}
