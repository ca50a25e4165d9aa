/*
 * Save-data record holding the user parameters, the formation server setting, and lists of parts,
 * panzers, charas and platoons. Every field starts as a new empty object rather than null.
 */
using UnityEngine;
using System.Collections.Generic;
using LantaTec;

public class SDPlayData : SaveDataBase
{
	public UserParamData userData = new UserParamData();
	public LantaTec.FormationServerSetting setting = new LantaTec.FormationServerSetting();
	public List<LantaTec.PanzerPartsData> partsList = new List<LantaTec.PanzerPartsData>();
	public List<LantaTec.PanzerData> panzerList = new List<LantaTec.PanzerData>();
	public List<LantaTec.CharaData> charaList = new List<LantaTec.CharaData>();
	public List<LantaTec.PlatoonServerData> platoonList = new List<LantaTec.PlatoonServerData>();
}
