using UnityEngine;
using UnityEngine.UI; 

public class S_ZENRILIO_IVR_MESSAGE_ZONE : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Each call adds one more message under this zone; nothing here removes older ones. The prefab
    /// must contain a child named "MessageContent" with a Text.
    /// </summary>
    public void addMessage(string message) {
        GameObject newMessage = Instantiate(Resources.Load("P_MESSAGE") as GameObject);
        newMessage.transform.parent = this.transform;

        newMessage.transform.Find("MessageContent").GetComponent<Text>().text = message;

    }
}
