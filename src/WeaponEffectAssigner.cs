using UnityEngine;

public class WeaponEffectAssigner : MonoBehaviour {
	
	public _2dxFX_Shiny_Reflect shinyEffect;
	public _2dxFX_GoldFX shinyEffect2;
	public _2dxFX_Lightning lightningEffect;
	
	public Material[] materials;
	
	public Renderer renderer;

	public void Start () 
	{
	
	}
	
	public void Update () 
	{
	
	}
	
	/// <summary>
	/// effectId indexes materials, so the array needs an entry for every id used. Ids 1, 2 and 3
	/// also enable an effect on the renderer. All three are switched off first.
	/// </summary>
	public void AssignEffect(int effectId)
	{
		renderer.sharedMaterial = materials[effectId];
		shinyEffect.enabled = false;
		shinyEffect2.enabled = false;
		lightningEffect.enabled = false;
		
		switch(effectId)
		{
			case 1:
		
				shinyEffect.renderer = renderer;
				shinyEffect.enabled = true;
				break;
				
			case 2:
		
				shinyEffect2.renderer = renderer;
				shinyEffect2.enabled = true;
				break;
				
			case 3:
			
				lightningEffect.renderer = renderer;
				lightningEffect.enabled = true;
				break;
		}
	}
}
