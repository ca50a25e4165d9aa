/*
 * Caches objects by string name in a non-generic Hashtable. Search returns null for a null or
 * empty name and for a name that was never stored, so a stored null cannot be told apart from a
 * miss.
 */
using System.Collections;

/// <summary>
/// 名前をキーにしたオブジェクトのキャッシュ
/// </summary>
public class CMNCache
{
	Hashtable m_Hash = new Hashtable();

	/// <summary>
	/// 取得（無い時は null）
	/// </summary>
	public object Search(string name)
	{
		return string.IsNullOrEmpty(name) ? null : m_Hash[name];
	}

	/// <summary>
	/// 登録（同じ名前は上書き）
	/// </summary>
	public void Set(string name, object data)
	{
		if (name == null)
		{
			return;
		}
		m_Hash[name] = data;
	}

	public void Remove(string name)
	{
		if (name != null)
		{
			m_Hash.Remove(name);
		}
	}

	public void Clear()
	{
		m_Hash.Clear();
	}

	/// <summary>
	/// Returns the live table itself, so changes made by the caller change the cache.
	/// </summary>
	public Hashtable Hash()
	{
		return m_Hash;
	}
}
