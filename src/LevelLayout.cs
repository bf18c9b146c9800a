// A level's board as the board builds it: column -> its cells top to bottom, each [tile name, code], read from the
// level's LEVEL_DATA Tiles (column-major pairs); fresh arrays on every call, as the board rewrites codes.
using System.Collections.Generic;

public class LevelLayout
{
	public static Dictionary<int, List<string[]>> rl(int levelId)
	{
		string[] tiles = DB.LEVEL_DATA[levelId].Tiles;
		Dictionary<int, List<string[]>> layout = new Dictionary<int, List<string[]>>();
		int k = 0;
		for (int col = 0; col < TELROZOJewelsPanel.cols; col++)
		{
			layout[col] = new List<string[]>();
			for (int row = 0; row < TELROZOJewelsPanel.rows; row++, k += 2)
			{
				layout[col].Add(new string[] { tiles[k], tiles[k + 1] });
			}
		}
		return layout;
	}
}
