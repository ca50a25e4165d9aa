using UnityEngine;
using LitJson;
using DrariLia;

using LantaTec;

/// <summary>
/// Loads a JSON text asset of panzer frame records from Resources once, keeps the parsed tree on
/// the shared Instance, and builds a PanzerFrameData from one record keyed by "Frame" plus the id.
/// ConvertData reads identity, cost and hp, then a numbered list of seats, so Load has to run
/// first.
/// </summary>
public class PanzerFrameDummyData : CMNBehaviour<PanzerFrameDummyData>
{
	#region data
	protected JsonData data;
	protected string m_Path = string.Empty;				//!< テキストパス
	protected string m_FileName = string.Empty;			//!< ファイル名
	#endregion
	#region property
	/// <summary>
	/// Reads this object's data field; Load fills Instance.data, so read it on Instance.
	/// </summary>
	public bool IsLoad{get{return (data == null) ? false : true;}}
	#endregion
	#region Method

	public PanzerFrameDummyData()
	{
	}
	
	public void Load()
	{
		Load("Text/", "PanzerFrameDummyText");
	}
	
	public void Load(string path, string fileName)
	{
		m_Path = path;
		m_FileName = fileName;
		
		// Parsing only happens the first time; later calls only update the stored path and file
		// name.
		if (data == null) {
			TextAsset _asset = Resources.Load(path + fileName, typeof(TextAsset)) as TextAsset;
			if (_asset != null) {
				PanzerFrameDummyData.Instance.data = JsonMapper.ToObject(_asset.text);
			}
		}
	}
	
	public static JsonData GetData()
	{
		return PanzerFrameDummyData.Instance.data;
	}
		
	public static JsonData GetData(int partsId, string param)
	{
		JsonData _ret = null;
		
		if (PanzerFrameDummyData.Instance.data !=  null) {
			// For example, partsId 7 looks in "Frame7"; a missing param yields null.
			string key = "Frame" + partsId;
			if(PanzerFrameDummyData.Instance.data[key].Contains(param)){
				_ret = PanzerFrameDummyData.Instance.data[key][param];
			}
		}
		
		return _ret;
	}
	
	public static int GetCount()
	{
		JsonData _ret = null;
		
		if (PanzerFrameDummyData.Instance.data !=  null) {
			// The count is taken from head.count, not from the number of Frame records.
			if(PanzerFrameDummyData.Instance.data["head"].Contains("count")){
				_ret = PanzerFrameDummyData.Instance.data["head"]["count"];
			}
		}
		
		return _ret.GetInt();
	}
	
	public static PanzerFrameData ConvertData(int id)
	{
		PanzerFrameData item_data = new PanzerFrameData();

		item_data.item_id = GetData(id, "item_id").GetInt();				// アイテムID
		item_data.model_id = GetData(id, "model_id").GetInt();				// モデルID
        item_data.category = GetData(id, "category").GetInt();				// カテゴリ
        item_data.rarity = GetData(id, "rarity").GetInt();					// レアリティ
        item_data.name = GetData(id, "name").GetString();					// 名前
		item_data.short_name = GetData(id, "short_name").GetString();	// 略名
        item_data.resource = GetData(id, "resource").GetString();			// リソース名
        
        item_data.cost = GetData(id, "cost").GetInt();						// 発進コスト
        item_data.hp = GetData(id, "hp").GetInt();							// ＨＰ
        
		// 搭乗席
		int seatCount = GetData(id, "position_count").GetInt();
		// Seats go into crew, which is the array the TeamData stat and seat queries search. The
		// array length comes from position_count, and seat i reads field names ending in i+1.
		item_data.crew	 = new SeatData[seatCount];
			
		for (int i = 0; i < seatCount; ++i) {
			item_data.crew[i] = new SeatData();
			item_data.crew[i].position_no		= GetData(id, "position_no" + (i + 1)).GetInt();
			item_data.crew[i].position_name		= GetData(id, "position_name" + (i + 1)).GetString();
			item_data.crew[i].indispensable		= GetData(id, "indispensable" + (i + 1)).GetBoolean();
		}
		
		return item_data;
	}
	
	#endregion
}
