/*
 * Sets a square puzzle grid: each Level value is the pieces per side, so Level3 gives 4 by 4.
 */
using UnityEngine;

public class PuzzleLevelManager : MonoBehaviour
{
    public enum Level
    {
        Level1 = 2,
        Level2 = 3,
        Level3 = 4,
    }

    public void SelectLevel(Level level)
    {
        Game.piecesX = (int)level;
        Game.piecesY = (int)level;
    }
}
