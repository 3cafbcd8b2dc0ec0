/*
 * Contract for a tile with a loosely typed id and updateState.
 */
using Boo.Lang;

public interface TileData
{
  object id { [DuckTyped] get; set; }

  void updateState();
}
