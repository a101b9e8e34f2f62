/*
 * Exposes the current game state through a static Instance, starting as LoginFailed.
 */
using UnityEngine;

public class GameState1 : MonoBehaviour
{
    public static GameState1 Instance;

    public GameStateType NOWSTATE_GAME = GameStateType.LoginFailed;
	// Use this for initialization
	void Awake () {
        Instance = this;
    }
	
	void Start () {
	
	}

	void Update () {
	
	}

}
