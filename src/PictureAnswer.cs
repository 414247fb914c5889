/*
 * One difference in a picture: its position in image space, its order and whether it has been
 * found. The x/y constructor leaves Order at 0.
 */
using UnityEngine;

public class PictureAnswer
{
    public int Order { get; private set; }
    public Vector2 Position { get; private set; }
    public bool Matched { get; set; }

    public PictureAnswer(Vector2 position, int order)
    {
        Position = position;
        Matched = false;
        Order = order;
    }

    public PictureAnswer(float x, float y)
    {
        Position = new Vector2(x, y);
        Matched = false;
    }
}
