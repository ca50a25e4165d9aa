/*
 * Fills the my page banner list from banner data and changes scene when a banner is clicked.
 * SetData turns each banner into a list entry whose click callback is OnClickBanner, and the
 * adapter builds the items from those entries.
 */
using UnityEngine;
using LantaTec;

public class MypageBannerController : WindowBase, IWindowController
{
    [DisplayName("アダプタ")]
    [BeginGroup("設定"), SerializeField]
    private ListItemAdapter m_Adapter;

    private void Init()
    {
    }

    public void Enable()
    {
        gameObject.SetActive( true );
    }

    public void Disable()
    {
        gameObject.SetActive( false );
    }

    public void SetData( BannerData[] _data )
    {
        Init();
        if( m_Adapter == null )
        {
            return;
        }

        // The adapter is cleared before the empty check, so null or empty data leaves an empty
        // list.
        m_Adapter.Clear();

        // データなし
        if( _data == null || _data.Length <= 0 )
        {
            return;
        }

        int data_num = _data.Length;
        
        MypageBannerItem.Data[] data_array = new MypageBannerItem.Data[data_num];
        for( int index = 0; index < data_num; index++ )
        {
            // Both struct fields are assigned before the value is stored, since a local struct
            // must be fully assigned before it is used.
            MypageBannerItem.Data data;
            data.onClickFunction = OnClickBanner;
            data.data = _data[index];

            data_array[index] = data;
        }

        m_Adapter.Create( data_array );
    }

    public void OnClickBanner( BannerData _item )
    {
        AppScene.SceneParam scene_param = new AppScene.SceneParam();
        // Only this scene name gets a control parameter that marks the quest list as limited;
        // every other banner changes scene with a default parameter.
        if( _item.scene_name == "Quest_Limited" )
        {
            var qcp = new QuestScene.QuestCtrlParam();
            qcp.limited = true;
            scene_param = new AppScene.SceneParam( 0, qcp );
        }

        var app_scene = DrariLia.SceneBase.Instance as AppScene;
        app_scene.ChangeScene( _item.scene_name, scene_param, true, false );
    }
}
