/*
 * Forwards open and buy presses to its PacksPanel, passing the pack index set on this button.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class PackButton : MonoBehaviour
{
	public Text priceText;

	public Text amountText;

	public PacksPanel panel;

	public int index;

	public void OnOpen()
	{
		panel.OpenPack(index);
	}

	public void OnBuy()
	{
		panel.BuyPack(index);
	}
}
