/*
 * Character-book entry built from a keyed row. id and display are parsed only if their column
 * exists, otherwise they stay 0.
 */
using System.Data;

/// <summary>
/// キャラクター図鑑
/// </summary>
public class CharacterBook
{
	public int id;			// キャラクターマスターID
	public int display;		// 図鑑に載っていなければ0

	public CharacterBook(DataRow dr)
	{
		if (dr.ContainsKey("id")) { id = int.Parse(dr["id"].ToString()); }
		if (dr.ContainsKey("display")) { display = int.Parse(dr["display"].ToString()); }
	}
}
