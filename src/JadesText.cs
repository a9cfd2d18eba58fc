/*
 * Eases a Text counter toward the player's jade balance each frame and shows it as a whole number.
 */
using UnityEngine;
using UnityEngine.UI;

public class JadesText : MonoBehaviour
{

	float jades;
	public Text jadeText;
	void  Start (){
		jadeText = GetComponent<Text>();
	}


	void Update ()
	{

			// Easing toward balance + 0.9 lets the (int) truncation settle on the real balance
			// instead of stalling one below it.
			jades = Mathf.Lerp(jades, EconomyManager.GetInstance().jades + 0.9f, Time.deltaTime*4f);
			jadeText.text = ToolManager.instance.SetNumberFormat((int)jades);
	}
}
