/*
 * Declares three file modes, valued 0 to 2, for engine IO.
 */
namespace IxlaVel.Gaming.Engine.IO
{
    public enum FileMode
    {
        CreateOverwirte,
        Append,
        Open,

    }
}
