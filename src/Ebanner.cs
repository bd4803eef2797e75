/*
 * Hides the shared banner object and sets the game state to Pause; GoToMarket also opens a market
 * store link.
 */
using UnityEngine;

public class Ebanner : MonoBehaviour
{
    public void GoToMarket()
    {
        Game.Instance.ebanner.SetActive(false);
        Game.Instance.state = Game.GameState.Pause;
        Application.OpenURL("market://details?id=com.example.promoapp");
    }

    public void CloseBuner()
    {
        Game.Instance.ebanner.SetActive(false);
        Game.Instance.state = Game.GameState.Pause;
    }
}
