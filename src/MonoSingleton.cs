/*
 * Gives each subclass T one shared instance. Instance returns the registered object; failing that,
 * it finds one in the scene, and failing that, it creates a new GameObject with T and calls Init
 * on it.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    /// <summary>
    /// Static fields are per closed generic type, so each subclass has its own.
    /// </summary>
    private static T m_Instance = null;
	
    public static T Instance {
        get {
            // Unity's == also reports destroyed objects as null, so the lookup runs again after
            // the instance is destroyed.
            if( m_Instance == null ) {
                m_Instance = FindObjectOfType( typeof(T) ) as T;
                if( !m_Instance )
                {
                    m_Instance = new GameObject( "Singleton of " + typeof (T).ToString(), typeof (T) ).GetComponent<T>();
                    m_Instance.Init();
                }
            }

            return m_Instance;
        }
    }

    private void Awake()
    {
		// A later copy does not replace an instance already registered.
		if( m_Instance == null )
		{
			m_Instance = this as T;
		}
    }

    public virtual void Init(){
    }
	
	void OnApplicationQuit()
	{
		m_Instance = null;
	}
}
