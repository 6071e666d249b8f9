using UnityEngine;

[ExecuteInEditMode]
public class UI3DModel : MonoBehaviour
{
    public CanvasGroup[] canvasGroups;

    public MeshRenderer[] renderers;

    /// <summary>
    /// Visibility is the product of all group alphas; alphas of 0.5 and 0.8 give 0.4.
    /// </summary>
    void LateUpdate()
    {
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
                    // A new material is created for each renderer on every frame, edit mode
                    // included, and replaces the shared one.
                    var m = new Material(rend.sharedMaterial);
                    m.SetFloat("_Visibility", vis);
                    rend.sharedMaterial = m;
                }
            }
        }
    }
}
