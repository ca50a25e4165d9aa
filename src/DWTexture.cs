/*
 * Gives an object a sprite mesh and its own copy of a material, then keeps that copy's texture and
 * tint matched to the public fields. Awake loads any mesh or material left unassigned from the
 * Sprite resources folder. It takes the renderer's current main texture when none is set, then
 * puts a fresh material copy on the renderer. After that, LateUpdate writes m_Color into the copy
 * every frame, and ChangeTexture swaps its texture at once.
 */
#pragma warning disable 618
using DrariLia;
using UnityEngine;

[ExecuteInEditMode]
public class DWTexture : DrariLia.CMNBehaviour
{
  public const string   DW_SPRITE_FOLDER = "Sprite/"    ;
  public const string   DW_SPRITE        = "DWSprite"   ;
  public const string   DW_MATERIAL      = "DWMaterial" ;

  public Mesh           m_SharedMesh                    ;
  public Material       m_SharedMaterial                ;
  public Texture        m_Texture                       ;
    
  public Color          m_Color                         = new Color(1.0f, 1.0f, 1.0f, 1.0f) ;
  private Renderer      m_Renderer                      ;

  public void Awake() 
  {

    m_Renderer          = GetComponent<Renderer>()              ;      
    MeshFilter          component           = gameObject.GetComponent<MeshFilter>() ;

    
    if( m_SharedMesh == null )
    {
      m_SharedMesh      = CMNResources.Load(DW_SPRITE_FOLDER + DW_SPRITE, null) as Mesh ;
      if( component != null ) { component.mesh = m_SharedMesh ; }
    }
    
    if( m_SharedMaterial == null )
    {
      m_SharedMaterial  = CMNResources.Load(DW_SPRITE_FOLDER + DW_MATERIAL, null) as Material ;
    }
      
    // This runs before the material is replaced below, so the fallback texture comes from the
    // renderer's previous material.
    if( m_Renderer != null && m_Renderer.sharedMaterial != null && m_Texture == null )
    {
      m_Texture         = m_Renderer.sharedMaterial.mainTexture ;
    }

    if( component != null && component.sharedMesh == null && m_SharedMesh != null ) { component.mesh = m_SharedMesh ; }
    // Assigning a copy means later writes through sharedMaterial change only this object's
    // material, not the loaded asset.
    if( m_Renderer != null && m_SharedMaterial != null ) { m_Renderer.material = Instantiate(m_SharedMaterial) ; }
      
    m_Renderer.sharedMaterial.mainTexture = m_Texture ;
  }

  public void Start() 
  {

  }
  
  protected void LateUpdate() 
  {
    if( m_Renderer.sharedMaterial != null ) { m_Renderer.sharedMaterial.color = m_Color ; } 
  }

  public void ChangeTexture( Texture tex )
  {
    m_Texture = tex ;
    if( m_Renderer != null && m_Renderer.sharedMaterial != null && m_Texture != m_Renderer.sharedMaterial.mainTexture ){ m_Renderer.sharedMaterial.mainTexture = m_Texture ; }
  }
}
