/*
 * Shows a FightEntity's hp, np, name and portrait on UI sliders, labels and a texture each time
 * setData is called. Fields cache the last shown values, so hp, name and portrait are rewritten
 * only when they change, while np is rewritten on every call. The portrait path depends on the
 * entity type, and the portrait is greyed when hp is zero or below.
 */
using UnityEngine;
using System;
using com.spring.jsgs.domain;

namespace com.spring.mainScene.Fight
{
	public class PanelChangeManager : MonoBehaviour
	{
		public UILabel		hpLabel;
		public UILabel		npLabel;
		public UILabel		nameLabel;
		public UITexture	imgTexture;
		
		public UISlider		hpSlider;
		public UISlider		npSlider;
		
		private string 		eName = string.Empty;
		private string		imgName;
		private float		eNp;
		private float 		eHp = float.NaN;

		public void setData( FightEntity 	eData)
		{
			float maxNp 	= eData.maxNp;
			float maxHp 	= eData.maxHp;

			// The bar and label only refresh when hp changes; eHp starts as NaN, so the first call
			// always sets them.
			if( eHp != eData.hp )
			{
				eHp 				= eData.hp;
				hpSlider.value 		= (eHp > 0 ? eHp/maxHp : 0);
				hpLabel.text 		= eHp + "/" + maxHp;
			}

			eNp 					= eData.np;
			// For np 30 and maxNp 120 the bar is 0.25 and the label reads 30/120; np of zero or
			// below gives an empty bar.
			npSlider.value 			= (eNp > 0 ? eNp/maxNp : 0);
			npLabel.text 			= eNp + "/" + maxNp;

			//name

			if(eName != eData.kindName)
			{
				eName 				= eData.kindName;
				nameLabel.text 		= eName;
			}

			//头像

			string newimgName		= eData.imgId;
			if(eData is Monster)
			{
				Monster monster 	= eData as Monster;
				string folder 		= "characters/";
				// A monster whose character has id 105 and imgId 0 loads characters/105; with
				// imgId 7 it loads characters/7 instead.
				if(monster.characterData.imgId == 0)
				{
					newimgName 		= Convert.ToString( monster.characterData.id);
				}
				else
				{
					newimgName 		=  Convert.ToString(monster.characterData.imgId);
				}
				newimgName 			=	folder + newimgName;
			}
			else if( eData is PlayerData)
			{
				newimgName = "roles/" + eData.imgId.Replace ("avatar", "role");
			}
			
			if(imgTexture.alpha != 1)
			{
				imgTexture.gameObject.transform.localScale  = new Vector3(1,1,1);
				imgTexture.alpha 		= 1;
			}
			
			if(imgName != newimgName)
			{
				imgName 			= newimgName;
				
				// imgName already holds the new path, so a failed load keeps the old texture and
				// is not retried until the path changes.
				Texture2D tempTexture = Resources.Load(newimgName) as Texture2D;
				if(tempTexture != null)
				{
					imgTexture.mainTexture = tempTexture;
				}
				tempTexture			= null;
				
				Resources.UnloadUnusedAssets();
			}
			
			Color maColor 		= new Color();
			
			if(eHp <= 0 )
			{
				maColor = new Color(0.4f,0.4f,0.4f,1);
			}
			else
			{
				maColor = new Color(1,1,1,1);
			}
			
			if(imgTexture.color != maColor)
			{
				imgTexture.color 	= maColor;
			}
		}
		void Start()
		{
			
		}
	}
}
