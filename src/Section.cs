/*
 * Gives instance access to the editor's current level grid settings, with no state of its own:
 * each property reads or writes the LevelConfig fetched from The.editorGui on every access.
 */
using System.Collections.Generic;

public class Section
{
  private static LevelConfig level
  {
    get
    {
      return The.editorGui.level as LevelConfig;
    }
  }

  public int offsetX
  {
    get{
      return level.offsetX; 
    }
    set{
      level.offsetX = value;
    }
  }
  
  public int offsetY
  {
    get{
      return level.offsetY; 
    }
    set{
      level.offsetY = value;
    }
  }
  
  public int numberOfColumns
  {
    // Column count is read-only here, unlike the row count.
    get{
      return level.numberOfColumns;
    }
  }
  
  public int numberOfRows
  {
    get{
      return level.numberOfRows;
    }
    set{
      level.numberOfRows = value;
    }
  }
  
  public List<Row> rows
  {
    get{
      return level.rows;
    }
  }
}
