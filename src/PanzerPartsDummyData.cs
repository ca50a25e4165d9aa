using UnityEngine;
using LitJson;
using DrariLia;

using LantaTec;

/// <summary>
/// Loads a JSON text asset of panzer part records from Resources once, keeps the parsed tree on the
/// shared Instance, and builds a PanzerPartsData from one record keyed by "Parts" plus the id.
/// ConvertData copies identity fields and stat values one key at a time through GetData, so Load
/// has to run first.
/// </summary>
public class PanzerPartsDummyData : CMNBehaviour<PanzerPartsDummyData>
{
	#region data
	protected JsonData data;
	protected string m_Path = string.Empty;				//!< テキストパス
	protected string m_FileName = string.Empty;			//!< ファイル名
	#endregion
	#region property
	/// <summary>
	/// Reads this object's data field, while Load fills Instance.data, so it reflects a load when
	/// read on Instance.
	/// </summary>
	public bool IsLoad{get{return (data == null) ? false : true;}}
	#endregion
	#region Method
	
	public PanzerPartsDummyData()
	{
	}
	
	public void Load()
	{
		// The default resource path is the plain concatenation "Text/PanzerPartsDummyText".
		Load("Text/", "PanzerPartsDummyText");
	}
	
	public void Load(string path, string fileName)
	{
		m_Path = path;
		m_FileName = fileName;
		
		// Only the first parse is kept; later calls just overwrite m_Path and m_FileName.
		if (data == null) {
			TextAsset _asset = Resources.Load(path + fileName, typeof(TextAsset)) as TextAsset;
			if (_asset != null) {
				PanzerPartsDummyData.Instance.data = JsonMapper.ToObject(_asset.text);
			}
		}
	}
	
	public static JsonData GetData()
	{
		return PanzerPartsDummyData.Instance.data;
	}
		
	public static JsonData GetData(int partsId, string param)
	{
		JsonData _ret = null;
		
		if (PanzerPartsDummyData.Instance.data !=  null) {
			// For example, partsId 4 looks in "Parts4"; a param missing from the record gives
			// null.
			string key = "Parts" + partsId;
			if(PanzerPartsDummyData.Instance.data[key].Contains(param)){
				_ret = PanzerPartsDummyData.Instance.data[key][param];
			}
		}
		
		return _ret;
	}
	
	public static int GetCount()
	{
		JsonData _ret = null;
		
		if (PanzerPartsDummyData.Instance.data !=  null) {
			// The count is read from head.count rather than counted from the Parts records.
			if(PanzerPartsDummyData.Instance.data["head"].Contains("count")){
				_ret = PanzerPartsDummyData.Instance.data["head"]["count"];
			}
		}
		
		return _ret.GetInt();
	}
	
	public static PanzerPartsData ConvertData(int id)
	{
		PanzerPartsData item_data = new PanzerPartsData();

        item_data.item_id = GetData(id, "item_id").GetInt();					// アイテムID
		item_data.model_id = GetData(id, "model_id").GetInt();					// モデルID
        item_data.category = GetData(id, "category").GetInt();					// カテゴリ
        item_data.rarity = GetData(id, "rarity").GetInt();						// レアリティ
        item_data.name = GetData(id, "name").GetString();						// 名前
		item_data.short_name = GetData(id, "short_name").GetString();		// 略名
        item_data.resource = GetData(id, "resource").GetString();				// リソース名
        
        item_data.hp = GetData(id, "hp").GetInt();								// ＨＰ
        item_data.attack = GetData(id, "attack").GetInt();						// 攻撃
        item_data.defense = GetData(id, "defense").GetInt();					// 防御
        item_data.hit = GetData(id, "hit").GetInt();							// 命中
        item_data.evade = GetData(id, "evade").GetInt();						// 回避
        item_data.load_speed = GetData(id, "load_speed").GetInt();				// 装填
        // The attack range is kept as a numeric id here, while TeamData exposes AttackRange as a
        // string from the panzer.
        item_data.attack_range_id = GetData(id, "attack_range_id").GetInt();	// 攻撃レンジ
        item_data.moving_force = GetData(id, "moving_force").GetInt();			// 移動力
        item_data.turn_speed = GetData(id, "turn_speed").GetInt();				// 回転速度
        item_data.sell_price = GetData(id, "sell_price").GetInt();				// 売却値
		
		return item_data;
	}
	
	#endregion
}
