/*
 * Empty MonoBehaviour with only a blank constructor.
 */
using UnityEngine;


public class KTController : MonoBehaviour
{
    public KTController()
    {
    }
}
