/// <summary>
/// Integer x/z grid position with a component-wise equality check.
/// </summary>
public struct TILE_POS
{
    public int x;
    public int z;

    public TILE_POS (int _x, int _z) {
        x = _x;
        z = _z;
    }

    public bool IsEqual(int _x, int _z) {
        return (x == _x && z == _z);
    }
}
