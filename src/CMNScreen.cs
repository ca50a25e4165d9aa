/*
 * Caps the working screen resolution at 8192 pixels wide and reports pointer positions and motion
 * scaled into that capped space. ScreenRate, ScreenWidth and ScreenHeight share cached values.
 * Each getter recomputes them through SetAutoScreenSize whenever Screen.width or Screen.height
 * differs from the size last seen, so callers need no setup call. The position helpers read the
 * first touch when any touch exists and otherwise the mouse, then multiply by ScreenRate so
 * results match ScreenWidth and ScreenHeight.
 */
using UnityEngine;

public class CMNScreen {
	//標的領域サイズ。
	private static int VIEW_SIZE = 8192;

	//スクリーンレート用
	private static float __ScreenRate = 1f;
	public static float ScreenRate {
		//端末解像度と実際使用するスクリーン解像度比率 (WIDTH DPI は0.5ではなく1で見るべし！)
		get{
			// The remembered size starts at 0 by 0, so the first read on any non-empty screen
			// triggers the calculation.
			if( __oldScreenWidth != Screen.width || __oldScreenHeight != Screen.height ){
				SetAutoScreenSize();
			}
			return __ScreenRate;
		}
	}

	//スクリーンWIDTH用
	private static int __oldScreenWidth = 0;
	private static int __oldScreenHeight = 0;
	private static int __ScreenWidth = 0;
	public static int ScreenWidth {
		//スクリーンWIDTH
		get{
			if( __oldScreenWidth != Screen.width || __oldScreenHeight != Screen.height ){
				SetAutoScreenSize();
			}
			return __ScreenWidth;
		}
	}
	
	//スクリーンHEIGHT用
	private static int __ScreenHeight = 0;
	public static int ScreenHeight {
		get{
			if( __oldScreenWidth != Screen.width || __oldScreenHeight != Screen.height ){
				SetAutoScreenSize();
			}
			return __ScreenHeight;
		}
	}

	/// <summary>
	/// スクリーンサイズを再計算する
	/// </summary>
	private static void SetAutoScreenSize()
	{
		if (Screen.width > VIEW_SIZE) {
			// Example: a 10000 by 5000 screen gives a rate of 0.8192, width 8192 and height 4096;
			// only the width decides whether scaling happens.
			__ScreenRate = (float)VIEW_SIZE / (float)Screen.width;//縮小率
			__ScreenWidth = VIEW_SIZE;
			
			//高さを再計算
			__ScreenHeight = (int)((float)Screen.height * __ScreenRate);
		} else {
			//解像度そのまま
			__ScreenRate = 1f;
			__ScreenWidth = Screen.width;
			__ScreenHeight = Screen.height;
		}
		 // Recording the size last seen is what stops the getters from recomputing on every read.
		 __oldScreenWidth = Screen.width;
		 __oldScreenHeight = Screen.height;
	}

	public enum POS {
		X,
		Y,
	}
	
