/*
 * A PopUp that also holds the buttons and amount texts used for buying.
 */
using UnityEngine;

public class BuyPopup : PopUp
{
    public UnityEngine.UI.Button[] buttons;
    public UnityEngine.UI.Text[] amounts;
}
