/*
 * Stores one image row's ID and a delete callback; Delete hands that ID to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BlobImage : MonoBehaviour
{
    private int id;
    private Action<int> deleteAction;

    public void Set(Images data, Action<int> deleteAction)
    {
        id = data.ID;
        this.deleteAction = deleteAction;
    }

    public void Delete()
    {
        // If Delete runs before Set has supplied a callback, nothing happens.
        if (deleteAction != null)
        {
            deleteAction(id);
        }
    }
}
