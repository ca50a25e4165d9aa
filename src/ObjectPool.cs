/*
 * Reuses component instances of one prefab: Initialize must run first to create the list, and Get
 * takes the most recently pooled instance or instantiates one when empty, then parents it and
 * copies the prefab's local position and scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool <T> where T : Component
{
	private GameObject _usePrefab;			// 使用するオブジェクトの型
	private List<T> _objectPool;			// プール


	public ObjectPool(){}


	/// <summary>
	/// オブジェクトプールの初期化.
	/// 一応プールの初期容量を指定できるようにしておく.
	/// </summary>
	public void Initialize( GameObject prefab, int defaultCapacity = 10 )
	{
		_usePrefab		= prefab;
		_objectPool		= new List<T>( defaultCapacity );
	}


	/// <summary>
	/// プールされているインスタンスを取得する.
	/// </summary>
	/// <returns>インスタンス</returns>
	public T Get( Transform parent )
	{
		T instance = null;
		int poolCount = this._objectPool.Count;

		if( 0 >= poolCount ){
			var	instHandle = CMNUtil.InstantiatePrefub( _usePrefab, _usePrefab.name );
			instance = instHandle.GetComponent<T>();
		}
		else{
			// Taking from the end avoids shifting the list.
			instance = _objectPool[poolCount - 1];
			_objectPool.RemoveAt( poolCount - 1 );
		}

		var instanceTransform = instance.transform;
		instanceTransform.parent		= parent;
		instanceTransform.localPosition	= _usePrefab.transform.localPosition;
		instanceTransform.localScale	= _usePrefab.transform.localScale;
	
		return instance;
	}

	/// <summary>
	/// 使い終わったインスタンスをプールに戻す
	/// </summary>
	public void Pool( T instance )
	{
		_objectPool.Add( instance );
	}
}
