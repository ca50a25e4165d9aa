/*
 * Generic dialog that any of its child UIButtons closes. Awake wires every button to OnClickButton
 * with its index (0, 1, 2 and so on) held in a UIButtonParameter, but OnClickButton ignores that
 * index.
 */
using UnityEngine;

public class SimpleDialog : DrariLia.WindowBase {
	//-------------------------------------------
	// @brief  Awake
	// 		// イベント設定
	//-------------------------------------------
	public override void Awake()
	{
		base.Awake ();

		// イベント設定
		int i = 0;
		var buttons = this.gameObject.GetComponentsInChildren<UIButton>();
		foreach(var ut in buttons )
		{
			var et				= new EventDelegate();
            et.target           = this;
            et.methodName       = "OnClickButton";

			// An existing UIButtonParameter is reused, and its value is overwritten with the
			// index.
			var param = ut.gameObject.GetComponent<UIButtonParameter>();
			if(param==null)
				param = ut.gameObject.AddComponent<UIButtonParameter>();
			
			param.value = i++;
			
			// パラメータ
			et.parameters[0].obj	= param;
			et.parameters[0].field	= "value";

			EventDelegate.Add( ut.onClick, et );
		}		
	}

	public void OnClickButton(object value){
		Close();
	}
}
