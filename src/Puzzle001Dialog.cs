/*
 * Builds a rotation puzzle from the sprite list and plays the completion animation once every
 * piece has been turned upright.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Puzzle001Dialog : PuzzleDialog
{
    [SerializeField]
    private Transform boardTransform;

    [SerializeField]
    private PuzzlePiece piecePrefab;

    [SerializeField]
    private Sprite[] pieceSprites;

    private List<PuzzlePiece> puzzlePieces;

    public override void Show()
    {
        base.Show();
        var count = pieceSprites.Length;
        puzzlePieces = new List<PuzzlePiece>(pieceSprites.Length);
        for (var i = 0; i < count; i++)
        {
            var piece = Instantiate(piecePrefab, boardTransform);
            // Sprites are used in reverse, so with four sprites the first piece gets sprite 3; the
            // integer Range(0, 4) yields 0 to 3, giving a start angle of 0, 90, 180 or 270.
            piece.Setup(pieceSprites[count - 1 - i], UnityEngine.Random.Range(0, 4) * 90 , OnPieceCorrect);
            puzzlePieces.Add(piece);
        }
    }

    private void OnPieceCorrect()
    {
        if (puzzlePieces.All(x => x.IsCorrect))
        {
           ShowComplete();
        }
    }

}
