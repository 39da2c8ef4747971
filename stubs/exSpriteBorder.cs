// Stand-in for ex2D's exSpriteBorder: a sprite border of which the project reads and sets the
// width. Nothing is drawn.
using UnityEngine;

public class exSpriteBorder : Component
{
    public float width;
}
