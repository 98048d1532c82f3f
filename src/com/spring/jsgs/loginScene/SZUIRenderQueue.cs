/*
 * Writes renderQueue into the renderer's shared material every frame, in the editor too.
 * runOnlyOnce stops this after the first frame in play mode.
 */
using UnityEngine;

namespace com.spring.jsgs.loginScene
{
	[ExecuteInEditMode]
	public class SZUIRenderQueue : MonoBehaviour 
	{	
		public int renderQueue = 3000;
		public bool runOnlyOnce = false;
		
	
		void Start () 
		{
			Update();
		}
		
		void Update () 
		{
			if(renderer != null && renderer.sharedMaterial != null)
				renderer.sharedMaterial.renderQueue = renderQueue;
			
			if(runOnlyOnce && Application.isPlaying)
				enabled = false;
		}
	}
}
