using UnityEngine;

public class level : MonoBehaviour 
{
	void Start () 
	{	
		// Starts play as soon as the scene loads, then removes this helper.
		Game.Instance.state = Game.GameState.Game;
		Destroy(gameObject);
	}
}
