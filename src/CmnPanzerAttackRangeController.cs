/*
 * Shows a panzer's attack range on a hex map inside a window, then scales and shifts the map so
 * the selected hexes fit the clipped panel. Awake stores the map's starting local position,
 * registers EnableMap as the window's open function and hides the map. SetData must store the
 * range string and tank resource before the window opens, because EnableMap reads both fields.
 * EnableMap selects hexes from the fixed base hex, measures their bounding box, derives a uniform
 * scale, places the tank image on the base hex and moves the map. Close clears the selection and
 * hides the map before the base close runs.
 */
using UnityEngine;

public class CmnPanzerAttackRangeController : WindowBase, IWindowController
{
    [DisplayName("攻撃範囲表示のUIPanel")][SerializeField]
    private UIPanel m_PanelAttackArea = null;
    [DisplayName("戦車画像")][SerializeField]
    private UITexture m_TexPanzer = null;
    [SerializeField]
    public MEMapControl m_MapCtrl = null;
    [SerializeField]
    private MEMapSelect m_MapSelect = null;
    [DisplayName("TitleLabel")][SerializeField]
	private UILabel	TitleText = null;
    [DisplayName("基点位置"), SerializeField]
    private Vector2i m_BaseHex = new Vector2i(16, 21);
    [DisplayName("ウィンドウサイズ"), SerializeField]
    private Vector2 m_WindowSize = new Vector2(800, 500);


    /// <summary>
    /// EnableMap always computes the map position from this value, so opening the window again does
    /// not add a new offset on top of the old one.
    /// </summary>
    private Vector3 m_DefaultPosition = new Vector3(0, 0, 0);

    private string m_AttackRage = string.Empty;
    private string m_Resource = string.Empty;
    private void InitLabel()
    {
        TitleText.text = DrariLia.TextData.GetText("Common", 21211);
    }
    public override void Awake()
    {
        base.Awake();
        // This has to be read before DisableMap or any EnableMap call changes the map transform.
        m_DefaultPosition = m_MapCtrl.transform.localPosition;
        m_OpenFunction = EnableMap;
        DisableMap();
        InitLabel();
    }
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// データをセットします
    /// </summary>
    public void SetData(string attack_range, string resource)
    {
        m_AttackRage = attack_range;
        m_Resource = resource;
    }

    /// <summary>
    /// 指定したデータを元に攻撃範囲をマップに表示する
    /// </summary>
    private void EnableMap()
    {
        // マップ表示オブジェクト有効
        m_MapCtrl.gameObject.SafeActive(true);

        // 選択処理
        m_MapSelect.SelectHex(m_BaseHex, m_AttackRage, false);

        //選択したマスの横幅縦幅を計算
        Vector2 TopLeftHexPos =  m_MapCtrl.GetHex2Pos(m_BaseHex);
        // Both corners start at the base hex, so the tank's hex is always inside the box; with no
        // selected hexes the size before padding is zero.
        Vector2 BottomRightHexPos =  m_MapCtrl.GetHex2Pos(m_BaseHex);

        var select_hex_list = m_MapSelect.GetSelectHex();
        foreach (var select_hex in select_hex_list)
        {
            Vector2 select_hex_pos = m_MapCtrl.GetHex2Pos(select_hex.hex);
            if(TopLeftHexPos.x>select_hex_pos.x)
            {
                TopLeftHexPos.x = select_hex_pos.x;
            }
            if(BottomRightHexPos.x < select_hex_pos.x)
            {
                BottomRightHexPos.x = select_hex_pos.x;
            }
            if(TopLeftHexPos.y>select_hex_pos.y)
            {
                TopLeftHexPos.y = select_hex_pos.y;
            }
            if(BottomRightHexPos.y < select_hex_pos.y)
            {
                BottomRightHexPos.y = select_hex_pos.y;
            }
        }

        // 選択したマスの横幅、縦幅
        Vector2 select_area_size = BottomRightHexPos - TopLeftHexPos;
        //　一マス分を加算 Pivotは真ん中にあるけど上下左右1ますあまるため。
        select_area_size.x += (int)m_MapCtrl.HexSize;
        // The int cast applies to HexSize before the multiply. For example, HexSize 64.5 adds 64
        // to the width and 96 to the height.
        select_area_size.y += (int)m_MapCtrl.HexSize * 1.5f;

        // 表示するパネルのデフォ値
        float panel_x = 640f;
        // These fallback values are used only when no clip panel is assigned.
        float panel_y = 320f;

        if( m_PanelAttackArea != null)
        {
            // パネルのサイズを取得
            // ClipSoftnessの半径分を内側に狭めているのでそれを補正する
            panel_x = m_PanelAttackArea.finalClipRegion.z -( m_PanelAttackArea.clipSoftness.x *2 );
            // For example, a clip region 700 wide with a softness of 20 leaves 660 usable pixels.
            panel_y = m_PanelAttackArea.finalClipRegion.w -( m_PanelAttackArea.clipSoftness.y *2 );
        }

        float scale_rate = 1f;
        float scale_rate_x = 1f;
        float scale_rate_y = 1f;

        // Each axis can only shrink and is never enlarged. For example, panel 640x320 and area
        // 800x300 give 0.8 for x and 1 for y.
        if(panel_x < select_area_size.x)
        {
            scale_rate_x = panel_x/ select_area_size.x;
        }
        if(panel_y < select_area_size.y)
        {
            scale_rate_y = panel_y / select_area_size.y;
        }

        // When the two ratios differ, the smaller one is used so that both axes fit the panel.
        if(scale_rate_x < scale_rate_y)
        {
            scale_rate = scale_rate_x;
        }else if(scale_rate_x > scale_rate_y)
        {
            scale_rate = scale_rate_y; 
        }

        m_MapCtrl.transform.localScale =Vector3.one * scale_rate;

        // 戦車画像を設定し基点位置へ移動する
        AppUtil.ChangePanzerTexture( m_TexPanzer  , m_Resource , LantaTec.EPanzerTextureType.eBattle);
        m_TexPanzer.transform.localPosition = m_MapCtrl.GetHex2Pos( m_BaseHex) ;
        Vector2 window_half_size = m_WindowSize/ 2;

        // マップ全体を移動させ調整する
        Vector2 move = TopLeftHexPos;
        // Traced example: top-left (100,50), area (300,200), window half (400,250), HexSize 64
        // gives move x = 100+150-400-32 = -182 and y = 50+100-250-32 = -132.
        move.x += (select_area_size.x / 2 - window_half_size.x - (m_MapCtrl.HexSize/2));
        move.y += (select_area_size.y / 2 - window_half_size.y - (m_MapCtrl.HexSize/2));

        // The offset and the default position are multiplied by the same scale as the map, because
        // positions inside the map shrink with its localScale.
        m_MapCtrl.transform.localPosition =(m_DefaultPosition -new Vector3(move.x,move.y,0) )* scale_rate;
    }

    private void DisableMap()
    {
        // The selection is cleared before the map is hidden, so the next open starts without hexes
        // from the previous one.
        m_MapSelect.ClearAll();
        m_MapCtrl.gameObject.SafeActive(false);
    }

    public override void Close(bool deleteEnable = true)
    {
        // 終了時にマップを消す
        DisableMap();

        // DisableMap runs first because the base close may delete this window when deleteEnable is
        // true.
        base.Close(deleteEnable);
    }

    // UnityAction用：閉じる
    public void OnClickButtonClose()
    {
        Close();
    }
}
