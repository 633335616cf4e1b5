/*
 * Empty component; AdManager attaches it to host its coroutines.
 */
using UnityEngine;

namespace JALNEDOR.Ad
{
	public class AdThread : MonoBehaviour
	{
	}
}
