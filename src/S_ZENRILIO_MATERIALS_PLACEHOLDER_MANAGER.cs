/*
 * Half a second after start, swaps placeholder materials across the open scenes for the materials
 * assigned in the inspector. Each renderer is matched by the exact name of its shared material.
 * Only objects active at that moment are seen, and only each renderer's first material slot is
 * read and replaced.
 */
using UnityEngine;

public class S_ZENRILIO_MATERIALS_PLACEHOLDER_MANAGER : MonoBehaviour
{

    
    public Material M_ZENRILIO_PLACEHOLDER_KITCHEN_FACADE;
    public Material M_ZENRILIO_PLACEHOLDER_KITCHEN_WORKPLAN;
    public Material M_ZENRILIO_PLACEHOLDER_KITCHEN_PLINTH;




    void Start()
    {
        // Invoke runs the method once after 0.5 s and finds it by name, so renaming the method
        // without this string stops the swap.
        Invoke("findAndReplacePlaceholderMaterials" , .5f);
    }



    void findAndReplacePlaceholderMaterials()
    {
        GameObject[] allObjects = (GameObject[])FindObjectsOfType(typeof(GameObject));


        for (int i = 0; i < allObjects.Length; i++)
        {
            if(allObjects[i].GetComponent<Renderer>() != null)
            {
                if (allObjects[i].GetComponent<Renderer>().sharedMaterial != null)
                {
                    // Renderer.material copies get the suffix " (Instance)" in their name, so such
                    // copies are not matched here.
                    if (allObjects[i].GetComponent<Renderer>().sharedMaterial.name == "M_ZENRILIO_PLACEHOLDER_KITCHEN_FACADE")
                    {
                        allObjects[i].GetComponent<Renderer>().sharedMaterial = M_ZENRILIO_PLACEHOLDER_KITCHEN_FACADE;
                    }
                    // Each later test reads the material just assigned above. Assigning
                    // sharedMaterial changes only this renderer's reference, not the material
                    // asset.
                    if (allObjects[i].GetComponent<Renderer>().sharedMaterial.name == "M_ZENRILIO_PLACEHOLDER_KITCHEN_WORKPLAN")
                    {
                        allObjects[i].GetComponent<Renderer>().sharedMaterial = M_ZENRILIO_PLACEHOLDER_KITCHEN_WORKPLAN;
                    }
                    if (allObjects[i].GetComponent<Renderer>().sharedMaterial.name == "M_ZENRILIO_PLACEHOLDER_KITCHEN_PLINTH")
                    {
                        allObjects[i].GetComponent<Renderer>().sharedMaterial = M_ZENRILIO_PLACEHOLDER_KITCHEN_PLINTH;
                    }

                }
                    
            }
            
        }

        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
