/*
 * Describes one node in a tree of inspected properties: its name, path, type flags, the attribute
 * objects that affect its drawing, and its children keyed by name, with parent pointing back up.
 * Children can be reached by name, by index, or by enumerating the dictionary values. Update
 * clears the cached-value flag, calls MakeGUIContent and reads Value again. The public delegate
 * fields let outside code plug in how to get the target object, draw, check errors, reload and
 * call editor functions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AttributeVariable : IEnumerable<AttributeVariable>
{
	public delegate UnityEngine.Object GetTargetObjectFunction();
	public delegate void DrawPropertyFunction(AttributeVariable variable);
	public delegate bool CheckErrorFunction(AttributeVariable variable);
	public delegate void ReloadReserveFunction();
	public delegate void CallEditorStaticFunction(string className, string functionName, object[] arguments);

	public GetTargetObjectFunction		getTargetObject	= null;
	public DrawPropertyFunction			drawProperty	= null;
	public CheckErrorFunction			checkError		= null;
	public ReloadReserveFunction		reloadReserve	= null;
	public CallEditorStaticFunction		callEditorStaticFunction	= null;

	public string name									= "";
	public string propertyPath							= "";

	public System.Type type;
	public bool isTop									= false;
	public bool isArray									= false;
	public bool isElement								= false;
	public bool isGeneric								= false;
	public bool isEnumMask								= false;

	public AttributeVariable parent						= null;
	public Dictionary<string, AttributeVariable> children
														= new Dictionary<string, AttributeVariable>();
	
	/// <summary>
	/// Attribute lists start as empty arrays rather than null, so code can loop over them without a
	/// null check; the single-attribute fields start null.
	/// </summary>
	public IAttributeVisible[] attrVisible				= new IAttributeVisible[0];
	public GUIContent[] enumContents;
	public BeginGroupAttribute attrBeginGroup			= null;
	public EndGroupAttribute attrEndGroup				= null;
	public IAttributeName attrName						= null;
	public IAttributeTooltip attrTooltip				= null;
	public IAttributeBeforeDrawing[] attrBeforeDrawing	= new IAttributeBeforeDrawing[0];
	public IAttributeAfterDrawing[] attrAfterDrawing	= new IAttributeAfterDrawing[0];
	public IAttributeReplaceDrawing attrReplaceDrawing	= null;
	public IAttributeErrorCheck[] attrErrorCheck		= new IAttributeErrorCheck[0];
	
	public bool isError									= false;

	public GUIContent content							= new GUIContent();
	public bool isEnable								= true;
	public bool useLock									= false;

	public Dictionary<string, object> userData			= new Dictionary<string, object>();

	/// <summary>
	/// Marks whether Value has been read since the last Update; Update clears it.
	/// </summary>
	private bool isCachedValue							= false;
	private System.Object cachedValue					= null;


	// IEnumerableを継承したクラスは、GetEnumeratorの実装が必須
	// 非推奨のためIEnumerator.GetEnumerator()も実装追加
	IEnumerator IEnumerable.GetEnumerator()
	{
		// The non-generic enumerator forwards to the generic one, so both walk the same children.
		return this.GetEnumerator();
	}
	
	public AttributeVariable this[string name]
	{
		// Returns null for an unknown name instead of throwing, as the dictionary indexer would.
		get { return this.children.ContainsKey(name) ? this.children[name] : null; }
	}
	public AttributeVariable this[int index]
	{
		// The index is turned into its decimal string, so element 2 is found only if a child was
		// stored under the key "2"; any other case yields null.
		get { return (this.children.ContainsKey(index.ToString())) ? this.children[index.ToString()] : null; }
	}
	public int Count
	{
		get { return this.children.Count; }
	}

	public IEnumerator<AttributeVariable> GetEnumerator()
	{
		// Order follows the dictionary's enumeration, which Dictionary does not promise to match
		// insertion order.
		foreach (var child in this.children.Values)
		{
			yield return child;
		}
	}

	public UnityEngine.Object instance
	{
		get
		{
			return null;
		}
	}

	public T[] GetComponents<T>() where T:Component
	{
		return new T[0];
	}

	// プロパティの値
	public System.Object Value
	{
		get {
			if (!this.isCachedValue) {
				this.isCachedValue = true;
			}
			return this.cachedValue;
		}
		set	{
		}
	}
	
	public void Update()
	{
		this.isCachedValue = false;
		this.MakeGUIContent();
		// Reading Value after clearing the flag sets isCachedValue back to true.
		var value = this.Value;
	}

	public void Draw()
	{
	}

	public bool IsError()
	{
		return false;
	}

	public void Add()
	{
	}

	public void Remove()
	{
	}

	public GUIContent MakeGUIContent()
	{
		return new GUIContent();
	}
	
	public AttributeVariable Find(string path)
	{
		return null;
	}
	
	public System.Object GetValue()
	{
		return null;
	}

	public void Invoke(string name, params object[] args)
	{
	}

	public T Invoke<T>(string name, params object[] args)
	{
		return default(T);
	}

	public void InvokeEditor(string name, params object[] args)
	{
	}

	public void SetDirty()
	{
	}
}
