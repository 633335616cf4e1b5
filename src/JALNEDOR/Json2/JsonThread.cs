/*
 * Empty MonoBehaviour that only hosts the JsonController request coroutines.
 */
using UnityEngine;

namespace JALNEDOR.Json2
{
    public class JsonThread : MonoBehaviour
    {
    }
}
