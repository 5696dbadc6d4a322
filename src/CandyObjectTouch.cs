using UnityEngine;

/// <summary>
/// A tap on a piece: an armed booster takes it when there is one; otherwise, while the game waits
/// for the player, the piece's group burns if it can.
/// </summary>
public class CandyObjectTouch : MonoBehaviour
{
    void OnMouseDown()
    {
        CandyObject candy = GetComponent<CandyObject>();
        GameLogic logic = The.gameLogic;
        if (candy.Cell == null)
        {
            return;
        }
        if (logic.CustomTouch != null)
        {
            logic.CustomTouch(candy.Cell);
            return;
        }
        if (!logic.gameStarted || logic.gameFinished || logic.IsInputLocked() || IngamePopup.PopupsShown())
        {
            return;
        }
        Chain.chain = Chain.CalculateComponent(candy);
        Chain.CheckAndBurn(candy);
    }
}
