/*
 * Gives popups the MainSceneControl on the scene object named "myPanel", using the myPanel field
 * when it is set and a lookup by name otherwise.
 */
using UnityEngine;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;

namespace com.spring.mainScene
{
	public class PopupsFmBase : MonoBehaviour
	{
        public GameObject myPanel;

        /// <summary>
        /// 此map实例化时指定值
        /// </summary>
        public MainSceneControl mainSceneControl
        {
            get
            {
                // While myPanel is unset, the fallback searches the scene on every read.
                if (myPanel != null)
                    return myPanel.GetComponent<MainSceneControl>();
                else return GameObject.Find("myPanel").GetComponent<MainSceneControl>();
            }
        }

        void Start()
        {
            // Overwrites any assigned value with the object found by name.
            myPanel = GameObject.Find("myPanel");
        }
	}
}
