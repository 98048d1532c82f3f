/*
 * Pools effect objects by integer key so that each key reuses one object. playEffects takes the
 * idle object for a key or instantiates the Effects/<name>Controller prefab, parents it here,
 * records it as playing and starts removeObject. After 1.8 seconds removeObject unparents that
 * object, hides it and files it as idle. removeEffects stops those timers and does the same for
 * every playing object at once. Start creates both dictionaries, so it must run before
 * playEffects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace com.spring.mainScene.Fight
{
	public class SkillEffectsManager : MonoBehaviour
	{
		Dictionary<int,GameObject> currentEffectsList;
		Dictionary<int,GameObject> IdleEffectsList;
		
		public void playEffects(int eKey, string effectsName, Vector3 castVector, Vector3 rVector)
		{
			GameObject tObj;
			if(IdleEffectsList.ContainsKey(eKey))
			{
				tObj = IdleEffectsList[eKey];
				IdleEffectsList.Remove(eKey);
			}
			else 
			{
				string path 	= "Effects/" + effectsName + "Controller";
				tObj = Instantiate( Resources.Load(path) ) as GameObject; 
			}
			tObj.transform.localRotation = Quaternion.Euler(rVector);
			tObj.transform.parent 	= gameObject.transform;
			tObj.transform.localScale = new Vector3(1,1,1);
			
			// When the key is already playing, the new object is not recorded here; only its own
			// removeObject returns it to the idle list.
			if(!currentEffectsList.ContainsKey(eKey))
			{
				currentEffectsList.Add(eKey,tObj);
			}

			if(!tObj.activeSelf)
				tObj.SetActive(true);
			
			StartCoroutine(removeObject(eKey,tObj));
			
			if(effectsName == "Buff" || effectsName == "Dodge" || effectsName == "Fist")
			{
				playSpriteAnimtion(tObj, castVector);
			}
			else
			{
				// A pooled object can still have isPlay set; it is cleared here and set again by
				// playAnimator.
				tObj.GetComponent<Animator>().SetBool("isPlay",false);
				playAnimator(tObj, castVector, effectsName);
			}
		}
		
		public void removeEffects()
		{
			StopAllCoroutines();
			foreach(KeyValuePair<int,GameObject> kvp in currentEffectsList)
			{
				GameObject tObj =  kvp.Value;
				
				if( tObj.GetComponent<UISpriteAnimation>() )
				{
					tObj.GetComponent<UISpriteAnimation>().Reset();
				}
				
				if( IdleEffectsList.ContainsKey(kvp.Key) )
				{
					IdleEffectsList[kvp.Key] = kvp.Value;
				}
				else
				{
					IdleEffectsList.Add(kvp.Key,kvp.Value);
				}
				
				tObj.SetActive(false);
				// Unparenting keeps pooled objects out of the child loop below, which destroys
				// whatever is still attached.
				tObj.transform.parent = null;
			}
			
			currentEffectsList.Clear();
			// A key played again while still playing has a second object that the list does not
			// hold; its return was stopped above, so it is destroyed here.
			for(int i = gameObject.transform.childCount - 1; i >= 0; i--)
			{
				Destroy(gameObject.transform.GetChild(i).gameObject);
			}
		}
		
		void Start()
		{
			currentEffectsList	= new Dictionary<int, GameObject>();
			IdleEffectsList 	= new Dictionary<int, GameObject>();
		}
		
		void playSpriteAnimtion( GameObject targetObj, Vector3 castVector )
		{
			targetObj.transform.localPosition = castVector;
			targetObj.GetComponent<UISpriteAnimation>().Reset();
		}
		
		void playAnimator( GameObject targetObj, Vector3 castVector, string Aname)
		{
			targetObj.transform.localPosition = castVector;
			Animator Ani 	= targetObj.GetComponent<Animator>();
			Ani.SetBool("isPlay",true);
		}
		
		IEnumerator removeObject(int key , GameObject tObj)
		{
			// The wait is fixed and does not depend on the length of the effect's animation.
			yield return new WaitForSeconds(1.8f);
			
			currentEffectsList.Remove(key);
			if(!IdleEffectsList.ContainsKey(key))
			{
				IdleEffectsList.Add(key, tObj);
			}
			else
			{
				garnotix.units.LogManager.debug("上次未清除动效 IdleEffectsList：" + key);
				// An object still idle under this key is destroyed, and this one takes its place.
				Destroy(IdleEffectsList[key]);
				IdleEffectsList[key] = tObj;
			}
			tObj.transform.parent = null;
			tObj.SetActive(false);
		}
	}
}
