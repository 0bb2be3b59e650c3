/*
 * An empty component: it declares no fields and no methods.
 */
using UnityEngine;

public class DynamicLayoutElement : MonoBehaviour
{
}
