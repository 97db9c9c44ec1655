using UnityEngine;

/// <summary>
/// Base of the game's managers: one live component per scene, found on first use, Init run once.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T _Instance;
	private bool _IsInit;

	public static T Instance
	{
		get
		{
			if( _Instance == null )
				_Instance = (T)FindObjectOfType( typeof(T) );
			if( _Instance != null && !_Instance._IsInit )
			{
				_Instance._IsInit = true;
				_Instance.Init();
			}
			return _Instance;
		}
	}

	public static bool Exists
	{
		get
		{
			if( _Instance == null )
				_Instance = (T)FindObjectOfType( typeof(T) );
			return _Instance != null;
		}
	}

	// Subclasses that declare their own private Awake hide this one; Instance still runs Init for them.
	protected virtual void Awake()
	{
		if( _Instance == null )
			_Instance = (T)this;
		T i = Instance;
	}

	public virtual void Init()
	{
	}
}
