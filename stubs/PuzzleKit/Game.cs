// Stands in for the jigsaw-puzzle kit's Game (global namespace): the current puzzle's selection,
// shared by the kit's windows and src: the game type, the chosen picture and its index, and the
// number of pieces per side (set by PuzzleLevelManager; 3 x 3 until one is chosen).
using UnityEngine;

public static class Game
{
    public static int gameID;
    public static int index;
    public static Sprite image;
    public static int piecesX = 3;
    public static int piecesY = 3;
}
