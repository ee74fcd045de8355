/*
 * In Awake, sets each material's render queue from m_queues by position; materials beyond the
 * shorter array are left unchanged.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
    [SerializeField]
    protected int[] m_queues = new int[] { 3020 };

    protected void Awake()
    {
        Material[] materials = GetComponent<Renderer>().materials;
        for (int i = 0; i < materials.Length && i < m_queues.Length; i++)
        {
            materials[i].renderQueue = m_queues[i];
        }
    }
}
