/*
 * Fades 3D meshes shown in UI along with their canvas groups, in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UI3DModel : MonoBehaviour
{
    public CanvasGroup[] canvasGroups;

    public MeshRenderer[] renderers;

    void LateUpdate()
    {
        // Visibility is the product of every non-null group alpha, so alphas 0.5 and 0.8 give 0.4.
        // The result goes to each renderer's _Visibility.
        if (canvasGroups != null && canvasGroups.Length > 0)
        {
            float vis = 1f;

            foreach (var canvasGroup in canvasGroups)
            {
                if (canvasGroup != null)
                {
                    vis *= canvasGroup.alpha;
                }
            }

            foreach (var rend in renderers)
            {
                if (rend != null)
                {
                    // Each renderer gets its own material once, on the first read, and keeps it.
                    var m = rend.material;
                    m.SetFloat("_Visibility", vis);
                }
            }
        }
    }
}
