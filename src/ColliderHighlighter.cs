/*
 * Calls Blink on any Blinker attached to a collider that the solver's particles touch. The
 * collision handler is added in OnEnable and removed in OnDisable, so Awake must find the solver
 * first.
 */
using Obi;
using UnityEngine;

[RequireComponent(typeof(ObiSolver))]
public class ColliderHighlighter : MonoBehaviour
{

    ObiSolver solver;

    void Awake()
    {
        solver = GetComponent<ObiSolver>();
    }

    void OnEnable()
    {
        solver.OnCollision += Solver_OnCollision;
    }

    void OnDisable()
    {
        solver.OnCollision -= Solver_OnCollision;
    }

    void Solver_OnCollision(object sender, ObiSolver.ObiCollisionEventArgs e)
    {
        var world = ObiColliderWorld.GetInstance();

        for (int i = 0; i < e.contacts.Count; i++)
        {
            Oni.Contact interaction = e.contacts.Data[i];

            // if this is an actual contact:
            if (interaction.distance < 0.01f)
            {

                // bodyB indexes the collider world's handle list, and a handle with no owner gives
                // null and is skipped.
                ObiColliderBase col = world.colliderHandles[interaction.bodyB].owner;

                if (col != null)
                {
                    Blinker blinker = col.GetComponent<Blinker>();
                    if (blinker)
                        blinker.Blink();
                }
            }
        }
    }

}
