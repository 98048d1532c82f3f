/*
 * Switches among four panels with UIToggles, each toggle change showing or hiding its own panel.
 * The property panel also refreshes its data when its toggle turns on. Whenever the popup is
 * enabled with DataCache.playerData.state above 0, the equipment toggle and panel are forced on.
 */
using System.Collections.Generic;
using UnityEngine;
using com.spring.jsgs.domain;
using com.spring.mainScene.Popups.Property;
using com.spring.mainScene.Popups;

namespace com.spring.mainScene.Popups
{
		public class PartFm : PopupsFmBase
		{
				/// <summary>
				/// 按钮列表
				/// </summary>
				public UIToggle shuXingBtn;
				public UIToggle zhuangBeiBtn;
				public UIToggle wuGongBtn;
        		public UIToggle zhanJiBtn;
				/// <summary>
				/// 关闭按钮
				/// </summary>
				public UIButton closeBtn;
				/// <summary>
				/// 面板
				/// </summary>
				public GameObject propertyPanel;
				public GameObject equipPanel;
				public GameObject wugongPanel;
				public GameObject recordPanel;

				private   List<UIToggle> btnList;
				private   List<GameObject> panelList;
				/// <summary>
				/// 菜单切换
				/// </summary>
				private void OnMenuBtnClick()
				{
						// UIToggle.current tells which toggle fired, and its GameObject name picks
						// the panel, so a toggle turning off hides its own panel.
						UIToggle cs = UIToggle.current;

						string name = cs.name;
						switch (name) {
						case "Check_ShuXing":
								popupManager (propertyPanel, cs.value);
								if(shuXingBtn.value)
								{
										propertyPanel.GetComponent<PropertyPanel> ().setData ();
								}
								break;
						case "Check_ZhuangBei":
								popupManager (equipPanel, cs.value);
								
								break;
						case "Check_WuGong":
								popupManager (wugongPanel, cs.value);
								
								break;
				   case "Check_ZhanJi":
								popupManager (recordPanel, cs.value);
								break;
						}
				}

				/// <summary>
				/// 强化时界面的改变
				/// </summary>
				private void doChange()
				{
						// Turns the other toggles off and the equipment toggle on, and hides the
						// property and wugong panels directly.
						shuXingBtn.value = false;
						wuGongBtn.value = false;
						zhanJiBtn.value=false;
						propertyPanel.SetActive (false);
						wugongPanel.SetActive (false);
						zhuangBeiBtn.value = true;
						popupManager (equipPanel,true);
				}

				private void Start ()
				{
						EventDelegate.Set (shuXingBtn.onChange, OnMenuBtnClick);
						EventDelegate.Set (zhuangBeiBtn.onChange, OnMenuBtnClick);
						EventDelegate.Set (wuGongBtn.onChange, OnMenuBtnClick);
						EventDelegate.Set (zhanJiBtn.onChange, OnMenuBtnClick);
						propertyPanel.GetComponent<PropertyPanel>().setData();
						ErrorData.init ();
						// Runs the state check again once the onChange handlers are set, because
						// Unity calls OnEnable before Start on the first enable.
						OnEnable();
				}

				private void OnEnable ()
				{
				    if(DataCache.playerData.state>0)
					{
						doChange ();
					}
				}

				private void popupManager (GameObject go, bool active)
				{
						go.SetActive (active);
				}
		}
}
