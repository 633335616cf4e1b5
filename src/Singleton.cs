using UnityEngine;

/// <summary>
/// Base of the single-instance components.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
}