	/// <summary>
	/// 画面操作の座標
	/// </summary>
	public static Vector2 GetInputPosition() {
		Vector2 mousePos = Vector2.zero;
		
		// Touch takes priority over mouse and only the first touch is read; Stationary or Canceled
		// phases leave the position at zero, as does having no input at all.
		if (Input.touchCount>0) {
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				mousePos = Input.GetTouch(0).position;
			} else if (Input.GetTouch(0).phase == TouchPhase.Moved) {
				mousePos = Input.GetTouch(0).position;
			} else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
				mousePos = Input.GetTouch(0).position;
			}
		} else if( Input.GetMouseButton(0) ) {
			mousePos = Input.mousePosition;
		} else if( Input.GetMouseButtonDown(0) ) {
			mousePos = Input.mousePosition;
		} else if( Input.GetMouseButtonUp(0) ) {
			mousePos = Input.mousePosition;
		}

		//解像度に即座に対応
		return new Vector2( mousePos.x * ScreenRate, mousePos.y * ScreenRate ) ;
	}

	/// <summary>
	/// clickCheck is only ever set to true here, so the caller must start it as false to learn
	/// whether any touch or left-button input was seen.
	/// </summary>
	public static Vector2 GetInputClickPosition(ref bool clickCheck) {
		Vector2 mousePos = Vector2.zero;
		
		if (Input.touchCount>0) {
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				mousePos = Input.GetTouch(0).position;
				clickCheck = true;
			} else if (Input.GetTouch(0).phase == TouchPhase.Moved) {
				mousePos = Input.GetTouch(0).position;
				clickCheck = true;
			} else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
				mousePos = Input.GetTouch(0).position;
				clickCheck = true;
			}
		} else if( Input.GetMouseButton(0) ) {
			mousePos = Input.mousePosition;
			clickCheck = true;
		} else if( Input.GetMouseButtonDown(0) ) {
			mousePos = Input.mousePosition;
			clickCheck = true;
		} else if( Input.GetMouseButtonUp(0) ) {
			mousePos = Input.mousePosition;
			clickCheck = true;
		}

		//解像度に即座に対応
		return new Vector2( mousePos.x * ScreenRate, mousePos.y * ScreenRate ) ;
	}
	
	/// <summary>
	/// /タッチ操作の座標（マルチタッチの問題とスクリーン解像度の補正付き）
	/// </summary>
	/// <returns>タッチ操作の座標</returns>
	public static Vector2 GetInputTouchPosition() {
		// Has no touch-count check, so it needs at least one active touch before it is called.
		return new Vector2( Input.GetTouch(0).position.x * ScreenRate, Input.GetTouch(0).position.y * ScreenRate ) ;
	}
		
	/// <summary>
	/// マウスの座標
	/// </summary>
	/// <returns>マウスの座標</returns>
	public static Vector2 GetInputMousePosition() {
		return new Vector2( Input.mousePosition.x * ScreenRate, Input.mousePosition.y * ScreenRate ) ;
	}

	/// <summary>
	/// 移動ベクトル
	/// </summary>
	public static float GetInputDeltaPosition(POS posType) {
		float mouseMove = 0f;
		if (Input.touchCount>0) {
			if (posType==POS.X) {
				if (Input.GetTouch(0).deltaTime != 0) {
					// Converts touch movement to pixels per 1/60 second, then scales by 0.1: a 12
					// pixel move over 1/30 second gives 12 / 2 * 0.1 = 0.6. The zero-deltaTime
					// guard keeps the result at 0 instead of dividing by zero, and neither branch
					// applies ScreenRate.
					mouseMove = Input.GetTouch(0).deltaPosition.x / (Input.GetTouch(0).deltaTime * 60.0f) * 0.1f;
				}
			} else {
				if (Input.GetTouch(0).deltaTime != 0) {
					mouseMove = Input.GetTouch(0).deltaPosition.y / (Input.GetTouch(0).deltaTime * 60.0f) * 0.1f;
				}
			}
		} else {
			if( posType==POS.X ) {
				mouseMove = Input.GetAxis ("Mouse X") * 2.0f;
			} else {
				mouseMove = Input.GetAxis ("Mouse Y") * 2.0f;
			}
		}
		return mouseMove;
	}


	/// <summary>
	/// 押した判定
	/// </summary>
	public static bool GetInputLeftDown() {
		// True while the left button is held or on its press frame; the release frame alone
		// returns false.
		if( Input.GetMouseButton(0) ) {
			return true;
		}else if( Input.GetMouseButtonDown(0) ) {
			return true;
		}else if( Input.GetMouseButtonUp(0) ) {
		}
		return false;
	}

	/// <summary>
	/// 押した判定
	/// </summary>
	public static bool GetInputRightDown() {
		if( Input.GetMouseButton(1) ) {
			return true;
		}else if( Input.GetMouseButtonDown(1) ) {
			return true;
		}else if( Input.GetMouseButtonUp(1) ) {
		}
		return false;
	}

	public static Vector2 GetInputRightClickPosition(ref bool clickCheck) {
		Vector2 mousePos = Vector2.zero;
		
		// Right-button counterpart of GetInputClickPosition with no touch path; clickCheck is
		// likewise only set to true.
		if( Input.GetMouseButton(1) ) {
			mousePos = Input.mousePosition;
			clickCheck = true;
		} else if( Input.GetMouseButtonDown(1) ) {
			mousePos = Input.mousePosition;
			clickCheck = true;
		} else if( Input.GetMouseButtonUp(1) ) {
			mousePos = Input.mousePosition;
			clickCheck = true;
		}
		
		//解像度に即座に対応
		return new Vector2( mousePos.x * ScreenRate, mousePos.y * ScreenRate ) ;
	}


	//シフト判定
	public static bool CheckShiftKey() {
		if( Input.GetKey(KeyCode.LeftShift) ) {
			return true;
		}else if( Input.GetKey(KeyCode.RightShift) ) {
			return true;
		}
		return false;
	}

}
