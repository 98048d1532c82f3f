/*
 * Builds and drives one map panel. It places clickable room buttons from the cached scene data,
 * sends area-change and room-entry requests through SceneClient, and swaps background objects when
 * the replies come back. A click or a "MapManager.*" message stores the target in roomId and
 * keyName and opens the loading screen. It then sends a request whose callback chain either
 * reloads the area (changeMap → enterMapScene → loadMap) or enters a room (enterMapRoom →
 * "MapManager.roomEvent" → mapRoomEvent). The isOnClick lock and DataCache.sceneData.mapGrade tie
 * these steps together, and OnDestroy undoes the listeners that Start registers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJson;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;

namespace com.spring.mainScene
{
    public class MapManager:MonoBehaviour
    {
        /// <summary>
        /// Candidate backgrounds for rooms. mapRoomEvent shows the element whose name equals the
        /// computed room name, falling back to element 0 when none matches.
        /// </summary>
        public List<GameObject>     bgObjList;
        public GameObject           mapBgObj;
        /// <summary>
        /// Start replaces this list. It collects the buttons made while currentMapId is 5050, so
        /// NoviceMapManager can receive them.
        /// </summary>
        public List<GameObject>     noviceBtnObjList;

        private string                  currentBtnName;
        private List<string>            btnNameList;
        /// <summary>
        /// Click lock: onMapBtnClick sends nothing while it is true. It is cleared by failure
        /// replies, by loadMap's missing-key branch and by every mapRoomEvent.
        /// </summary>
        private bool                    isOnClick;
        /// <summary>
        /// Room name used as the key into areaMapData by loadMap. It is set from a button name or
        /// from getAreaMap.
        /// </summary>
        private string                  keyName;
        /// <summary>
        /// The background currently shown and the one it replaced. Room event type 2 swaps back to
        /// previousBgObj.
        /// </summary>
        private GameObject              currentBgObj;
        private GameObject              previousBgObj;
        /// <summary>
        /// Target id of the pending request. changeMap copies it into currentMapId on success, and
        /// mapRoomEvent searches the room lists for it.
        /// </summary>
        private int                     roomId;
        /// <summary>
        /// Last room entry matched by mapRoomEvent. It is kept across events, so a later click on
        /// one of its third-level rooms can be resolved through its mapList.
        /// </summary>
        private MapAreaData             currentRoomData;
        /// <summary>
        /// Id of the entrance room that owns a third-level list. Room event type 2 re-enters it.
        /// </summary>
        private int                     threeEntranceRoomId;

        /// <summary>
        /// 跳转到该区域
        /// </summary>
        /// <param name="areaId"></param>
        public void gotoTheMap(int areaId)
        {
            // getAreaMap's result is used without a check, so areaId must exist in the scene data.
            // Its roomName becomes keyName for the later loadMap.
            roomId = areaId;
            MapAreaData curData = DataCache.sceneData.getAreaMap(roomId);
            keyName = curData.roomName;

            SceneClient.changeArea(DataCache.sceneData.currentMapId, areaId, changeMap);
        }

        //----------------------------------------------------------
        public void onMapBtnClick(GameObject btn)
        {
            if (isOnClick == false)
            {
                isOnClick = true;
                // Button names are built by generateMapBtn as roomName + "_" + roomId, and the
                // split happens at the first underscore. For "abc_5050" this gives keyName "abc"
                // and roomId 5050. A name without an underscore makes Substring(0, -1) throw.
                int tIndex = btn.name.IndexOf("_");
                keyName = btn.name.Substring(0, tIndex);
                roomId = Convert.ToInt32(btn.name.Substring(tIndex + 1));

                setSceneLoading(true);
                LogManager.debug("join-------------------------id:"+roomId);

                // Grade 1 (world map) changes area, while grades 2 and 3 enter a room. For any
                // other grade no request is sent.
                if (DataCache.sceneData.mapGrade == 1)
                {
                    SceneClient.changeArea(DataCache.sceneData.currentMapId, roomId, changeMap);
                }
                else if (DataCache.sceneData.mapGrade == 2 || DataCache.sceneData.mapGrade == 3)
                {
                    SceneClient.enterRoom(roomId, enterMapRoom);
                }

            }
        }

        private void Start()
        {
            // The list is created here because addMapButton, called next, adds to it.
            noviceBtnObjList = new List<GameObject>();
            addMapButton();
            isOnClick           = false;
            currentBtnName      = string.Empty;

            // All three listeners are removed again in OnDestroy, which stops messages reaching a
            // destroyed panel.
            MessageManager.addListener("MapManager.changeMap", gotoMapArea);
            MessageManager.addListener("MapManager.removeMapObj", removeThisObj);
            MessageManager.addListener("MapManager.roomEvent", mapRoomEvent);

            // The novice flag is consumed once: it is cleared before jumping to area 5050, so
            // later panels do not repeat the jump.
            if (DataCache.sceneData.isNoviceMap == true)
            {
                DataCache.sceneData.isNoviceMap = false;
                setSceneLoading(true);
                gotoTheMap(5050);
            }
        }

        private void OnDestroy()
        {
            MessageManager.removeListener("MapManager.changeMap", gotoMapArea);
            MessageManager.removeListener("MapManager.roomEvent", mapRoomEvent);
            MessageManager.removeListener("MapManager.removeMapObj", removeThisObj);

            // Unity names instances "<prefab>(Clone)". Stripping the suffix gives the bundle name,
            // the same key addMapButton uses for areaMapData.
            string curPath = gameObject.name.Replace("(Clone)", string.Empty);
            LoadAssetBundle.clearAssetBundle(curPath);
        }

        /// <summary>
        /// 地图区域切换
        /// </summary>
        /// <param name="msg"></param>
        private void gotoMapArea(Message msg)
        {
            // args[0] is the target area id. Inside a room (grade 3 or more), the room is left
            // first and leaveRoomEnd continues the change. Otherwise requestChangeMap runs after 5
            // seconds. Invoke finds the method by its name string, so renaming requestChangeMap
            // breaks this call.
            setSceneLoading(true);
            int tAreaId = Convert.ToInt32(msg.args[0]);
            roomId = tAreaId;

            if (DataCache.sceneData.mapGrade >= 3)
            {
                SceneClient.leaveRoom(leaveRoomEnd);
            }
            else
            {
                Invoke("requestChangeMap", 5.0f);
            }
        }

        /// <summary>
        /// 离开房间返回
        /// </summary>
        /// <param name="code"></param>
        /// <param name="data"></param>
        private void leaveRoomEnd(int code,JsonObject data)
        {
            LogManager.debug("离开房间返回："+data);

            // A "msg" key in the leave reply is treated as failure: the loading screen closes, a
            // popup shows the text and no area change follows.
            if (data.ContainsKey("msg"))
            {
                setSceneLoading(false);
                string tMsgStr = Convert.ToString(data["msg"]);
                MessageManager.dispatch("MainScene.PopupsMsg", tMsgStr);

            }
            else
            {
                // Room event 1 restores the area background before the same delayed change request
                // is sent.
                MessageManager.dispatch("MapManager.roomEvent", 1);
                Invoke("requestChangeMap", 5.0f);
            }
        }

        private void requestChangeMap()
        {
            // Reads roomId when the timer fires, not when it was set. If another request overwrote
            // roomId during the 5 seconds, that newer id is used.
            MapAreaData tMapAreaData = DataCache.sceneData.getAreaMap(roomId);
            keyName = tMapAreaData.roomName;
            LogManager.debug("--------------------requestChangeMap-------------------:"+roomId+"keyName:-----"+keyName);

            SceneClient.changeArea(DataCache.sceneData.currentMapId, roomId, changeMap);
        }

        /// <summary>
        /// 地图切换,返回消息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="data"></param>
        private void changeMap(int code, JsonObject data)
        {
            LogManager.debug("请求切换区域返回：" + data);

            // Only "success" equal to 1 counts as success; a missing key is treated as failure.
            bool isSuccess = false;
            if (data.ContainsKey("success"))
            {
                isSuccess = Convert.ToInt32(data["success"]) == 1;
            }

            string tMsgStr = string.Empty;
            // Cleared on every reply, so a "chance" object from an earlier reply does not outlive
            // a reply that lacks one.
            DataCache.sceneData.mapMsgObj = null;

            if (data.ContainsKey("chance"))
            {
                DataCache.sceneData.mapMsgObj = (JsonObject)data["chance"];
            }

            if (data.ContainsKey("msg"))
            {
                tMsgStr = Convert.ToString(data["msg"]);
            }

            // On success the new area id is recorded before enterScene, whose reply goes to
            // enterMapScene. On failure with no message the map is still loaded locally. On
            // failure with a message the screen and the lock are reset and the text is shown.
            if (isSuccess)
            {
                DataCache.sceneData.currentMapId = roomId;
                PlayerClient.enterScene(enterMapScene);
            }
            else
            {
                if (tMsgStr == string.Empty)
                {
                    loadMap();
                }
                else
                {
                    setSceneLoading(false);
                    isOnClick = false;
                    LogManager.debug("请求切换区域失败,msgStr:"+tMsgStr);
                    if (tMsgStr != string.Empty)
                    {
                        MessageManager.dispatch("MainScene.PopupsMsg", tMsgStr);
                    }
                }
            }
        }

        /// <summary>
        /// 根据数据地图加载资源
        /// </summary>
        private void loadMap()
        {
            // Needs keyName present in areaMapData. It shows the area's name in the info panel and
            // dispatches "MapManager.addMapObj" with keyName. With no entry, the loading screen
            // closes and the lock is released, so another click can be made.
            if (DataCache.sceneData.areaMapData.ContainsKey(keyName))
            {
                LogManager.debug("加载:" + keyName);
                MessageManager.dispatch("MainScene.OpenInfoMsgPanel", string.Empty, false, true, DataCache.sceneData.areaMapData[keyName].roomAreaName);
                MessageManager.dispatch("MapManager.addMapObj", keyName);
            }
            else
            {
                setSceneLoading(false);
                isOnClick = false;
                LogManager.debug("无地图:"+keyName+"信息。");
            
            }
        }

        /// <summary>
        /// Code -1 is the failure case here; any other code is treated as success.
        /// </summary>
        private void enterMapScene(int code, JsonObject data)
        {
            // On code -1 the loading screen is closed, the click lock released and the message
            // shown in a popup.
            if (code == -1)
            {
                setSceneLoading(false);
                isOnClick = false;
                string tMsgStr = string.Empty;
                if (data.ContainsKey("msg"))
                {
                    tMsgStr = Convert.ToString(data["msg"]);
                }

                if (tMsgStr != string.Empty)
                {
                    MessageManager.dispatch("MainScene.PopupsMsg", tMsgStr);
                }
            }
            else
            {
                // The reply is parsed into sceneData before loadMap, so loadMap and the panel it
                // triggers see the new scene's data.
                DataCache.sceneData.parse(data);
                loadMap();
            }
        }

        /// <summary>
        /// 进入房间返回
        /// </summary>
        /// <param name="code"></param>
        /// <param name="data"></param>
        private void enterMapRoom(int code, JsonObject data)
        {
            // The loading screen is closed for every code.
            setSceneLoading(false);

            // Only code 200 is success; any other code shows the server's message.
            if (code == 200)
            {
              int tType = 0;

                // Each successful entry moves the grade one level down. From 2 it becomes 3 and
                // dispatches room event type 0. From 3 it becomes 4 and dispatches type 3, which
                // also marks a fight room in mapRoomEvent.
                if (DataCache.sceneData.mapGrade == 2)
                {
                    DataCache.sceneData.mapGrade = 3;
                }
                else if (DataCache.sceneData.mapGrade == 3)
                {
                    DataCache.sceneData.mapGrade = 4;
                    tType = 3;
                }

                // Room data is parsed before the event is dispatched, so mapRoomEvent's listeners
                // read the new room.
                DataCache.roomData.parse(data);
                MessageManager.dispatch("MapManager.roomEvent",tType);

            }
            else
            {
                isOnClick = false;
                string tMsgStr = string.Empty;
                if (data.ContainsKey("msg"))
                {
                    tMsgStr = Convert.ToString(data["msg"]);
                }

                if (tMsgStr != string.Empty)
                {
                    MessageManager.dispatch("MainScene.PopupsMsg", tMsgStr);
                }
            }
        }

        /// <summary>
        /// Callback for re-entering the entrance room after room event type 2. On 200 it shows the
        /// remembered room's description and area name. Codes other than 200 and -1 change nothing
        /// beyond closing the loading screen.
        /// </summary>
        private void enterMapBirthRoom(int code, JsonObject data)
        {
            setSceneLoading(false);

            if (code == 200)
            {
                LogManager.debug("-----成功进入入口房间");
                if (currentRoomData != null)
                {
                    string tMsgStr = currentRoomData.roomDescription;

                    MessageManager.dispatch("MainScene.OpenInfoMsgPanel", tMsgStr, false, true, currentRoomData.roomAreaName);
                }
            }
            else if (code == -1)
            {
                string tMsgStr = string.Empty;
                if (data.ContainsKey("msg"))
                {
                    tMsgStr = Convert.ToString(data["msg"]);
                }

                if (tMsgStr != string.Empty)
                {
                   MessageManager.dispatch("MainScene.PopupsMsg", tMsgStr);
                }
            }
        }

        /// <summary>
        /// 添加按钮
        /// </summary>
        private void addMapButton()
        {
            // Buttons are positioned against half the width and height of the background's
            // "Texture" child. The world-map instance "PanelMap(Clone)" sets grade 1 and uses
            // worldMapDataList. Any other instance sets grade 2 and uses the mapList of the area
            // named after this object.
            currentBgObj = mapBgObj;
            UITexture taTexture = mapBgObj.transform.FindChild("Texture").GetComponent<UITexture>();

            if (gameObject.name == "PanelMap(Clone)")
            {
                DataCache.sceneData.mapGrade = 1;

                int len = DataCache.sceneData.worldMapDataList.Count;
                for (int i = 0; i < len; i++)
                {
                    generateMapBtn(DataCache.sceneData.worldMapDataList[i], mapBgObj, taTexture.width / 2, taTexture.height / 2, string.Empty);
                }
            }
            else
            {
                DataCache.sceneData.mapGrade = 2;

                string tKeyName = gameObject.name.Replace("(Clone)", string.Empty);
                Dictionary<string, MapAreaData> tMapDataDic = DataCache.sceneData.areaMapData;
                if (tMapDataDic.ContainsKey(tKeyName))
                {
                    int len = tMapDataDic[tKeyName].mapList.Count;
                    for (int i = 0; i < len; i++)
                    {
                        generateMapBtn(tMapDataDic[tKeyName].mapList[i], mapBgObj, taTexture.width / 2, taTexture.height / 2, tMapDataDic[tKeyName].textColor);
                    }

                    // NoviceMapManager must be on the same object here, or GetComponent returns
                    // null and the call throws.
                    if (DataCache.sceneData.currentMapId == 5050)
                    {
                        gameObject.GetComponent<NoviceMapManager>().addMapBtn(noviceBtnObjList);
                    }
                }
                else
                {
                    LogManager.debug("无地图二级位置信息。");
                }
            }
        }

        private void generateMapBtn(MapAreaData mData, GameObject parentObj, float pW, float pH, string tColor)
        {


            // The "MapButton" prefab is loaded from Resources and instantiated for every button.
            GameObject pButton = Instantiate(Resources.Load("MapButton")) as GameObject;
            pButton.name = mData.roomName + "_" + mData.roomId;
            pButton.transform.parent = parentObj.transform;
            pButton.transform.localScale = new Vector3(1, 1, 1);
            // Converts map coordinates into a position relative to the texture centre, with roomY
            // flipped. For a 1024x768 texture, pW is 512 and pH is 384, and a room at (100, 50)
            // lands at (-412, 334), so roomY 0 is the top edge.
            pButton.transform.localPosition = new Vector3(mData.roomX - pW, pH - mData.roomY, 0);
            string tAreaName = mData.roomAreaName;

            // The colour is wrapped in NGUI label markup [colour]...[-], so only the area name is
            // tinted. Both null and empty skip the markup.
            if (tColor != string.Empty && tColor != null)
            {
                tAreaName = "[" + tColor + "]" + tAreaName + "[-]";
            }

            pButton.transform.FindChild("Label").GetComponent<UILabel>().text = tAreaName;

            // Click messages from the button are sent to this object, which is how onMapBtnClick
            // receives the button.
            pButton.GetComponent<UIButtonMessage>().target = gameObject;

            if (DataCache.sceneData.currentMapId == 5050)
            {
                noviceBtnObjList.Add(pButton);
            }

            pButton = null;

        }

        /// <summary>
        /// 调用销毁自身的方法。
        /// </summary>
        private void removeThisObj()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// 地图房间事件
        /// </summary>
        /// <param name="msg">0:地图区域点击,1:房间点击,2:返回点击,3:三级地图挑战区域点击</param>
        private void mapRoomEvent(Message msg)
        {
            // args[0] is the event type. The optional args[1] is a room id, which defaults to -1
            // when absent. The click lock is released for every type.
            int roomType = Convert.ToInt32(msg.args[0]);
            int tRoomId = -1;
            if (msg.args.Length > 1)
            {
                tRoomId = Convert.ToInt32(msg.args[1]);
            }

            isOnClick = false;

            // Types 0 and 3 look for roomId in this area's list. A room with an empty mapList is a
            // fight room. A room with entries is an entrance whose third-level rooms get their own
            // buttons.
            if (roomType == 0 || roomType == 3)
            {
                Dictionary<string,MapAreaData> tAreaMapDataDic = DataCache.sceneData.areaMapData;
                string tKeyName = gameObject.name.Replace("(Clone)",string.Empty);

                string tRoomName = string.Empty;
                bool tIsEntrance = false;
                string tEntranceDes = string.Empty;
                string tRoomAreaName = string.Empty;
                if (roomType == 3)
                {
                    DataCache.sceneData.isfightRoom = true;
                }
                

                if (tAreaMapDataDic.ContainsKey(tKeyName))
                {
                    int len = tAreaMapDataDic[tKeyName].mapList.Count;
                    bool isContainRoom = false;
                    for (int i = 0; i < len; i++)
                    {
                        if (tAreaMapDataDic[tKeyName].mapList[i].roomId == roomId)
                        {
                            isContainRoom           = true;
                            currentRoomData         = tAreaMapDataDic[tKeyName].mapList[i];

                            if (currentRoomData.mapList.Count <= 0)
                            {
                                // The background name comes from mapBgPath after its first two
                                // characters. A tail of "10" gives key+"0", "00" gives key+"1",
                                // and anything else gives key plus the whole path. mapBgPath
                                // shorter than two characters makes Substring throw.
                                string tMapBgPath = currentRoomData.mapBgPath.Substring(2);
                                if (tMapBgPath == "10")
                                {
                                    tRoomName       =  tKeyName + "0";
                                }
                                else if (tMapBgPath == "00")
                                {
                                    tRoomName       = tKeyName + "1";
                                }
                                else
                                {
                                    tRoomName       = tKeyName + currentRoomData.mapBgPath;
                                }
                                DataCache.sceneData.isfightRoom = true;
                            }
                            else
                            {
                                //还有三级地图,此房间为入口
                                tRoomName           = currentRoomData.roomName;
                                tIsEntrance         = true;
                                threeEntranceRoomId = currentRoomData.roomId;
                                DataCache.sceneData.isfightRoom = false;
                            }
                            break;
                        }
                    }

                    // When roomId is not a direct room but the remembered room has a sub-list, the
                    // id is looked up in that sub-list, which covers third-level clicks. Otherwise
                    // the remembered room's own text is shown, which may be from an earlier event
                    // if nothing matched.
                    if (currentRoomData != null)
                    {
                        if (currentRoomData.mapList.Count > 0 && isContainRoom == false)
                        {
                            //点击了入口房间
                            len = currentRoomData.mapList.Count;
                            for (int i = 0; i < len; i++)
                            {
                                if (currentRoomData.mapList[i].roomId == roomId)
                                {
                                    tEntranceDes  = currentRoomData.mapList[i].roomDescription;
                                    tRoomAreaName = currentRoomData.mapList[i].roomAreaName;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            tEntranceDes  = currentRoomData.roomDescription;
                            tRoomAreaName = currentRoomData.roomAreaName;
                        }
                    }
                }

                // The info panel opens only when an area name was found.
                if (tRoomAreaName != string.Empty)
                {
                    MessageManager.dispatch("MainScene.OpenInfoMsgPanel", tEntranceDes, false, true, tRoomAreaName);
                    LogManager.debug("-------------------------roomAreaName:"+ tRoomAreaName+"--------roomId:"+currentRoomData.roomId);
                    if (DataCache.sceneData.currentMapId == 5050)
                    {
                        gameObject.GetComponent<NoviceMapManager>().gotoMapRoom(tRoomAreaName);
                    }
                }

                if (bgObjList.Count > 0)
                {
                    // Ids above 13000 with no derived name use the "huashanlunjian" background,
                    // and "xingxiu" gets key+"1" when there is more than one background. Otherwise
                    // the first background stays unless a name matches.
                    if (roomId > 13000 && tRoomName == string.Empty)
                    {
                        tRoomName = "huashanlunjian";
                    }

                    previousBgObj = currentBgObj;
                    currentBgObj = bgObjList[0];

                    if (bgObjList.Count > 1 && tRoomName == string.Empty && tKeyName=="xingxiu")
                    {
                        tRoomName = tKeyName + "1";//星宿海特殊处理。
                    }

                    for (int i = 0; i < bgObjList.Count; i++)
                    {
                        if (bgObjList[i].name == tRoomName)
                        {
                            currentBgObj = bgObjList[i];
                            break;
                        }
                    }

                    //添加三级地图房间
                    if (tIsEntrance)
                    {
                        // Buttons are generated only while the background has a single child. The
                        // first pass adds buttons, so later entries skip it and nothing is
                        // duplicated.
                        if (currentBgObj.transform.childCount == 1)
                        {
                            int len1 = currentRoomData.mapList.Count;
                            UITexture taTexture = currentBgObj.transform.FindChild("Texture").GetComponent<UITexture>();
                            for (int i = 0; i < len1; i++)
                            {
                                generateMapBtn(currentRoomData.mapList[i], currentBgObj, taTexture.width / 2, taTexture.height / 2, currentRoomData.textColor);
                            }
                        }
                        else
                        {
                            LogManager.debug("--------------------!!!需添加三级地图资源到："+tRoomName);
                        }
                    }

                    // The chosen background is shown, the previous one is hidden unless it is the
                    // same object, and the top-level map is hidden.
                    currentBgObj.SetActive(true);
                    if(previousBgObj != currentBgObj)
                    {   
                        previousBgObj.SetActive(false);

                    }
                    if (mapBgObj.activeSelf)
                    {
                        mapBgObj.SetActive(false);
                    }
                }
            }
            else if (roomType == 1)
            {
                // Type 1 returns to the area map: it hides the room background, shows mapBgObj and
                // reopens the info panel with the area name.
                isOnClick = false;

                MessageManager.dispatch("MainScene.CloseEntityInfoMsgPanel");

                if (currentBgObj != null)
                {
                    currentBgObj.SetActive(false);
                    mapBgObj.SetActive(true);
                    string tKeyName = gameObject.name.Replace("(Clone)", string.Empty);
                    // Indexing throws if this panel's name is not a key of areaMapData.
                    string tRoomAreaName = DataCache.sceneData.areaMapData[tKeyName].roomAreaName;
                    MessageManager.dispatch("MainScene.OpenInfoMsgPanel", string.Empty, false, false,tRoomAreaName);
                }

                if (DataCache.sceneData.currentMapId == 5050)
                {
                    gameObject.GetComponent<NoviceMapManager>().gotoMapRoom(string.Empty);
                }

                // With a room id supplied, that room is entered at once. Ids below 13000 also show
                // the special-state text.
                if (tRoomId != -1)
                {
                    roomId = tRoomId;
                    setSceneLoading(true);
                    SceneClient.enterRoom(tRoomId, enterMapRoom);
                    if (roomId < 13000)
                    {
                        string tSpecialStateDes = "身子一阵阵的晃动，你模糊的意识到你正在被人背着快速移动。";
                        MessageManager.dispatch("MainScene.ChangeSpecialStatePanel", tSpecialStateDes);
                    }
                }
                DataCache.sceneData.isfightRoom = false;
            }
            else if (roomType == 2)
            {
                // Type 2 goes back one level. It restores the previous background, makes it
                // current, and re-enters the stored entrance room through enterMapBirthRoom.
                DataCache.sceneData.isfightRoom = false;
                MessageManager.dispatch("MainScene.CloseEntityInfoMsgPanel");
                currentBgObj.SetActive(false);
                previousBgObj.SetActive(true);
                currentBgObj = previousBgObj;

                setSceneLoading(true);
                SceneClient.enterRoom(threeEntranceRoomId, enterMapBirthRoom);
            }
        }

        private void setSceneLoading(bool isOpen)
        {
            // Loading is shown or hidden by message, so whichever listener handles
            // "MainScene.OpenLoading" owns the screen.
            MessageManager.dispatch("MainScene.OpenLoading", isOpen);
        }
    }
}
