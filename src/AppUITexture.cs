/*
 * Records the texture the component has when it awakens and puts it back each time the component
 * is disabled, so a reused object reappears with its starting texture.
 */
using UnityEngine;

// UITextureをいじることでダイアログに配置したテクスチャが表示されないバグが
// 発生しているので、クローンには復活時に初期状態に戻る機能を新設するため
// UITextureを継承して機能拡張しています
public class AppUITexture : UITexture
{
    Texture defaultTexture;

    protected override void Awake()
    {
        base.Awake();

        // 初期状態を記録

        defaultTexture = mainTexture;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // 非表示になった際に初期状態に戻す

        mainTexture = defaultTexture;
    }
}
