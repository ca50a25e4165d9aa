/*
 * Shows the my page crew characters, with one image slot per seat. SetData looks up each of the
 * six seats in the character list with SearchSeat2Resource, loads the full character texture into
 * the matching slot and shows it, or hides the slot when no character sits there. PlayAnim plays a
 * named animation on child Animation components, and a click on a character opens the formation
 * scene.
 */
using UnityEngine;
using LantaTec;

public class MypageCharacterWindow : WindowBase
{
    [DisplayName("車長"), SerializeField]
    UITexture m_uiCharacterCaptain = null;

    [DisplayName("通信手"), SerializeField]
    UITexture m_uiCharacterOperator = null;

    [DisplayName("砲手"), SerializeField]
    UITexture m_uiCharacterGunner = null;

    [DisplayName("装填手"), SerializeField]
    UITexture m_uiCharacterCharger = null;

    [DisplayName("操縦手"), SerializeField]
    UITexture m_uiCharacterDriver = null;

    [DisplayName("副砲手/その他"), SerializeField]
    UITexture m_uiCharacterOther = null;

    /// <summary>
    /// Each block handles one seat the same way; a null list hides all six slots, because the
    /// search then returns null for every seat.
    /// </summary>
    public void SetData( CharaData_Mypage[] charaList )
    {
        {
            var chara = SearchSeat2Resource( charaList, ESeatType.eCaptain );
            if( chara != null )
            {
                AppUtil.ChangeCharaTexture( m_uiCharacterCaptain, chara.resource, ECharaTextureType.eFull, chara.resource_type );
                m_uiCharacterCaptain.gameObject.SetActive( true );
            }
            else
            {
                m_uiCharacterCaptain.gameObject.SetActive( false );
            }
        }

        {
            var chara = SearchSeat2Resource( charaList, ESeatType.eOperator );
            if( chara != null )
            {
                AppUtil.ChangeCharaTexture( m_uiCharacterOperator, chara.resource, ECharaTextureType.eFull, chara.resource_type );
                m_uiCharacterOperator.gameObject.SetActive( true );
            }
            else
            {
                m_uiCharacterOperator.gameObject.SetActive( false );
            }
        }

        {            
            var chara = SearchSeat2Resource( charaList, ESeatType.eGunner );
            if( chara != null )
            {
                AppUtil.ChangeCharaTexture( m_uiCharacterGunner, chara.resource, ECharaTextureType.eFull, chara.resource_type );
                m_uiCharacterGunner.gameObject.SetActive( true );
            }
            else
            {
                m_uiCharacterGunner.gameObject.SetActive( false );
            }
        }

        {
            var chara = SearchSeat2Resource( charaList, ESeatType.eCharger );
            if( chara != null )
            {
                AppUtil.ChangeCharaTexture( m_uiCharacterCharger, chara.resource, ECharaTextureType.eFull, chara.resource_type );
                m_uiCharacterCharger.gameObject.SetActive( true );
            }
            else
            {
                m_uiCharacterCharger.gameObject.SetActive( false );
            }
        }

        {
            var chara = SearchSeat2Resource( charaList, ESeatType.eDriver );
            if( chara != null )
            {
                AppUtil.ChangeCharaTexture( m_uiCharacterDriver, chara.resource, ECharaTextureType.eFull, chara.resource_type );
                m_uiCharacterDriver.gameObject.SetActive( true );
            }
            else
            {
                m_uiCharacterDriver.gameObject.SetActive( false );
            }
        }

        {
            var chara = SearchSeat2Resource( charaList, ESeatType.eOther );
            if( chara != null )
            {
                AppUtil.ChangeCharaTexture( m_uiCharacterOther, chara.resource, ECharaTextureType.eFull, chara.resource_type );
                m_uiCharacterOther.gameObject.SetActive( true );
            }
            else
            {
                m_uiCharacterOther.gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Returns the first character whose position number equals the seat's enum value, ignoring
    /// later matches. Example: if two entries both hold the gunner position, only the earlier one
    /// is shown.
    /// </summary>
    public CharaData_Mypage SearchSeat2Resource( CharaData_Mypage[] charaList, ESeatType search_type )
    {
        if( charaList == null )
        {
            return null;
        }

	    for( int index = 0; index < charaList.Length; ++index )
        {
            if( charaList[index].position_no == (int)search_type )
            {
                return charaList[index];
            }
        }

        return null;
    }

    public void PlayAnim( string AnimName_Ends )
    {
        // Only components on active objects are found, since GetComponentsInChildren without the
        // include-inactive flag skips inactive ones.
        Animation[] akAnims = GetComponentsInChildren<Animation>();
        foreach( Animation kAnim in akAnims )
        {
            // Iterating an Animation yields its clip states. The first state whose clip name ends
            // with the given suffix is played, and the break leaves only the inner loop, so each
            // Animation component plays at most one clip.
            foreach( AnimationState pkState in kAnim )
            {
                if( pkState.clip.name.EndsWith( AnimName_Ends ) )
                {
                    kAnim.Play( pkState.clip.name );
                    break;
                }
            }
        }
    }

    public void OnClickCharacter()
    {
        // Changes to the formation scene with no scene parameter.
        DrariLia.SceneBase.Instance.ChangeScene( "Formation", null, true, true );
    }
}
