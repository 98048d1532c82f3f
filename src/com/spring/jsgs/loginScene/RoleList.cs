/*
 * Runs a seven-sprite carousel for picking a character picture on the login screen. Sprites sit in
 * fixed slots whose positions, scales and depths are symmetric around the centre slot 3.
 * Horizontal drags rotate the sprites one slot, tween them to their new slots and give the sprite
 * that wraps round the next picture from a ten-entry picture list. Each time the centre sprite
 * changes, its sprite name is broadcast as a "GetAvatar" message. getSex picks the picture set,
 * and Start builds the slot tables and then calls init.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

namespace com.spring.jsgs.loginScene
{
	/// <summary>
	/// Role list.
	/// </summary>
	public class RoleList : MonoBehaviour
	{
		
		/// <summary>
		/// Shows nameList[index], which is updated on each carousel step.
		/// </summary>
		public UILabel roleName;
		
		public UISprite role_0;
		public UISprite role_1;
		public UISprite role_2;
		public UISprite role_3;
		public UISprite role_4;
		public UISprite role_5;
		public UISprite role_6;


		private float currentX;
		private bool isMouseDown = false;
		private List<string> nameList;
		private List<string> picList;
		private List<Vector3> positionList;
		private List<UISprite> roleList;
		private List<int> depthList;
		
		private List<float> scaleList;
		
		
		/// <summary>
		/// Horizontal distance in screen pixels that a drag must exceed before the carousel moves
		/// one slot.
		/// </summary>
		public float offset = 30;
		
		/// <summary>
		/// Position in nameList of the shown name; it starts at the centre slot 3 and wraps within
		/// 0..nameList.Count-1.
		/// </summary>
		private int index = 3;
		
		private int picIndex = 0;
		
		/// <summary>
		/// Set to false while a rotation tween plays, so drags are ignored until the sequence's
		/// callback sets it back to true.
		/// </summary>
		private bool canDrag = true;
		
		private float startX;
		
		private bool isfirst = true;

		private string currentAvatar = "";
		
		/// <summary>
		/// A value of 1 selects pictures role_10..role_19, and any other value selects
		/// role_0..role_9. The first seven pictures go to the sprites in slot order, so slot 3 (the
		/// centre) shows picList[3]. The slot tables are rebuilt here because this method fills
		/// roleList and may run before Start does.
		/// </summary>
		public void getSex(int xb)
		{
			depthList = new List <int>{2, 3, 4, 5, 4, 3, 2};

			scaleList = new List <float>{0.6f, 0.6f, 0.9f, 1.2f, 0.9f, 0.6f, 0.6f};

			
			roleList = new List <UISprite>{role_0, role_1, role_2, role_3, role_4, role_5, role_6};
			
			positionList = new List<Vector3> {
				new Vector3 (-360,104,0),
				new Vector3 (-240,104,0),
				new Vector3 (-120,104,0),
				new Vector3 (0,104,0),
				new Vector3 (120,104,0),
				new Vector3 (240,104,0),
				new Vector3 (360,104,0)}; 

			
			switch(xb) {
				case 1:
					picList = new List<string> {"role_10", "role_11", "role_12", "role_13", "role_14", "role_15", "role_16","role_17","role_18","role_19"};
				break;
				
				
				default :
					picList = new List<string> {"role_0", "role_1", "role_2", "role_3", "role_4", "role_5", "role_6","role_7","role_8","role_9"};
					
				break; 
			}
			
			
			for (int i=0; i<roleList.Count; i++)
			{
				roleList[i].spriteName = picList[i];
			}

			currentAvatar = picList [3];



		}
		
		void Start ()
		{
			depthList = new List <int>{2, 3, 4, 5, 4, 3, 2};
			
			scaleList = new List <float>{0.6f, 0.6f, 0.9f, 1.2f, 0.9f, 0.6f, 0.6f};
			
			
			roleList = new List <UISprite>{role_0, role_1, role_2, role_3, role_4, role_5, role_6};
			
			nameList = new List <string>{"黄蓉", "杨康", "韦小宝", "双儿", "建宁公主", "黄药师","黄蓉"};

			
			positionList = new List<Vector3> {
				new Vector3 (-360,104,0),
				new Vector3 (-240,104,0),
				new Vector3 (-120,104,0),
				new Vector3 (0,104,0),
				new Vector3 (120,104,0),
				new Vector3 (240,104,0),
				new Vector3 (360,104,0)}; 
			
			
			init();
		}
		
		
		/// <summary>
		/// On a press while idle, records where the drag starts. isMouseDown then lets OnDrag track
		/// the pointer.
		/// </summary>
		private void OnPress(bool isDown)
		{
			
			if (isDown && canDrag) {
				isMouseDown = true;
				
				startX = Input.mousePosition.x;
			}
			 
		}

		private void OnDrag(Vector2 delta)
		{
			if (canDrag) {
				if (isMouseDown)
				{
					currentX = Input.mousePosition.x;
				}
				
				// Positive when the pointer has moved right of startX. Example: with startX 100,
				// currentX 140 and offset 30, revert is 40, which is one step with
				// playAnim(false).
				float revert = currentX - startX;
				
				float revertabs = Mathf.Abs(revert);
				
				if (revertabs > offset)
				{
					//left
					if (revert > 0)
					{
						index--;
						
						if (index < 0)
						{
							index = nameList.Count -1;
						}
						
						playAnim(false);
						
					}
					//right
					else
					{
						index++;
						
						if (index == nameList.Count)
						{
							index = 0;
						}
						
						playAnim(true);
					}
				
					roleName.text = nameList[index];
					
					// Clearing isMouseDown stops currentX from updating, and moving startX onto it
					// brings revert to zero, so each press makes at most one step.
					isMouseDown = false;
					
					startX = currentX;
					
					
				}

			}

		}
		
		/// <summary>
		/// Applies each slot's scale and depth at once, without tweening. Alpha is depth × 0.2, so
		/// the outer slots (depth 2) get 0.4 and the centre slot (depth 5) gets 1.0.
		/// </summary>
		private void init()
		{
			for (int i=0; i<roleList.Count; i++)
			{
				roleList[i].transform.localScale = Vector3.one * scaleList[i];
				roleList[i].depth = depthList[i];
				
				roleList[i].alpha = depthList[i] * 0.2f;
				
			}
			
			garnotix.units.MessageManager.dispatch("GetAvatar",currentAvatar);
		
		}
		
		/// <summary>
		/// Rotates roleList by one: a true argument moves the first sprite to the end, and false
		/// moves the last sprite to the front. Each list position is then a slot, and every sprite
		/// is tweened to that slot's position and scale.
		/// </summary>
		private void playAnim(bool isLeft)
		{

			canDrag = false;
			Sequence seq = new Sequence();
			
			UISprite role;
			
			if (isLeft)
			{
				role = roleList[0];
				
				roleList.RemoveAt(0);
				
				roleList.Add(role);
				
				// The sprite that wraps round jumps straight to the far slot, so its tween does
				// not sweep it across the whole row.
				role.transform.localPosition = positionList[positionList.Count - 1];

				// picIndex is the picture in slot 0, walking round picList's 10 entries. A left
				// step gives the entering sprite the picture after slot 6 and then advances; a
				// right step retreats and then uses it.
				if (picIndex > picList.Count - 1)
				{
					picIndex = 0;
				}
				
				// Example: with picIndex 0, the entering sprite gets picList[(0 + 7) % 10] =
				// picList[7], and picIndex becomes 1.
				role.GetComponent<UISprite>().spriteName = picList[(picIndex + roleList.Count) % picList.Count];
				
				picIndex ++;
				
				
			}
			else{
				role = roleList[roleList.Count - 1];
				
				roleList.RemoveAt(roleList.Count - 1);
				
				roleList.Insert(0, role);
				
				role.transform.localPosition = positionList[0];
				
				// Example: with picIndex 0, it drops to -1, wraps to 9, and the sprite now in slot
				// 0 shows picList[9].
				picIndex --;
				
			

				
				if (picIndex < 0)
				{
					picIndex = picList.Count - 1;
				}

				role.GetComponent<UISprite>().spriteName = picList[picIndex];
			}
			 

			// Depth and alpha switch at once, while position and scale animate. The sprite now in
			// slot 3 becomes the current avatar and is dispatched right away.
			for (int i=0; i<roleList.Count; i++)
			{
				

				roleList[i].depth = depthList[i];
				
				roleList[i].alpha = depthList[i] * 0.2f;

				if (i == 3)
				{
					currentAvatar = roleList[i].GetComponent<UISprite>().spriteName;
					garnotix.units.MessageManager.dispatch("GetAvatar",currentAvatar);
				}

				// Inserting every tween at time 0 makes all moves and scalings run together over
				// 0.5 seconds.
				seq.Insert(0, HOTween.To(roleList[i].transform, 0.5f, new TweenParms().Prop("localPosition", positionList[i])));
				seq.Insert(0, HOTween.To(roleList[i].transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one * scaleList[i])));
				


			}

			seq.AppendCallback(delegate {
				
				canDrag = true;
				
			});

			seq.Play();
			
			

		}
	}
}
