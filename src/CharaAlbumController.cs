/*
 * Shows the character album as a list that can be narrowed to one school, and opens a sort popup
 * to change that filter. SetData must run first: it stores the server data and control parameter,
 * builds the sort option list and fills the list. Later steps read these stored fields. The chosen
 * filter lives in RuntimeData.AlbumSortTypeRefine, so it is kept between openings. Clicking an
 * entry writes it into the shared control parameter before the scene opens menu 11.
 */
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using LantaTec;

public class CharaAlbumController : AppWindowBase, IWindowController
{
    [SerializeField, DisplayName("ListItemAdapter")]
    private ListItemAdapter m_Adapter = null;
    [SerializeField, DisplayName("リストアイテム数")]
    private UILabel m_LabelListItemCount = null;
    [SerializeField, DisplayName("ソートボタンラベル")]
    private UILabel m_LabelSortButton = null;

    private FormationScene.FormationServerData m_ServerData         = null;
    private FormationScene.FormationCtrlParam  m_CtrlParam          = null;
    /// <summary>
    /// Created on the first sort button press and reused on every later press.
    /// </summary>
    private CmnSortController                  m_CtrlSort           = null;
    /// <summary>
    /// Rebuilt by CreateSortParamList; GetSortTypeName searches it, so it must be built before any
    /// label update.
    /// </summary>
    private List<LantaTec.SortParam>             m_SortParamList      = null;
	
    public void Enable()
	{
		gameObject.SetActive(true);
	}
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 閉じるアニメ
	/// </summary>
	public override  void Close(bool deleteEnable = false)
	{
        base.Close(deleteEnable);
	}

    /// <summary>
    /// 情報を設定
    /// </summary>
    public void SetData(FormationScene.FormationServerData serverData , FormationScene.FormationCtrlParam ctrlParam )
    {
        // The sort list is built from serverData before the button label is set, because
        // GetSortTypeName reads m_SortParamList and fails while it is still null.
        SettingMenu();
        m_ServerData    = serverData;
        m_CtrlParam     = ctrlParam;
        CreateSortParamList(0);
        // The clear request is a one-shot flag: it is reset right after use, so later SetData
        // calls only clear the list if something sets the flag again.
        CreateList(m_CtrlParam.m_ClearCharaAlbum);
        m_CtrlParam.m_ClearCharaAlbum = false;

        m_LabelSortButton.SafeText(GetSortTypeName(RuntimeData.AlbumSortTypeRefine));

        // チュートリアル紐付け
        if(AppUtil.IsNeedTutorial(83))
        {
            PlayTutorial(83, "character_album");
        }
    }
    
    /// <summary>
    /// Filters the server album by the current refine value and hands one item per match to the
    /// adapter. With clear false, the existing adapter content is not cleared before Create.
    /// </summary>
    private void CreateList(bool clear)
    {        
        if(m_Adapter != null)
        {
            if( clear )
            {
                m_Adapter.Clear();
            }
            List<LantaTec.AlbumCharaData> dataList = new List<LantaTec.AlbumCharaData>();
            int sortType = RuntimeData.AlbumSortTypeRefine;
            if(m_ServerData.m_AlbumArray != null)
            {
                foreach( LantaTec.AlbumCharaData data in m_ServerData.m_AlbumArray )
                {
                    // Refine value 0 keeps every entry; any other value keeps only entries with
                    // that school_id. For example, refine 3 keeps only entries whose school_id is
                    // 3.
                    if( sortType == 0 || (sortType != 0 &&data.school_id == sortType))
                    {
                        dataList.Add(data);
                    }
                }
            }
            int dataCount = dataList.Count;
            // When nothing matches, Create is not called, but the count label below is still
            // updated.
            if( dataCount > 0 )
            {
                CharaAlbumListItem.Data[] datas = new CharaAlbumListItem.Data[dataCount];
                for(var i= 0; i< dataCount ; i++)
                {
                    datas[i].data = dataList[i];
                    datas[i].onClickFunction = OnClickButtonListItem;
                }
                m_Adapter.Create<CharaAlbumListItem.Data>(datas);
            }
            // The counter comes from the server totals, not from the filtered list, so it reads
            // like "<text> 12/50" whatever filter is active.
            m_LabelListItemCount.SafeText(TextData.GetText("Zalvanor",900016) + " "+ m_ServerData.m_AlbumNum.ToString()+"/"+m_ServerData.m_AlbumNumAll.ToString());

            dataList.Clear();
    	}
    }

