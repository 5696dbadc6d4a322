/// <summary>
/// Static helpers: GetCandyDimensions reports a 1×1 footprint for every kind, so IsMultiCellCandy
/// is false for all kinds.
/// </summary>
class CandyHelper
{
  public static void GetCandyDimensions(ItemKind itemKind, out int width, out int height)
  {
    width = 1;
    height = 1;
  }

  public static bool IsMultiCellCandy( ItemKind itemKind )
  {
    int width;
    int height;
    GetCandyDimensions( itemKind, out width, out height );
    return width > 1 || height > 1;
  }

  public static bool Fit( ItemCount item, ItemKind startItem, ColorKind startColor )
  {
    // Kinds match exactly, or a Normal item fits a NormalX2 start; an item colored None accepts
    // any start color.
    return ( ( startItem == item.ItemKind ) || 
      ( item.ItemKind == ItemKind.Normal && startItem == ItemKind.NormalX2 ) ) &&
      ( ( item.Color == ColorKind.None ) || ( startColor == item.Color ) );
  }
}
