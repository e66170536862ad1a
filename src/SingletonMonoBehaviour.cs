using UnityEngine;

/// <summary>
/// Singleton mono behaviour.
/// 定义一个模板单例.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// The instance.
	/// </summary>
	private static T _instance;
	/// <summary>
	/// The instance.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// The game object.
	/// </summary>
	private GameObject _gameObject;
	/// <summary>
	/// Gets the game object.
	/// </summary>
	protected GameObject GameObject
	{
		get
		{
			if (_gameObject == null)
				_gameObject = gameObject;
			return _gameObject;
		}
	}

	/// <summary>
	/// The transform.
	/// </summary>
	private Transform _transform;
	/// <summary>
	/// Gets the transform.
	/// </summary>
	protected Transform Transform
	{
		get
		{
			if (_transform == null)
				_transform = transform;
			return _transform;
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected virtual void Awake()
	{
		if (this != Instance)
		{
			GameObject obj = gameObject;
			Destroy(this);
			Destroy(obj);
			return;
		}
	}
}
