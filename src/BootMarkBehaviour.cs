/*
 * Empty marker; the tip scripts find it to reach the shared tip Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BootMarkBehaviour : MonoBehaviour
{
}
