/// <summary>
/// Brick programme groups in UIProgramme: one tile, two tiles, several tiles, wave-line tiles.
/// </summary>
public enum DrickType
{
    singDrick,
    doubleDrick,
    manyDrick,
    bodaDrick,
}
