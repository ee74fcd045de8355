/*
 * Keeps the solver's most recent particle-to-particle collision event and draws its contacts as
 * gizmos in the solver's local space. Solver_OnCollision only stores the event object.
 * OnDrawGizmos reads whatever contacts that object holds when the editor redraws.
 */
using UnityEngine;
using Obi;

[RequireComponent(typeof(ObiSolver))]
public class CollisionEventHandler : MonoBehaviour
{
    ObiSolver solver;
    public int contactCount;

    ObiSolver.ObiCollisionEventArgs frame = null;

    void Awake()
    {
        solver = GetComponent<ObiSolver>();
    }

    void OnEnable()
    {
        solver.OnParticleCollision += Solver_OnCollision;
    }

    void OnDisable()
    {
        solver.OnParticleCollision -= Solver_OnCollision;
    }

    void Solver_OnCollision(object sender, ObiSolver.ObiCollisionEventArgs e)
    {
        frame = e;
    }

    void OnDrawGizmos()
    {
        if (solver == null || frame == null || frame.contacts == null)
            return;
        
        Gizmos.matrix = solver.transform.localToWorldMatrix;
        // contactCount is updated only while gizmos are being drawn.
        contactCount = frame.contacts.Count;

        for (int i = 0; i < frame.contacts.Count; i++)
        {
            Oni.Contact contact = frame.contacts.Data[i];

            // color depending on if we are in contact or not:
            Gizmos.color = contact.distance > 0 ? Color.green : Color.red;
            
            // get contact point on surface:
            Vector3 cp = Vector3.zero;
            int simplexStart, simplexSize;
            // bodyB names a simplex. Its particles start at simplexStart in solver.simplices, and
            // pointB holds one barycentric weight per particle.
            simplexStart = solver.simplexCounts.GetSimplexStartAndSize(contact.bodyB, out simplexSize);

            float r = 0;
            for (int j = 0; j < simplexSize; j++)
            {
                // Weighting positions and radii gives the surface point. For two particles
                // weighted 0.5 and 0.5, this is their midpoint with the mean radius.
                cp += (Vector3)solver.positions[solver.simplices[simplexStart + j]] * contact.pointB[j];
                r += solver.principalRadii[solver.simplices[simplexStart + j]].x * contact.pointB[j];
            }

            // calculate contact normal and draw it:
            Vector3 normal = (Vector3)contact.normal;
            // The sphere sits on the surface, pushed out along the normal by r. The ray's length
            // is the signed distance: green means separated, red means touching or overlapping.
            Gizmos.DrawSphere(cp + normal * r, 0.01f);
            Gizmos.DrawRay(cp + normal * r, normal.normalized * contact.distance);
        }

    }
}