    /// <summary>
    /// Passes the clicked entry to the next menu through the shared control parameter, then opens
    /// menu 11 on the current FormationScene.
    /// </summary>
    private void OnClickButtonListItem(AlbumCharaData data)
    {
        m_CtrlParam.m_AlbumData = data;
        FormationScene scene = SceneBase.Instance as FormationScene;
        scene.OpenMenuAnimWait(11, true, true);
    }
    /// <summary>
    /// ソートボタンを押下
    /// </summary>
    public void OnClickButtonSort()
    {
        // The popup is instantiated only once; its controller is cached in m_CtrlSort and its
        // GameObject is reused afterwards.
        GameObject prefab = null;
        if(m_CtrlSort == null)
        {
            FormationScene scene = SceneBase.Instance as FormationScene;
            prefab = scene.CreateLinkPrefab("CmnSort");
            m_CtrlSort = prefab.GetComponent<CmnSortController>();
        }
        else
        {
            prefab = m_CtrlSort.gameObject;
        }
        GameObject parent  = prefab.transform.parent.gameObject;
        // The options are rebuilt on every press so the entry matching the current refine value is
        // the one marked as selected.
        m_CtrlSort.SetData(null, GetSortParamButton(RuntimeData.AlbumSortTypeRefine), OnClickButtonSortDecide);
        // A half-transparent black background is created under the popup's parent on each press.
        m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0.0f,0.0f,0.0f,0.5f),parent);
		m_CtrlSort.Open();
    }
    /// <summary>
    /// 並び替えを決定
    /// </summary>
    private void OnClickButtonSortDecide(int refine_type , int sort_type)
    {
        // Only sort_type is used, as the new school filter; refine_type is not read. The list is
        // rebuilt, with clearing, only when the value actually changes.
        int oldSortType = RuntimeData.AlbumSortTypeRefine;
        RuntimeData.AlbumSortTypeRefine = sort_type;
        if(oldSortType != sort_type)
        {
            CreateList(true);
        }
        m_LabelSortButton.SafeText(GetSortTypeName(RuntimeData.AlbumSortTypeRefine));
    }
    
    /// <summary>
    /// ソート用のType情報を生成
    /// </summary>
    private void CreateSortParamList(int type)
    {
        m_SortParamList = new List<LantaTec.SortParam>();
        // Null server entries are skipped. Each option's label is looked up by text id 990000 plus
        // school_id, so school_id 2 reads text 990002.
        foreach(var serverParam in m_ServerData.m_AlbumSortParam)
        {
            if(serverParam == null)
            {
                continue;
            }
            string catalogName = TextData.GetText("Zalvanor",990000+serverParam.school_id);
            LantaTec.SortParam param = new LantaTec.SortParam(serverParam.school_id, catalogName);
            // Only the option whose type equals the given value is marked as selected.
            param.select = param.type == type;
            m_SortParamList.Add(param);
        }
    }

    
    /// <summary>
    /// SortParamButtonで使うデータ配列を取得
    /// </summary>  
    private LantaTec.SortParam[] GetSortParamButton(int type)
    {
        CreateSortParamList(type);
        return m_SortParamList.ToArray();
    }
    
    /// <summary>
    /// 種別の文字列を取得
    /// </summary>
    private string GetSortTypeName(int type)
    {
        // Returns an empty string when no option has the given type.
        LantaTec.SortParam param = m_SortParamList.Find((x) => x.type == type);
        return param != null ? param.name : string.Empty;
    }
}
