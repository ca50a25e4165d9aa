// Stand-in for the platform sign-in SDK: signs in to a local anonymous account (a user id and key made on this machine and kept in PlayerPrefs).
using System;
using System.Security.Cryptography;
using UnityEngine;

namespace SelriTec
{
	public class Zalvanor
	{
		private const string KEY_USER_ID = "Zalvanor.UserId";
		private const string KEY_KEY = "Zalvanor.Key";

		private static Zalvanor s_Instance;
		public static Zalvanor Instance
		{
			get
			{
				if (s_Instance == null) s_Instance = new Zalvanor();
				return s_Instance;
			}
		}

		// Told the outcome of each login.
		public event Action<Zalvanor, ZalvanorResponseType> Responded;

		// The local account needs no preparation.
		public bool IsReady { get { return true; } }

		// Set by a successful login.
		public string ZalvanorUserId { get; private set; }
		public string ZalvanorKey { get; private set; }

		// Every account kind signs in to this machine's account, made on first use.
		public void OpenZalvanorLoginView(ZalvanorOemType oemType)
		{
			if (!PlayerPrefs.HasKey(KEY_USER_ID) || !PlayerPrefs.HasKey(KEY_KEY))
			{
				PlayerPrefs.SetString(KEY_USER_ID, Guid.NewGuid().ToString("N"));
				PlayerPrefs.SetString(KEY_KEY, Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant());
				PlayerPrefs.Save();
			}
			ZalvanorUserId = PlayerPrefs.GetString(KEY_USER_ID);
			ZalvanorKey = PlayerPrefs.GetString(KEY_KEY);
			Debug.Log("Zalvanor: signed in (" + oemType + ") as local account " + ZalvanorUserId);
			if (Responded != null) Responded(this, ZalvanorResponseType.LoginSucceeded);
		}

		// No permission has to be asked on this machine.
		public void RequestPermissions()
		{
			Debug.Log("Zalvanor: no permissions to request");
		}
	}
}
