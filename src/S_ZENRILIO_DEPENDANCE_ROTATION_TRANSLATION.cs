/*
 * Gates interaction on an object until none of its listed dependent rotate/translate objects is
 * open or moving.
 */
using UnityEngine;

[RequireComponent(typeof(S_ZENRILIO_ROTATE_TRANSLATE))]
public class S_ZENRILIO_DEPENDANCE_ROTATION_TRANSLATION : MonoBehaviour
{
    /// <summary>
    /// An empty array leaves nothing to block, so CanBeInteracted returns true.
    /// </summary>
    public S_ZENRILIO_ROTATE_TRANSLATE[] objectsDependance;

    // object can be interacted only if no dependance is opened or moving
    public bool CanBeInteracted()
    {
        bool canInteract = true;
        foreach (S_ZENRILIO_ROTATE_TRANSLATE dependance in objectsDependance)
        {
            if (canInteract)
            {
                // The first open or moving dependency sets false; later entries are still visited
                // but cannot change the result.
                if (dependance.IsOpened || dependance.IsMoving)
                {
                    canInteract = false;
                }
            }
        }
        return canInteract;
    }
}
