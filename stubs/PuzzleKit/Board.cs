// Stands in for the jigsaw-puzzle kit's Board (global namespace), the component of the Win_Board
// window. On BoardStartGame (Sprite, index) it shows the picture in Picture and cuts it into
// Game.piecesX x Game.piecesY piece images laid out in a grid under PieceParent (named
// "Piece_<row>_<column>", row 0 at the top). The kit's piece play (moving pieces, solving, the
// game-over window) is not rebuilt.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Board : MonoBehaviour
{
    public Image Picture;
    public RectTransform PieceParent;

    readonly List<GameObject> pieces = new List<GameObject>();

    void Awake()
    {
        EventDispatcher.Add(EventName.BoardStartGame, OnBoardStartGame);
    }

    void OnBoardStartGame(object[] args)
    {
        var sprite = args != null && args.Length > 0 ? args[0] as Sprite : null;
        StartGame(sprite != null ? sprite : Game.image);
    }

    void StartGame(Sprite sprite)
    {
        foreach (var p in pieces)
        {
            if (p != null) Destroy(p);
        }
        pieces.Clear();
        if (Picture != null)
        {
            Picture.sprite = sprite;
            Picture.preserveAspect = true;
        }
        if (sprite == null || sprite.texture == null || PieceParent == null) return;
        int nx = Mathf.Max(1, Game.piecesX), ny = Mathf.Max(1, Game.piecesY);
        Rect r = sprite.rect;
        float w = r.width / nx, h = r.height / ny;
        for (int row = 0; row < ny; row++)
        {
            for (int col = 0; col < nx; col++)
            {
                int y = ny - 1 - row; // texture rows count from the bottom
                var piece = new GameObject(string.Format("Piece_{0}_{1}", row, col), typeof(RectTransform));
                var rt = (RectTransform)piece.transform;
                rt.SetParent(PieceParent, false);
                rt.anchorMin = new Vector2((float)col / nx, (float)y / ny);
                rt.anchorMax = new Vector2((float)(col + 1) / nx, (float)(y + 1) / ny);
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;
                var image = piece.AddComponent<Image>();
                image.sprite = Sprite.Create(sprite.texture, new Rect(r.x + col * w, r.y + y * h, w, h), new Vector2(0.5f, 0.5f));
                pieces.Add(piece);
            }
        }
    }
}
