/*
 * Models a hex map. MEMapData keeps the grid size, a per-cell tile id array Attrs, the tile table
 * hex, and an index array whose positions line up with hex. GetHexInfo maps a grid coordinate to a
 * cell, the cell to its tile id, and the tile id's position in index to the tile entry.
 * MEMapPosData and MEMapFirstPositionData hold unit placements.
 */
using UnityEngine;
using System;

namespace MEMap
{
	public class MEMapHex
	{
		public string name;
	    public int id;
	    public int type;
	    public int prm_attack;
	    public int prm_defense;
	    public int prm_speed;
	    public int prm_mobile;
	    public int prm_aim;
	    public int prm_diff_attack;
	    public int prm_diff_defense;
	    public int prm_diff_speed;
	    public int prm_diff_mobile;
	    public int prm_diff_aim;
	    public bool no_entry;
	    public string detail;
		
	    public float speed {
			// prm_speed is stored as a percentage, so 150 reads as 1.5; diff_speed scales the same
			// way.
			get{return prm_speed / 100f;}
		}
		
		public float diff_speed {
			get{return prm_diff_speed / 100f;}
		}
		
	}
	
	public class MEMapPosData
	{
	    public int panzerId;
	    public Vector2i pos;
	    public int angle;
		
		public const int ENEMY_ID = 10000;
	}
	
	public class MEMapData
	{
		public Vector2i size;
	    public MEMapHex[] hex;
	    public int[] Attrs;
	    public int[] index;
	    
		public string textureName;
		
		public MEMapHex GetHexInfo(Vector2i _hex)
		{
			// Coordinates outside 0..size-1 on either axis return null.
			if(0 > _hex.x || 0 > _hex.y || size.x <= _hex.x || size.y <= _hex.y)
			{
				// 盤外
				return null;
			}
		
			// Cells are stored row by row; with size.x 10, hex (3,2) is cell 2*10+3 = 23.
			int aryIndex = _hex.y * size.x + _hex.x;
			
			if(aryIndex >= Attrs.Length)
			{
				// 盤外
				return null;
			}
			
			// タイルIDを取得
			int hexIndex = Attrs[aryIndex];
			// IDマップからタイルデータ作成を参照
			int hexId = Array.IndexOf(this.index, hexIndex);
			// 位置情報を返却
			return hex[hexId];
		}
		
	}
	
	public class MEMapFirstPositionData
	{
		public MEMapPosData[] pos;
	}
}
