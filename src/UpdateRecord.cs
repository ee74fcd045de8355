/*
 * Keeps a player ID and shows a record's text; its edit button passes that ID to the assigned
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UpdateRecord : MonoBehaviour
{
    private int playerId;
    public Text recordText;
    public Action<int> editButtonClicked;

    public void SetRecord (int playerId, string recordText) {
        this.playerId = playerId;
        this.recordText.text = recordText;
    }
    
    public void EditButtonClicked() {
        // A click before any callback is assigned is ignored.
        if (editButtonClicked != null) {
            editButtonClicked(playerId);
        }
    }
}
