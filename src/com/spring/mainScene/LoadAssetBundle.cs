/*
 * Loads Unity asset bundles from the platform's streaming assets folder and passes the loaded
 * objects to a callback. Each load builds a URL from a key, stores its WWW request in a shared
 * static dictionary under that key, and waits for it. After reading the assets it unloads the
 * bundle with false, so the loaded objects stay alive. clearAssetBundle drops a key's request and
 * runs asset and garbage collection. The load methods return IEnumerator and must be driven as
 * coroutines.
 */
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
				/// <summary>
				/// Keyed by bundle name; holds the latest request per key until clearAssetBundle
				/// removes it.
				/// </summary>
				static Dictionary<string, WWW> bundleDc = new Dictionary<string, WWW>();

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

								// A later load of the same key replaces the entry, so this load
								// keeps its own request.
								WWW www = bundleDc [keyStr];
								yield return www;
								// On error the load logs and stops, so the callback is never
								// called.
								if (www.error != null) {
										LogManager.fail ("加载出错：" + www.error);
										yield break;
								}

								// mainAsset is read before Unload(false), which frees the bundle
								// but keeps this object.
								Object obj = www.assetBundle.mainAsset;
								www.assetBundle.Unload (false);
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
								WWW www = bundleDc [keyStr];
								yield return www;
								if (www.error != null) {
										LogManager.fail ("加载出错：" + www.error);
										yield break;
								}

								List<Object> ObjList = new List<Object> ();
								// A null list loads every asset. Names missing from the bundle are
								// logged and skipped, so the result may be shorter than strList,
								// or empty.
								if (strList != null) {
										for (int i=0; i<strList.Count; i++) {
												if (www.assetBundle.Contains (strList [i])) {
														Object obj = www.assetBundle.Load (strList [i]);
														ObjList.Add (obj);
														obj = null;
												} else {
														LogManager.debug ("assetBundle中不包含：" + strList [i]);
												}
										}

								} else {
										Object[] gObjArr = www.assetBundle.LoadAll ();
										int alenght = gObjArr.Length;
										for (int i=0; i<alenght; i++) {
												ObjList.Add (gObjArr [i]);
										}
										
								}
								callBack (ObjList);
								ObjList = null;
								// The bundle is unloaded only after the callback, so the callback
								// still runs against a loaded bundle.
								www.assetBundle.Unload (false);
						}

						public static void clearAssetBundle (string keyStr)
						{
								if (bundleDc.ContainsKey (keyStr)) {
										Resources.UnloadUnusedAssets ();
										// The load already unloaded the bundle (false), so only its
										// request is dropped here.
										bundleDc.Remove (keyStr);
										GC.Collect ();
								} else {
										LogManager.debug ("移除assetBundle出错，不包含keyStr：" + keyStr);
								}
						
						}
		}

}
