/*
 * Keeps a renderer's material render queue in step with an NGUI widget, so non-NGUI geometry is
 * ordered among the UI. Awake caches the renderer and, when a different material is configured,
 * assigns a copy of it. OnWillRenderObject then sets the queue from the target widget's draw call
 * plus an offset, or to a fixed value when there is no widget. SetParentTarget and SetFixedDepth
 * switch between these paths.
 */
using UnityEngine;
using DrariLia;

/**
 * Depthを取得をするスクリプト
 */
[ExecuteInEditMode]
public class UIDepth : CMNBehaviour
{

	[DisplayName("マテリアル")]
	[SerializeField]
	private Material m_Material;

	[DisplayName("ターゲットオブジェクト")]
	[SerializeField]
	private UIWidget m_TargetWidget;
	[DisplayName("ターゲットからのDepth値")]
	[SerializeField]
	private int m_TargetDepth;

	[SerializeField, DisplayName("親オブジェクトをターゲットにする")] 
	private bool m_ParentTarget = true;
	[SerializeField, DisplayName("ターゲットがない場合の固定値[※NGUIはPanelのDepth*1000+オブジェクトのDepth値]")]
	private int m_FixedDepth = 3000;

	private Renderer m_Renderer;
	
	// Use this for initialization
	public void Awake () {

		m_Renderer = GetComponent<Renderer>();    
	
		// With no material set, the renderer's current shared material is used and no copy is
		// made.
		if ( m_Material == null )
		{
			m_Material = m_Renderer.sharedMaterial;
		}

		if (m_Renderer.sharedMaterial != m_Material)
		{
			// A configured material that differs from the renderer's is copied, so queue changes
			// made later go to the copy.
			m_Renderer.material = GameObject.Instantiate(m_Material) as Material;   
		}
	}

	public void SetParentTarget( bool parentEnable )
	{
		m_ParentTarget = parentEnable;
	}

	/// <summary>
	/// Clears the widget, so rendering falls back to this fixed queue value.
	/// </summary>
	public void SetFixedDepth( int depth )
	{
		m_ParentTarget = false;
		m_FixedDepth = depth;
		m_TargetWidget = null;
	}
	/// <summary>
	/// Targets the given widget, with depth used as the offset added to its draw call's queue.
	/// </summary>
	public void SetFixedDepth( UIWidget widget , int depth )
	{
		m_ParentTarget = false;
		m_TargetWidget = widget;
		m_TargetDepth = depth;
	}
	
	private void OnWillRenderObject()
	{
		if (m_Renderer != null && m_Renderer.sharedMaterial)
		{
            UIWidget widget = null;
            if ( m_ParentTarget )
            {
				widget = NGUITools.FindInParents<UIWidget>(transform.parent.gameObject);
            }
            else
            {
                widget = m_TargetWidget;
            }

			if (widget != null)
			{
				// For a draw-call queue of 3000 and m_TargetDepth 2, the material queue becomes
				// 3002. The value is written only when it differs.
				int depth = widget.drawCall.renderQueue + m_TargetDepth;
				if (m_Renderer.sharedMaterial.renderQueue != depth)
				{
					m_Renderer.sharedMaterial.renderQueue = depth;
				}
			}
			else if( m_Renderer.sharedMaterial.renderQueue != m_FixedDepth )
			{
				m_Renderer.sharedMaterial.renderQueue = m_FixedDepth;
			}
		}
	}
}
