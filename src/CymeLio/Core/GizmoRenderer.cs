/*
 * An empty MonoBehaviour component with only a parameterless constructor and no behaviour.
 */
using UnityEngine;

namespace CymeLio.Core
{
    public class GizmoRenderer : MonoBehaviour
    {
        public GizmoRenderer()
        {
        }
    
    }
}
