/*
 * Empty marker component; Option finds every instance and toggles its GameObject.
 */
using UnityEngine;

public class Spawn : MonoBehaviour
{
}
