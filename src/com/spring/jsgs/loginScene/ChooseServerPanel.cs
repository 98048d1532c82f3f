/*
 * Lets the player pick a game server and enter it. Start restores the last chosen server name from
 * PlayerPrefs, falls back to the first server, and maps the name to currentIndex. The list view is
 * built on first use, and chooseOk saves a new choice. enterGame dispatches StartEnterGame with
 * the host and port of the server at currentIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using com.spring.jsgs.domain;
using garnotix.units;

namespace com.spring.jsgs.loginScene {
	public class ChooseServerPanel : MonoBehaviour
	{
		public GameObject enterObject;
		public GameObject chooseObject;
		public GameObject sandglass;
		public UIGrid grid;
		public UIButton chooseBtn;
		public UIButton enterBtn;
		public UIButton laterBtn;
		public UILabel currentServerLabel;
		public UILabel laterLabel;
		private List<ServerData> serverList;
		public GameObject labelItem;
		private int currentIndex=0;
		
		void Start()
		{
			sandglass.SetActive(false);
			enterObject.SetActive (true);
			chooseObject.SetActive (false);
			serverList=DataCache.serverList.serverList;

			EventDelegate.Set(this.enterBtn.onClick,enterGame);
			EventDelegate.Set(this.chooseBtn.onClick,gotoChoose);
			EventDelegate.Set(this.laterBtn.onClick,goBack);

			string laterServer=PlayerPrefs.GetString("LaterServer",string.Empty);
			if(laterServer==string.Empty)
			{
				laterServer=serverList[0].serverName;
			}
			// getIndex returns 0 when the saved name is no longer in the list. The first server is
			// then entered while both labels still show the saved name.
			currentIndex=getIndex(laterServer);
			laterLabel.text=laterServer;
			currentServerLabel.text=laterServer;
		}
		void init()
		{
			for(int i=0;i<serverList.Count;i++)
			{
				GameObject pieceObj=GameObject.Instantiate(this.labelItem) as GameObject;
				pieceObj.transform.parent=this.grid.transform;
				pieceObj.transform.localPosition=Vector3.zero;
				pieceObj.transform.localScale=Vector3.one;

				UILabel myLabel= pieceObj.GetComponent<UILabel>();
				myLabel.text=(i+1)+"  "+serverList[i].serverName+"            "+getState(serverList[i].busy);

				UIButton myButton=pieceObj.GetComponent<UIButton>();
				// The button name encodes the busy state and the list index, for example "1|3" for
				// a busy value of 1 at index 3. chooseOk reads the index back from it.
				pieceObj.name=serverList[i].busy+"|"+i;
				EventDelegate.Set(myButton.onClick,chooseOk);
			}
			grid.repositionNow = true;
		}

		/// <summary>
		/// Busy values 0 to 2 get coloured labels, and any other value gets the default text
		/// without colour.
		/// </summary>
		string getState(int i)
		{
			string str="新区";
			switch(i)
			{
			case 0:
				str="[00ff00]新区[-]";
				break;
			case 1:
				str="[fb3102]火爆[-]";
				break;
			case 2:
				str="[a61414]拥挤[-]";
				break;
			}
			return str;
		}
		void enterGame()
		{
			sandglass.SetActive(true);
			LogManager.debug (new object[]{ serverList[currentIndex].host,serverList[currentIndex].clientPort});
			// An empty host or a zero port dispatches nothing and only hides the sandglass again.
			if (serverList[currentIndex].host!=string.Empty && serverList[currentIndex].clientPort!=0) {
				MessageManager.dispatch ("StartEnterGame",serverList[currentIndex].host, serverList[currentIndex].clientPort);
			} else {
				sandglass.SetActive(false);
				LogManager.debug (new object[]{"host或者clientPort为空"});
			}
		}
		void gotoChoose()
		{
			this.enterObject.SetActive(false);
			this.chooseObject.SetActive(true);
			// Items are instantiated only while the grid has no children, so later visits reuse
			// the list built the first time.
			if(this.grid.transform.childCount<1)
			{
				init();
			}
		}
		void goBack()
		{
			this.enterObject.SetActive(true);
			this.chooseObject.SetActive(false);
		}
		void chooseOk()
		{
			string str=UIButton.current.name;
			int tmpIndex=str.IndexOf("|");
			// Everything after the first "|" is the index: for "2|5", IndexOf gives 1 and
			// Substring(2) yields "5".
			currentIndex=System.Convert.ToInt32(str.Substring(tmpIndex + 1));

			PlayerPrefs.SetString("LaterServer",serverList[currentIndex].serverName);
			laterLabel.text=serverList[currentIndex].serverName;
			currentServerLabel.text=serverList[currentIndex].serverName;

			LogManager.debug(new object[]{serverList[currentIndex].serverName});
			
			this.enterObject.SetActive(true);
			this.chooseObject.SetActive(false);
		}
		int getIndex(string str)
		{
			for(int i=0;i<serverList.Count;i++)
			{
				if(str.Equals(serverList[i].serverName))
				{
					return i;
				}
			}
			return 0;
		}
	}
}
