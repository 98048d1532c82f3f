using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using garnotix.units;
using Object = UnityEngine.Object;

namespace com.spring.mainScene
{
		public class LoadAssetBundle
		{
				static Dictionary<string, WWW> bundleDc = new Dictionary<string, WWW>();

				/// <summary>
				/// Bundle root for each platform. Android reads from inside the APK through a jar
				/// URL. iOS uses the Raw folder, and all other platforms use StreamingAssets.
				/// </summary>
				static string pathURL {
						get {
								string path = "file://" + Application.dataPath + "/StreamingAssets/";
								if (Application.platform == RuntimePlatform.Android) {
										path = "jar:file://" + Application.dataPath + "!/assets/";
								} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
										path = "file://" + Application.dataPath + "/Raw/";
								}

            						return path;
								}
						}

						public static IEnumerator loadSingleGameObject (string keyStr, Action<Object> callBack)
						{
								string url = pathURL + keyStr + ".unity3d";

								if (bundleDc.ContainsKey (keyStr)) {
										bundleDc [keyStr] = new WWW (url);
								} else {
										WWW bundle = new WWW (url);
										bundleDc.Add (keyStr, bundle);
								}

								yield return bundleDc [keyStr];
								if (bundleDc [keyStr].error != null) {
										LogManager.fail ("加载出错：" + bundleDc [keyStr].error);
										yield break;
								}

								// The main asset is read before Unload(false), so the loaded
								// object stays alive while the bundle's compressed data is
								// released.
								Object obj = bundleDc [keyStr].assetBundle.mainAsset;
								bundleDc [keyStr].assetBundle.Unload (false);
								callBack (obj);
								obj = null;
						}

						public static IEnumerator loadGameObjectList (string keyStr, List<String> strList, Action<List<Object>> callBack)
						{
								string url = pathURL + keyStr + ".unity3d";
								if (bundleDc.ContainsKey (keyStr)) {
										bundleDc [keyStr] = new WWW (url);
								} else {
										WWW bundle = new WWW (url);
										bundleDc.Add (keyStr, bundle);
								}
								yield return bundleDc [keyStr];
								if (bundleDc [keyStr].error != null) {
										LogManager.fail ("加载出错：" + bundleDc [keyStr].error);
										yield break;
								}

								List<Object> ObjList = new List<Object> ();
								// A null list loads every asset in the bundle. A name the bundle
								// lacks is logged and skipped, so the result can be shorter than
								// the list.
								if (strList != null) {
										for (int i=0; i<strList.Count; i++) {
												if (bundleDc [keyStr].assetBundle.Contains (strList [i])) {
														Object obj = bundleDc [keyStr].assetBundle.Load (strList [i]);
														ObjList.Add (obj);
														obj = null;
												} else {
														LogManager.debug ("assetBundle中不包含：" + strList [i]);
												}
										}

								} else {
										Object[] gObjArr = bundleDc [keyStr].assetBundle.LoadAll ();
										int alenght = gObjArr.Length;
										for (int i=0; i<alenght; i++) {
												ObjList.Add (gObjArr [i]);
										}
										
								}
								callBack (ObjList);
								ObjList = null;
								// This unloads only after the callback has run.
								bundleDc [keyStr].assetBundle.Unload (false);
						}

						public static void clearAssetBundle (string keyStr)
						{
								if (bundleDc.ContainsKey (keyStr)) {
										Resources.UnloadUnusedAssets ();
										// Unload(true) also destroys any objects loaded from this
										// bundle that are still in use.
										bundleDc [keyStr].assetBundle.Unload (true);
										GC.Collect ();
								} else {
										LogManager.debug ("移除assetBundle出错，不包含keyStr：" + keyStr);
								}
						
						}
		}

}
