/*
 * Loads a JSON text asset of panzer records from Resources once, keeps the parsed tree on the
 * shared Instance, and builds a LantaTec.PanzerData from one record. Records are keyed by "Panzer"
 * plus the id. ConvertData reads scalar fields and then a variable number of seats whose field
 * names carry a 1-based suffix, so Load has to run before it.
 */
using UnityEngine;

using LitJson;
using DrariLia;

public class PanzerDummyData : CMNBehaviour<PanzerDummyData>
{
	#region data
	protected JsonData data;
	protected string m_Path = string.Empty;				//!< テキストパス
	protected string m_FileName = string.Empty;			//!< ファイル名
	#endregion
	
	#region property
	/// <summary>
	/// Checks this object's data field, while Load stores into Instance.data, so it reflects a load
	/// when read on Instance.
	/// </summary>
	public bool IsLoad{get{return (data == null) ? false : true;}}
	
	#endregion
	
	#region Method
	
	public PanzerDummyData()
	{
	}
	
	public void Load()
	{
		// The default resource path is the plain concatenation "Text/PanzerDummyText".
		Load("Text/", "PanzerDummyText");
	}
	
	public void Load(string path, string fileName)
	{
		m_Path = path;
		m_FileName = fileName;
		
		// Only the first successful parse sticks; later calls change m_Path and m_FileName but
		// keep the loaded tree.
		if (data == null) {
			
			TextAsset _asset = Resources.Load(path + fileName, typeof(TextAsset)) as TextAsset;
			if (_asset != null) {
				PanzerDummyData.Instance.data = JsonMapper.ToObject(_asset.text);
			}
		}
	}
	
	public static JsonData GetData()
	{
		return PanzerDummyData.Instance.data;
	}
		
	public static JsonData GetData(int charaId, string param)
	{
		JsonData _ret = null;
		
		if (PanzerDummyData.Instance.data !=  null) {
			// For example, id 5 looks in "Panzer5"; a param absent from that record gives null.
			string key = "Panzer" + charaId;
			if(PanzerDummyData.Instance.data[key].Contains(param)){
				_ret = PanzerDummyData.Instance.data[key][param];
			}
		}
		
		return _ret;

	}
	
	public static int GetCount()
	{
		JsonData _ret = null;
		
		if (PanzerDummyData.Instance.data !=  null) {
			// The count comes from head.count, not from the number of Panzer entries.
			if(PanzerDummyData.Instance.data["head"].Contains("count")){
				_ret = PanzerDummyData.Instance.data["head"]["count"];
			}
		}
		
		return _ret.GetInt();

	}
	
	public static LantaTec.PanzerData ConvertData(int id)
	{
		LantaTec.PanzerData item_data		= new LantaTec.PanzerData();
		
		item_data.model_id 			= GetData(id, "model_id").GetInt();			// モデルID
        item_data.rarity 			= GetData(id, "rarity").GetInt();			// レアリティ
        item_data.category 			= GetData(id, "category").GetInt();			// カテゴリ
        item_data.name 				= GetData(id, "name").GetString();			// 名前
		item_data.short_name 		= GetData(id, "short_name").GetString();	// 略名
		// The model name fields start as copies of name and short_name, since the record has no
		// separate values for them.
		item_data.name_model 		= item_data.name;							// 名前(所有)
		item_data.short_name_model	= item_data.short_name;						// 略名
        item_data.made_in 			= GetData(id, "made_in").GetString();		// 産地
        item_data.resource 			= GetData(id, "resource").GetString();		// リソース名
        
		item_data.cost 				= GetData(id, "cost").GetInt();				// 発進コスト
        item_data.parts_id_weapon 	= GetData(id, "parts_id_weapon").GetInt();	// 武装パーツID
        item_data.parts_id_armor 	= GetData(id, "parts_id_armor").GetInt();	// 装甲パーツID
        item_data.parts_id_drive 	= GetData(id, "parts_id_drive").GetInt();	// 機動性パーツID
        
		item_data.hp_current		= GetData(id, "hp_current").GetInt();		// ＨＰ(所有)
        item_data.hp				= GetData(id, "hp").GetInt();				// ＨＰ
        // This record key is spelled "maxHp", unlike the snake_case keys around it.
        item_data.hp_max 			= GetData(id, "maxHp").GetInt();			// ＨＰ最大値
        item_data.attack 			= GetData(id, "attack").GetInt();			// 攻撃
        item_data.evade 			= GetData(id, "evade").GetInt();			// 回避
        item_data.hit 				= GetData(id, "hit").GetInt();				// 命中
        item_data.defense 			= GetData(id, "defense").GetInt();			// 防御
        item_data.load_speed 		= GetData(id, "load_speed").GetInt();		// 装填
        item_data.sell_price 		= GetData(id, "sell_price").GetInt();		// 売却値
		
		// 搭乗席
		int seatCount = GetData(id, "position_count").GetInt();
		item_data.SeatArray	 = new LantaTec.SeatData[seatCount];
			
		for (int i = 0; i < seatCount; ++i) {
			item_data.SeatArray[i] = new LantaTec.SeatData();
			item_data.SeatArray[i].position_no		= GetData(id, "position_no" + (i + 1)).GetInt();
			item_data.SeatArray[i].position_name	= GetData(id, "position_name" + (i + 1)).GetString();
			item_data.SeatArray[i].indispensable	= GetData(id, "indispensable" + (i + 1)).GetBoolean();
		}
				
		return item_data;
	}
	#endregion
}
