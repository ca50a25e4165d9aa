/*
 * Pairs a voice asset path with a lock flag, set at construction and changed later by Lock and
 * UnLock.
 */
using UnityEngine;
using System;

namespace LantaTec
{
	[Serializable]
	public class VoiceLoadInfo {
		public string path;
		public bool is_lock;

		public VoiceLoadInfo( string _path, bool _lock )
		{
			path = _path;
			is_lock = _lock;
		}

		public void Lock()
		{
			is_lock = true;
		}

		public void UnLock()
		{
			is_lock = false;
		}
	}
}
