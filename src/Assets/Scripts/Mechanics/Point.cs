/*
 * Draws a 0.25-unit wire sphere gizmo at this object's position.
 */
using UnityEngine;

public class Point : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, 0.25f);
    }
}
